/*
 * Value-type snapshot of a Replace. Store copies a Replace's options and texts in, packing
 * IgnoreCase and UseRegex into ReplaceOption flags. Restore copies them back through the Replace
 * properties, so its regex is rebuilt. Equality compares the four fields directly.
 */
namespace BELLERO
{
	////////////////////////////////////////////////////////////////

	public struct ReplaceSetting
	{
		////////////////

		public ReplaceOption ReplaceOption;

		//--------

		public string SearchText;

		public string ReplaceText;

		public int ReplaceCount;
		
		////////////////

		public ReplaceSetting(ReplaceOption replaceOption)
		{
			ReplaceOption = replaceOption;

			SearchText = "";

			ReplaceText = "";

			// -1 means no limit, matching Replace's default count.
			ReplaceCount = -1;
		}
		
		////////////////

		public bool IgnoreCase
		{
			get
			{
				return (ReplaceOption & ReplaceOption.IgnoreCase) != 0;
			}
			set
			{
				if (value)
				{
					ReplaceOption |= ReplaceOption.IgnoreCase;
				}
				else
				{
					// AND with the complement clears only this flag and keeps the others.
					ReplaceOption &= ~ReplaceOption.IgnoreCase;
				}
			}
		}

		public bool UseRegex
		{
			get
			{
				return (ReplaceOption & ReplaceOption.UseRegex) != 0;
			}
			set
			{
				if (value)
				{
					ReplaceOption |= ReplaceOption.UseRegex;
				}
				else
				{
					ReplaceOption &= ~ReplaceOption.UseRegex;
				}
			}
		}

		////////////////

		public void Store(Replace replace)
		{
			// Resets the options first, so flags not set on replace, including any other
			// ReplaceOption bits, end up cleared.
			ReplaceOption = ReplaceOption.None;
			if (replace.IgnoreCase)
			{
				ReplaceOption |= ReplaceOption.IgnoreCase;
			}
			if (replace.UseRegex)
			{
				ReplaceOption |= ReplaceOption.UseRegex;
			}
			SearchText = replace.SearchText;
			ReplaceText = replace.ReplaceText;
			ReplaceCount = replace.ReplaceCount;
		}

		public void Restore(Replace replace)
		{
			// Each of the first three assignments triggers UpdateRegex, so the regex is rebuilt
			// three times; only the last build, with every value in place, decides Err.
			replace.IgnoreCase = IgnoreCase;
			replace.UseRegex = UseRegex;
			replace.SearchText = SearchText;
			replace.ReplaceText = ReplaceText;
			replace.ReplaceCount = ReplaceCount;
		}

		////////////////

		public override string ToString()
		{
			return ReplaceOption.ToString() + "::" + SearchText + ":" + ReplaceText + ":" + ReplaceCount.ToString();
		}

		public override bool Equals(object o)
		{
			if (!(o is ReplaceSetting))
			{
				return false;
			}

			// オペレータ _a == _b で厳格に等式判定。
			return this == (ReplaceSetting)o;
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		public static bool operator ==(ReplaceSetting a, ReplaceSetting b)
		{
			// A default ReplaceSetting has null texts, so it is not equal to one built by the
			// constructor with empty strings.
			return
				a.ReplaceOption == b.ReplaceOption &&
				a.SearchText == b.SearchText &&
				a.ReplaceText == b.ReplaceText &&
				a.ReplaceCount == b.ReplaceCount;
		}

		public static bool operator !=(ReplaceSetting a, ReplaceSetting b)
		{
			return !(a == b);
		}
	}
}
