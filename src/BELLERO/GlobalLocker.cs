/*
 * Locks a Win32 global memory handle and releases the lock on Dispose, by the finalizer or before
 * the next Lock. Lock stores the handle only after GlobalLock succeeds and Unlock clears it, so at
 * most one lock is held at a time.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO {
	public class GlobalLocker : IDisposable {
		private IntPtr handle = IntPtr.Zero;

		public GlobalLocker() {
		}

		~GlobalLocker() {
			Dispose();
		}

		public void Dispose() {
			Unlock();
		}

		// グローバルメモリをロックしてポインタを取得
		public IntPtr Lock(IntPtr handle) {
			// Any earlier lock is released first, so one instance never holds two handles.
			Unlock();

			// ロック開始
			var ptr = Kernel32.GlobalLock(handle);
			if (ptr == IntPtr.Zero) {
				WinError.ThrowWin32Exception();
			}
			this.handle = handle;
			return ptr;
		}

		// グローバルメモリをアンロック
		public void Unlock() {
			if (handle == IntPtr.Zero) {
				return;
			}

			// ロック解除
			if (!Kernel32.GlobalUnlock(handle)) {
				// なぜかエラーになるんだけど、NO_ERROR の場合があるので困る。
				// > if GlobalUnlock succeeded, it returns FALSE too!
				var errorNo = Marshal.GetLastWin32Error();
				// ERROR_NOT_LOCKED is treated as success in the same way. Any other code throws
				// before handle is cleared, so handle stays set.
				switch (errorNo) {
				case WinError.NO_ERROR:
				case WinError.ERROR_NOT_LOCKED:
					// これらのエラーは無視する。
					break;
				default:
					WinError.ThrowWin32Exception(errorNo);
					break;
				}
			}
			handle = IntPtr.Zero;
		}
	}
}
