/*
 * Holds a file name split at its last dot into a name and an extension that keeps the dot. Names
 * are ordered the way the shell's StrCmpLogicalW does, where digit runs compare by number.
 * Comparison looks at the name first and uses the extension only to break ties, while equality and
 * the hash use exact strings. FromPath and the ExtList lookups get a Filename from a path through
 * PathUtil.FolderPath.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
    /// <summary>
    /// ファイル名(名前と拡張子)。StrCmpLogicalW で比較する。
    /// </summary>
    public class Filename : IComparable
    {
        private string _name;
        private string _ext;

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int StrCmpLogicalW(string x, string y);

        /// <summary>
        /// 空のコンストラクタ。
        /// </summary>
        public Filename()
        {
            _name = "";
            _ext = "";
        }

        /// <summary>
        /// string型と等価なコンストラクタ。
        /// </summary>
        /// <param name="value">文字列</param>
        public Filename(string value)
        {
            SetString(value);
        }

        /// <summary>
        /// フルパスを Filename に変換出来る。
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>Filename</returns>
        public static Filename FromPath(string path)
        {
            Filename path2;
            PathUtil.FolderPath(path, out path2);
            return path2;
        }

        /// <summary>
        /// 代入。
        /// </summary>
        public void SetString(string value)
        {
            // Splits at the last dot: "a.tar.gz" gives name "a.tar" and ext ".gz", ".hidden" gives
            // an empty name and ext ".hidden", and "readme" gives no extension. A null value
            // throws.
            int dotPos = value.LastIndexOf('.');
            if (dotPos >= 0)
            {
                _name = value.Substring(0, dotPos);
                _ext = value.Substring(dotPos);
            }
            else
            {
                _name = value;
                _ext = string.Empty;
            }
        }

        /// <summary>
        /// 比較。
        /// </summary>
        public int CompareTo(Filename other)
        {
            int ret;
            // Names are compared first, so "file2.txt" sorts before "file10.doc" whatever the
            // extensions. StrCmpLogicalW ignores case, so "A" and "a" give 0 here, while Equals
            // still tells them apart.
            ret = StrCmpLogicalW(_name, other._name);
            if (ret == 0)
            {
                ret = StrCmpLogicalW(_ext, other._ext);
            }
            return ret;
        }

        /// <summary>
        /// IComparable.CompareTo.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            Filename other = obj as Filename;
            if (other == null)
            {
                // Anything that is not a Filename, null included, compares as equal to this one.
                return 0;
            }
            return CompareTo(other);
        }

        #region External

        /// <summary>
        /// ファイル名(拡張子を含まない)。
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            // Name can be changed at any time, while Ext changes only through SetString.
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// 拡張子。.txt などのように、ピリオドが先頭に付く。
        /// ただし、拡張子が無いファイルでは、empty 。
        /// </summary>
        public string Ext
        {
            get
            {
                return _ext;
            }
        }

        /// <summary>
        /// 拡張子。txt などのように、ピリオドが付かない。
        /// ただし、拡張子が無いファイルでは、empty 。
        /// </summary>
        public string NoDotExt
        {
            get
            {
                // Returns the stored value when it is null or empty; otherwise it strips one
                // leading dot, so ".txt" gives "txt".
                if (string.IsNullOrEmpty(_ext))
                {
                    return _ext;
                }
                if (_ext[0] == '.')
                {
                    return _ext.Substring(1);
                }
                else
                {
                    return _ext;
                }
            }
        }

        /// <summary>
        /// ファイル名に不正な文字が無いか確認。
        /// </summary>
        public void CheckName()
        {
            // Only Name is checked, against the characters Windows forbids in file names; Ext is
            // not checked.
            char[] invalids = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
            if (Name.IndexOfAny(invalids) >= 0)
            {
                throw new ArgumentException(
                            string.Format(BELLERO.Properties.Resources.StringErrInvalidCharFname,
                                          _name));
            }
        }

        /// <summary>
        /// 表示用
        /// </summary>
        public override string ToString()
        {
            return _name + _ext;
        }

        /// <summary>
        /// 比較可能としてoverrideすると、コレクションの Contains 等が動作するようになる。
        /// </summary>
        public bool Equals(Filename other)
        {
            // Exact, case-sensitive comparison of both parts; a null other throws.
            return _name == other._name && _ext == other._ext;
        }

        public override bool Equals(object obj)
        {
            Filename other = obj as Filename;
            if (other == null)
            {
                return false;
            }
            return this.Equals(other);
        }

        public override int GetHashCode()
        {
            // Hashes name and ext joined, which agrees with Equals because equal parts always give
            // equal text.
            return this.ToString().GetHashCode();
        }

        #endregion External
    }
}
