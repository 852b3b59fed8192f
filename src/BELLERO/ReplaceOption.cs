/*
 * Bit flags that can be combined for case-insensitive and regex replacement.
 */
using System;

namespace BELLERO
{
	/// <summary>
	/// 置換オプション。
	/// </summary>
	[Flags]
	public enum ReplaceOption
	{
		/// <summary>
		/// No bits set means a plain, case-sensitive literal replace.
		/// </summary>
		None = 0,
		IgnoreCase = 0x1,
		UseRegex = 0x2,
	}
}
