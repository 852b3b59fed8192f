/*
 * Owns one movable Win32 global memory block. The block is allocated with GlobalAlloc and freed
 * with GlobalFree on Release, Dispose or finalization. Alloc frees any previous block first, and
 * AllocUint fills a new four-byte block through GlobalLocker. Detach hands the handle to the
 * caller, after which this object no longer frees it.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO {
	public class GlobalMemory : IDisposable {
		private IntPtr handle = IntPtr.Zero;

		[DllImport("kernel32.dll", EntryPoint = "GlobalAlloc", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true)]
		private static extern IntPtr GlobalAlloc(GMEM uFlags, UIntPtr dwBytes);

		[DllImport("kernel32.dll", EntryPoint = "GlobalFree", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true)]
		private static extern IntPtr GlobalFree(IntPtr hMem);

		~GlobalMemory() {
			Dispose();
		}

		public void Dispose() {
			Release();
		}

		public void Release() {
			if (this.handle == IntPtr.Zero) {
				return;
			}
			// GlobalFree returns NULL on success and the handle itself on failure, so any non-zero
			// result is an error.
			if(GlobalFree(this.handle) != IntPtr.Zero) {
				WinError.ThrowWin32Exception();
			}
			this.handle = IntPtr.Zero;
		}

		public void Alloc(uint size) {
			Release();
			// MOVEABLE memory has no fixed address, so its pointer must be obtained by locking, as
			// AllocUint does.
			handle = GlobalAlloc(GMEM.MOVEABLE, new UIntPtr(size));
			if (handle == IntPtr.Zero) {
				WinError.ThrowWin32Exception();
			}
		}

		/// <summary>
		/// The using block releases the lock before returning, so the block is left unlocked.
		/// </summary>
		public void AllocUint(uint value) {
			Alloc(4);
			using(var locker = new GlobalLocker()) {
				var ptr = locker.Lock(handle);
				if(ptr == IntPtr.Zero) {
					WinError.ThrowWin32Exception();
				}
				Memory.WriteUint(ptr, value);
			}
		}

		public IntPtr Handle { get { return handle; } }

		public IntPtr Detach() {
			var ret = handle;
			handle = IntPtr.Zero;
			return ret;
		}
	}
}
