/*
 * Holds one search-and-replace setup and keeps a Regex in step with it. Setting UseRegex,
 * IgnoreCase or SearchText rebuilds the regex, while ReplaceText and ReplaceCount are only read
 * when Do runs. Plain search text is escaped so it matches literally. A pattern that fails to
 * build is kept in Err, and Do returns its input unchanged until a later rebuild succeeds.
 * Equality and hashing use the five option values, not the regex.
 */
using System;
using System.Text.RegularExpressions;
////////////////////////////////////////////////////////////////

namespace BELLERO
{
	public class Replace
	{
		////////////////
		// Option.

		protected bool useRegex = false;

		public bool UseRegex
		{
			get
			{
				return useRegex;
			}

			set
			{
				useRegex = value;
				UpdateRegex();
			}
		}

		//--------

		protected bool ignoreCase = false;

		public bool IgnoreCase
		{
			get
			{
				return ignoreCase;
			}

			set
			{
				ignoreCase = value;
				UpdateRegex();
			}
		}

		//--------
		// Search and replace string.

		protected string searchText = "";

		public string SearchText
		{
			get
			{
				return searchText;
			}
			set
			{
				searchText = value;
				UpdateRegex();
			}
		}

		//--------

		protected string replaceText = "";

		public string ReplaceText
		{
			get
			{
				return replaceText;
			}
			set
			{
				replaceText = value;
			}
		}

		//--------

		protected int replaceCount = -1;

		public int ReplaceCount
		{
			get
			{
				return replaceCount;
			}
			set
			{
				replaceCount = value;
			}
		}

		////////////////

		protected Regex regex;

		////////////////

		protected Exception err = null;

		public Exception Err
		{
			get
			{
				return err;
			}
		}

		public string ErrMessage
		{
			get
			{
				if (err != null)
				{
					return err.Message;
				}
				return "";
			}
		}

		////////////////

		protected void UpdateRegex()
		{
			try
			{
				if (string.IsNullOrEmpty(searchText))
				{
					// Empty or null search text clears the regex, which makes Do a no-op.
					regex = null;
				}
				else
				{
					if (useRegex)
					{
						regex = new Regex(searchText, RegexOptions);
					}
					else
					{
						regex = new Regex(Regex.Escape(searchText), RegexOptions);
					}
				}
				err = null;
			}
			catch (Exception e)
			{
				// On failure the previous regex stays assigned, but Do ignores it while err is
				// set.
				err = e;
			}
		}

		public RegexOptions RegexOptions
		{
			get
			{
				var o = RegexOptions.None;
				// Compiled is set on every build, so each change to the search inputs pays the
				// compile cost.
				o |= RegexOptions.Compiled;
				if (ignoreCase)
				{
					o |= RegexOptions.IgnoreCase;
				}
				return o;
			}
		}

		////////////////

		public string Do(string src)
		{
			if (src == null)
			{
				return src;
			}

			if (err != null)
			{
				return src;
			}

			if (regex == null)
			{
				return src;
			}

			// A negative count replaces every match; zero or more caps the number of replacements,
			// so 0 returns src unchanged.
			if (replaceCount < 0)
			{
				return regex.Replace(src, ReplaceText);
			}
			return regex.Replace(src, ReplaceText, replaceCount);
		}

		////////////////

		public override string ToString()
		{
			// For debug.
			return
				useRegex.ToString() + ":" +
				ignoreCase.ToString() + ":" +
				searchText + ":" +
				replaceText + ":" +
				replaceCount.ToString();
		}

		////////////////

		public override bool Equals(object o)
		{
			if (!(o is Replace))
			{
				return false;
			}

			// Object.Equalsを呼ばないように厳密に記述。
			return this == (Replace)o;
		}

		public override int GetHashCode()
		{
			// Hashes the same five values that equality compares, so equal instances hash alike.
			return ToString().GetHashCode();
		}

		public static bool operator ==(Replace a, Replace b)
		{
			// ReferenceEquals is used for the null checks so they do not call this operator again.
			if (ReferenceEquals(a, b))
			{
				return true;
			}

			// Caution ! Either a or b is null.
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
			{
				return false;
			}

			return
				a.useRegex == b.useRegex &&
				a.ignoreCase == b.ignoreCase &&
				a.searchText == b.searchText &&
				a.replaceText == b.replaceText &&
				a.replaceCount == b.replaceCount;
		}

		public static bool operator !=(Replace a, Replace b)
		{
			return !(a == b);
		}
	}
}
