/*
 * String helpers that tolerate null: length and display text for null, and a scan for the first
 * character outside a set. They also join strings with separators, compare without case under the
 * current culture, count a character, and append text to a StringBuilder cut to a maximum length.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace BELLERO
{
	public class StrUtil
	{
		[System.Diagnostics.DebuggerStepThrough]
		public static int Length(string text) { if (text == null) return 0; return text.Length; }
		[System.Diagnostics.DebuggerStepThrough]
		public static string ToStr(object o) { if (o == null) return "(null)"; return o.ToString(); }
		[System.Diagnostics.DebuggerStepThrough]
		public static int IndexOfNotAny(string text, char[] anyOf)
		{
			if (text == null) return -1;
			return IndexOfNotAny(text, anyOf, 0, text.Length);
		}
		public static int IndexOfNotAny(string text, char[] anyOf, int startIndex, int count)
		{
			if (text == null) return -1;
			// Examines count characters from startIndex, so startIndex+count must stay within the
			// string.
			for (int i = 0; i < count; i++)
			{
				if (Array.IndexOf(anyOf, text[startIndex + i]) < 0) return startIndex + i;
			}
			return -1;
		}
		public static string Cat(IEnumerable<string> coll, string separator, bool last)
		{
			var first = true;
			var sb = new StringBuilder();
			foreach (var s in coll)
			{
				if (!first) sb.Append(separator);
				first = false;
				sb.Append(s);
			}
			// With last set, a trailing separator is added even for an empty collection, which
			// then yields just the separator.
			if (last) sb.Append(separator);
			return sb.ToString();
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static bool EqualsNoCase(string a, string b) { return string.Equals(a, b, StringComparison.CurrentCultureIgnoreCase); }
		[System.Diagnostics.DebuggerStepThrough]
		public static bool StartsWithNoCase(string text, string prefix) { return text.StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase); }
		[System.Diagnostics.DebuggerStepThrough]
		public static bool EndsWithNoCase(string text, string postfix) { return text.EndsWith(postfix, StringComparison.CurrentCultureIgnoreCase); }
		[System.Diagnostics.DebuggerStepThrough]
		public static void CopyIf(ref string dst, string src) { if (!string.IsNullOrEmpty(src)) dst = src; }
		public static int CountOf(string text, char value)
		{
			if (text == null) return 0;
			int count = 0;
			var index = 0;
			// Resuming one past each hit counts every occurrence; "a,b,,c" with ',' gives 3.
			while ((index = text.IndexOf(value, index)) >= 0)
			{
				index++;
				count++;
			}
			return count;
		}
		public static void Append(StringBuilder sb, string value, int max)
		{
			if (value.Length <= max)
			{
				sb.Append(value);
				return;
			}
			// Over-long text keeps max-3 characters plus "...", so exactly max characters are
			// appended.
			sb.Append(value, 0, max - 3);
			sb.Append("...");
		}
		// termsで区切られた最大文字列を追加する
		// maxは区切り文字を含まない文字数
		public static void Append(StringBuilder sb, string value, string terms, int max)
		{
			if (value.Length <= max)
			{
				sb.Append(value);
				return;
			}
			// Cuts before the first terminator found among the first max+1 characters. For
			// example, "ab cdefgh" with terms " " and max 5 appends "ab". Only when no terminator
			// is found does it fall back to the "..." form.
			for (int i = 0; i <= max; i++)
			{
				if (terms.IndexOf(value[i]) < 0) continue;
				sb.Append(value, 0, i);
				return;
			}
			sb.Append(value, 0, max - 3);
			sb.Append("...");
		}
	}
}
