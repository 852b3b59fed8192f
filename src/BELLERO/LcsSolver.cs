/*
 * Computes the longest common subsequence of two strings with a dynamic-programming table, then
 * derives scores and match patterns from it. Solve must run first. It fills result so that cell
 * [i,j] holds the LCS length of the first i characters of a and the first j of b. CommonLength,
 * Distance and Score read the bottom-right cell. Common and the pattern and range properties walk
 * back recursively from that corner with the same tie rule, so they all describe the same
 * subsequence.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Text;

namespace BELLERO
{
	public class LcsSolver
	{
		protected string a;
		protected string b;
		protected ushort[,] result;

		public void Solve(string a, string b)
		{
			this.a = a;
			this.b = b;
			this.result = null;

			int l1 = StrUtil.Length(a), l2 = StrUtil.Length(b);
			// Cells are ushort, so both lengths are capped at 65535 to keep every LCS length
			// within range.
			if (l1 > 65535 || l2 > 65535)
			{
				throw new Exception(Properties.Resources.StringErrLcsTooLongString);
			}

			ushort[,] result = new ushort[l1 + 1, l2 + 1];
			for (int i = 0; i < l1 + 1; i++)
			{
				result[i, 0] = 0;
			}
			for (int i = 0; i < l2 + 1; i++)
			{
				result[0, i] = 0;
			}
			for (int i = 0; i < l1; i++)
			{
				for (int j = 0; j < l2; j++)
				{
					// On a match the diagonal value grows by one. For a="ab" and b="b", cell [2,1]
					// becomes max(0+1, 0, 0) = 1.
					ushort v = result[i, j];
					if (a[i] == b[j])
					{
						v++;
					}
					result[i + 1, j + 1] = MathUtil.Max(v, result[i, j + 1], result[i + 1, j]);
				}
			}

			this.result = result;
		}

		public int CommonLength
		{
			get
			{
				if (result == null)
				{
					throw new Exception(Properties.Resources.StringErrLcsSolveNotCalled);
				}
				int len = result.GetLength(0);
				int wid = result.GetLength(1);
				return result[len - 1, wid - 1];
			}
		}

		public int Distance
		{
			get
			{
				int common = this.CommonLength;
				// Counts the characters deleted from both strings to reach the LCS. "abc" against
				// "axc" gives 3 + 3 - 2*2 = 2.
				return StrUtil.Length(a) + StrUtil.Length(b) - common * 2;
			}
		}

		public double Score
		{
			get
			{
				int distance = this.Distance;
				// Distance 0 scores 1.0 and larger distances fall toward 0. Distance 2 gives 1/3.
				return 1.0 / (distance + 1);
			}
		}

		public string Common
		{
			get
			{
				if (result == null)
				{
					throw new Exception(Properties.Resources.StringErrLcsSolveNotCalled);
				}
				StringBuilder sb = new StringBuilder();
				AppendLcs(sb, StrUtil.Length(a), StrUtil.Length(b));
				return sb.ToString();
			}
		}

		protected void AppendLcs(StringBuilder sb, int i, int j)
		{
			if (i == 0 || j == 0)
			{
				return;
			}
			if (a[i - 1] == b[j - 1])
			{
				AppendLcs(sb, i - 1, j - 1);
				sb.Append(a[i - 1]);
				return;
			}
			// On ties the walk moves up, dropping a[i-1]. SetPattern uses the same rule, so Common
			// and the patterns agree.
			if (result[i - 1, j] >= result[i, j - 1])
			{
				AppendLcs(sb, i - 1, j);
				return;
			}

			AppendLcs(sb, i, j - 1);
		}

		/// <summary>
		/// Returns a pattern for A
		/// </summary>
		public BitArray PatternA
		{
			get
			{
				BitArray pat = new BitArray(StrUtil.Length(a), false);
				SetPattern(pat, true, StrUtil.Length(a), StrUtil.Length(b));
				return pat;
			}
		}

		/// <summary>
		/// Returns a pattern for B
		/// </summary>
		public BitArray PatternB
		{
			get
			{
				BitArray pat = new BitArray(StrUtil.Length(b), false);
				SetPattern(pat, false, StrUtil.Length(a), StrUtil.Length(b));
				return pat;
			}
		}

		/// <summary>
		/// Returns ranges to be hit for A
		/// </summary>
		public CharacterRange[] HitRangesA
		{
			get
			{
				return BitUtil.TrueRanges(this.PatternA);
			}
		}

		/// <summary>
		/// Returns ranges to be skipped for A
		/// </summary>
		public CharacterRange[] SkipRangesA
		{
			get
			{
				return BitUtil.FalseRanges(this.PatternA);
			}
		}

		/// <summary>
		/// Returns ranges to be hit for B
		/// </summary>
		public CharacterRange[] HitRangesB
		{
			get
			{
				return BitUtil.TrueRanges(this.PatternB);
			}
		}

		/// <summary>
		/// Returns ranges to be skipped for B
		/// </summary>
		public CharacterRange[] SkipRangesB
		{
			get
			{
				return BitUtil.FalseRanges(this.PatternB);
			}
		}

		/// <summary>
		/// Marks each index of a (when first is true) or of b that belongs to the subsequence
		/// chosen by the same backtrack as AppendLcs. Indices are set after the recursive call
		/// returns, in ascending order.
		/// </summary>
		protected void SetPattern(BitArray pat, bool first, int i, int j)
		{
			if (i == 0 || j == 0)
			{
				return;
			}
			if (a[i - 1] == b[j - 1])
			{
				SetPattern(pat, first, i - 1, j - 1);
				if (first)
				{
					pat[i - 1] = true;
				}
				else
				{
					pat[j - 1] = true;
				}
				return;
			}

			if (result[i - 1, j] >= result[i, j - 1])
			{
				SetPattern(pat, first, i - 1, j);
				return;
			}

			SetPattern(pat, first, i, j - 1);
		}

		/// <summary>
		/// When solved, prints the table with b's characters as a header row and a's characters
		/// down the left. The two blank header cells line up with the label column and the all-zero
		/// first column.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Lcs class {\n");
			if (result != null)
			{
				int l1 = StrUtil.Length(a), l2 = StrUtil.Length(b);
				sb.Append("  ");
				for (int i = 0; i < l2 + 2; i++)
				{
					if (i < 2)
					{
						sb.Append(string.Format("{0,4}", ""));
					}
					else
					{
						sb.Append(string.Format("{0,4}", b[i - 2]));
					}
				}
				sb.Append("\n");
				for (int i = 0; i < l1 + 1; i++)
				{
					sb.Append("  ");
					if (i == 0)
					{
						sb.Append(string.Format("{0,4}", ""));
					}
					else
					{
						sb.Append(string.Format("{0,4}", a[i - 1]));
					}
					for (int j = 0; j < l2 + 1; j++)
					{
						sb.Append(string.Format("{0,4}", result[i, j]));
					}
					sb.Append("\n");
				}
			}
			else
			{
				sb.Append("  a = " + StrUtil.ToStr(a) + "\n");
				sb.Append("  b = " + StrUtil.ToStr(b) + "\n");
				sb.Append("  result = (null)\n");
			}
			sb.Append("}");
			return sb.ToString();
		}
	}
}
