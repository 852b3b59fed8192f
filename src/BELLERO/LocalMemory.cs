using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BELLERO
{
	/// <summary>
	/// Locks a local memory object and unlocks it when disposed.
	/// </summary>
	public class LocalLocker : IDisposable
	{
		/// <summary>
		/// Nonzero only while a lock obtained through this locker is held.
		/// </summary>
		IntPtr handle = IntPtr.Zero;

		/// <summary>
		/// Constructor
		/// </summary>
		public LocalLocker()
		{
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~LocalLocker()
		{
			Dispose();
		}

		/// <summary>
		/// Unlocks a local memory object.
		/// </summary>
		public void Dispose()
		{
			Unlock();
		}

		/// <summary>
		/// Locks a memory object.
		/// </summary>
		/// <param name="handle">A handle to the local memory object.</param>
		/// <returns></returns>
		public IntPtr Lock(IntPtr handle)
		{
			// Releases any previous lock first, so one locker holds at most one lock.
			Unlock();

			IntPtr pvoid = Kernel32.LocalLock(handle);
			if (pvoid == IntPtr.Zero)
			{
				WinError.ThrowWin32Exception();
			}

			this.handle = handle;
			return pvoid;
		}

		/// <summary>
		/// Unlocks the locked local memory object.
		/// </summary>
		public void Unlock()
		{
			if (handle == IntPtr.Zero)
			{
				return;
			}

			if (!Kernel32.LocalUnlock(handle))
			{
				int eno = Marshal.GetLastWin32Error();
				switch (eno)
				{
					// LocalUnlock returns false once the lock count reaches zero; a last error of
					// 0 then means success, not failure.
					case 0: // NO_ERROR
						break;
					case 158: // ERROR_NOT_LOCKED
						break;
					default:
						WinError.ThrowWin32Exception(eno);
						break;
				}
			}
			handle = IntPtr.Zero;
		}
	}

	/// <summary>
	/// Manages a local memory object allocated by LocalAlloc.
	/// </summary>
	public class LocalMemory : IDisposable
	{
		/// <summary>
		/// Destructor
		/// </summary>
		~LocalMemory()
		{
			Dispose();
		}

		/// <summary>
		/// Releases a local memory object.
		/// </summary>
		public void Dispose()
		{
			Release();
		}

		/// <summary>
		/// Releases a local memory object.
		/// </summary>
		public void Release()
		{
			if (handle == IntPtr.Zero)
			{
				return;
			}

			// LocalFree returns NULL on success; any other value means the handle was not freed.
			if (Kernel32.LocalFree(handle) != IntPtr.Zero)
			{
				WinError.ThrowWin32Exception();
			}
			handle = IntPtr.Zero;
		}

		/// <summary>
		/// Allocates a movable local memory object.
		/// </summary>
		/// <param name="size">The memory size.</param>
		public void Alloc(uint size)
		{
			Release();

			// A movable block must be locked with LocalLock to get a usable address.
			handle = Kernel32.LocalAlloc(LMEM.MOVEABLE, size);
			if (handle == IntPtr.Zero)
			{
				WinError.ThrowWin32Exception();
			}
		}

		public void AllocUint(uint value)
		{
			// Stores the value in 4 bytes, little-endian.
			Alloc(4);
			LocalLocker locker = new LocalLocker();
			try
			{
				IntPtr buf = locker.Lock(handle);
				if (buf == IntPtr.Zero)
				{
					WinError.ThrowWin32Exception();
				}
				Memory.WriteUint(buf, value);
			}
			finally
			{
				// Unlocks even if the write throws, so the block can later be freed.
				locker.Unlock();
			}
		}

		/// <summary>
		/// Returns the size in bytes of a "local" memory object
		/// </summary>
		public UInt32 Length
		{
			get
			{
				return Kernel32.LocalSize(handle);
			}
		}

		/// <summary>
		/// Returns the handle.
		/// </summary>
		public IntPtr Handle
		{
			get
			{
				return handle;
			}
		}

		/// <summary>
		/// Attaches a new handle.
		/// </summary>
		/// <param name="handle"></param>
		public void Attach(IntPtr handle)
		{
			// Any handle owned before is freed; the attached handle then belongs to this object.
			Release();
			this.handle = handle;
		}

		/// <summary>
		/// Detaches the handle.
		/// </summary>
		/// <returns></returns>
		public IntPtr Detach()
		{
			// Ownership passes to the caller, and Release no longer frees it.
			IntPtr save = handle;
			handle = IntPtr.Zero;
			return save;
		}

		//-------------------------------------------- data

		private IntPtr handle = IntPtr.Zero;
	}
}
