/*
 * Reads and writes a 32-bit unsigned value one byte at a time in little-endian order.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
	public class Memory
	{
		public static void WriteUint(IntPtr ptr, uint value)
		{
			Marshal.WriteByte(ptr, 0, (byte)value);
			value = value >> 8;
			Marshal.WriteByte(ptr, 1, (byte)value);
			value = value >> 8;
			Marshal.WriteByte(ptr, 2, (byte)value);
			value = value >> 8;
			Marshal.WriteByte(ptr, 3, (byte)value);
		}

		public static uint ReadUint(IntPtr ptr)
		{
			// Reassembles bytes 3 down to 0, so ReadUint reverses WriteUint: 0x01020304 is stored
			// as bytes 04 03 02 01.
			return
				((((uint)Marshal.ReadByte(ptr, 3) << 8
				 | Marshal.ReadByte(ptr, 2)) << 8
				 | Marshal.ReadByte(ptr, 1)) << 8
				 | Marshal.ReadByte(ptr, 0));
		}
	}
}
