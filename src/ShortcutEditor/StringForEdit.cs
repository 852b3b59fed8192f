/*
 * Tracks an edited string next to its original value, along with the character ranges where they
 * differ. Each setter that changes now or original returns true and recomputes diff through
 * UpdateDiff; an unchanged value returns false and leaves diff as it was. IsDirty, ToolTipText and
 * Undo all compare now with original.
 */
using System.Windows.Forms;
using System.Drawing;
using BELLERO;
using System.Text;

namespace ShortcutEditor
{
    class StringForEdit
    {
        #region Fields

        protected string now;
        protected string original;
        /// <summary>
        /// Null until the first UpdateDiff, so Diff on a new instance returns null.
        /// </summary>
        protected CharacterRange[] diff;

        #endregion Fields

        #region Methods - instance

        /// <summary>
        /// Strings are immutable and can be shared; only the diff array is cloned, so the copy
        /// keeps its own ranges.
        /// </summary>
        public StringForEdit Clone()
        {
            StringForEdit copy = new StringForEdit();
            copy.now = now;
            copy.original = original;
            if (diff != null)
                copy.diff = diff.Clone() as CharacterRange[];

            return copy;
        }

        public bool SetBoth(string original, string now)
        {
            if (this.original == original && this.now == now)
                return false;

            this.original = original;
            this.now = now;

            UpdateDiff();

            return true;
        }

        /// <summary>
        /// Sets both values to the same string, which leaves the instance not dirty.
        /// </summary>
        public bool SetBoth(string original)
        {
            return SetBoth(original, original);
        }

        public bool SetNow(string value)
        {
            if (now == value)
                return false;

            now = value;
            UpdateDiff();

            return true;
        }

        public string Now
        {
            get { return now; }
            set { SetNow(value); }
        }

        public bool SetOriginal(string value)
        {
            if (original == value)
                return false;

            original = value;
            UpdateDiff();

            return true;
        }

        public string Original
        {
            get { return original; }
            set { SetOriginal(value); }
        }

        public void UpdateDiff()
        {
            diff = null;
            BELLERO.LcsSolver solver = new BELLERO.LcsSolver();
            // Null strings are passed as empty ones, and now is the first argument, so SkipRangesA
            // describes ranges in now. Because diff is cleared first, it stays null if Solve
            // throws.
            solver.Solve(now == null ? "" : now, original == null ? "" : original);

            diff = solver.SkipRangesA;
        }

        public CharacterRange[] Diff { get { return diff; } }

        /// <summary>
        /// Null and empty differ here: original null with now "" counts as dirty, even though
        /// UpdateDiff treats both as empty strings.
        /// </summary>
        public bool IsDirty
        {
            get { return now != original; }
        }

        public string ToolTipText
        {
            get
            {
                if (now == original)
                    return now;

                // Example: original "a.lnk" and now "b.lnk" give "a.lnk ->" on one line and
                // "b.lnk" on the next.
                StringBuilder sb = new StringBuilder();
                sb.Append(original);
                sb.Append(" ->\r\n");
                sb.Append(now);

                return sb.ToString();
            }
        }

        /// <summary>
        /// With exec false it only reports whether an undo is possible; with exec true it also
        /// restores original and recomputes diff.
        /// </summary>
        public bool Undo(bool exec)
        {
            if (!IsDirty)
                return false;

            if (exec)
            {
                now = original;
                UpdateDiff();
            }

            return true;
        }

        #endregion Methods - instance
    }
}
