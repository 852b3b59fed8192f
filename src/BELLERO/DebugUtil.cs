/*
 * Debug helpers: a Win32 GetFocus import, call stack formatting and path reversal. The three
 * CallStack wrappers all start at frame 2, skipping AppendCallStack and the wrapper itself, so the
 * first name printed is the method that called the wrapper.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Diagnostics.Contracts;

namespace BELLERO
{
    public class DebugUtil
    {
        /// <summary>
        /// Returns the handle of the window with keyboard focus in the calling thread's message
        /// queue, or zero when there is none.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "GetFocus", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr GetFocus();

        public static void AppendCallStack(StringBuilder sb, int start, int count, string sep)
        {
            StackTrace st = new StackTrace();
            // count is turned into an end index. Zero means every frame from start; otherwise the
            // end is start plus count, capped at the frame count. For example, start 2 with count
            // 3 prints frames 2, 3 and 4 when they exist.
            if (count == 0)
                count = st.FrameCount;
            else
            {
                count += start;
                if (count > st.FrameCount)
                    count = st.FrameCount;
            }
            for (int i = start; i < count; ++i)
            {
                if (i > start)
                    sb.Append(sep);
                // Each frame prints as Type::Method with the type's full name.
                sb.Append(st.GetFrame(i).GetMethod().ReflectedType.FullName);
                sb.Append("::");
                sb.Append(st.GetFrame(i).GetMethod().Name);
            }
        }

        public static string CallStackToString(int count, string sep)
        {
            StringBuilder sb = new StringBuilder();
            AppendCallStack(sb, 2, count, sep);
            return sb.ToString();
        }

        public static string CallStackLine(int count)
        {
            StringBuilder sb = new StringBuilder();
            AppendCallStack(sb, 2, count, ", ");
            return sb.ToString();
        }

        public static string CallStackLines(int count)
        {
            StringBuilder sb = new StringBuilder();
            AppendCallStack(sb, 2, count, "\n");
            return sb.ToString();
        }

        /// <summary>
        /// パスの要素を、最後の要素から最初の要素の順に並べ替える
        /// </summary>
        /// <param name="path">path</param>
        /// <returns>反転したパス</returns>
        public static string ReversedPath(string path)
        {
            char[] delimiterChars = { '\\', '/' };
            string[] splitStrs = path.Split(delimiterChars);
            StringBuilder sb = new StringBuilder();
            // Splits on both separators and always joins with '/', keeping empty pieces: a\b/c
            // gives "c/b/a" and "a/" gives "/a".
            for (int count = splitStrs.Length, i = 0; i != count; ++i)
            {
                if (i != 0)
                    sb.Append('/');
                sb.Append(splitStrs[count - i - 1]);
            }
            return sb.ToString();
        }
    }
}
