/*
 * A lower-cased, duplicate-free list of file extensions without leading dots, filled from a
 * separated string. It can be queried with a path, a Filename or an extension string. Every lookup
 * lower-cases its input, so matching ignores case.
 */
using System.Collections.Generic;

namespace BELLERO
{
    /// <summary>
    /// 拡張子配列。
    /// </summary>
    public class ExtList : List<string>
    {
        /// <param name="str">区切り文字で区切られた拡張子文字列</param>
        public void FromSeparatedString(string str)
        {
            char[] seps = { ';', ' ', '　' };
            FromSeparatedString(str, seps);
        }

        /// <param name="str">区切り文字で区切られた拡張子文字列</param>
        public void FromSeparatedString(string str, char[] seps)
        {
            // The list is replaced, not merged; empty pieces from adjacent separators are skipped,
            // and a null str throws.
            Clear();

            foreach (string x in str.Split(seps))
            {
                if (string.IsNullOrEmpty(x))
                {
                    continue;
                }
                string xl = x.ToLower();
                if (!Contains(xl))
                {
                    Add(xl);
                }
            }
        }

        /// <summary>
        /// 含んでいるか。
        /// </summary>
        /// <param name="path">パス</param>
        public bool ContainsPath(string path)
        {
            Filename fname;
            PathUtil.FolderPath(path, out fname);
            return Contains(fname);
        }

        /// <summary>
        /// 含んでいるか。
        /// </summary>
        /// <param name="fname">Filename</param>
        /// <returns>含んでいるか</returns>
        public bool Contains(Filename fname)
        {
            if (string.IsNullOrEmpty(fname.Ext))
            {
                return false;
            }
            string ext;
            // Filename keeps the dot, as in ".txt", while the list stores "txt", so one leading
            // dot is dropped before the lookup.
            if (fname.Ext[0] == '.')
            {
                ext = fname.Ext.Substring(1);
            }
            else
            {
                ext = fname.Ext;
            }
            return Contains(ext);
        }

        /// <summary>
        /// 含んでいるか。
        /// </summary>
        /// <param name="value">拡張子</param>
        /// <returns>含んでいるか</returns>
        public bool Contains(string value)
        {
            return base.Contains(value.ToLower());
        }
    }
}
