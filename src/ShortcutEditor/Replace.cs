/*
 * Adds a ReplaceType to the base replace settings and gives the class value equality over six
 * fields: ReplaceType, useRegex, ignoreCase, searchText, replaceText and replaceCount. Equals
 * defers to the == operator, and GetHashCode hashes the ToString text built from the same six
 * values, so equal instances always hash alike.
 */
using System.Windows.Forms;

namespace ShortcutEditor
{
    public class Replace : BELLERO.Replace
    {
        #region Fields

        public ReplaceType ReplaceType;

        #endregion Fields

        #region Methods - instance

        public override string ToString()
        {
            return ReplaceType + ", " + useRegex + ":" + ignoreCase + ":" + searchText + ":" + replaceText + ":" + replaceCount;
        }

        public override bool Equals(object o)
        {
            if (!(o is Replace))
                return false;

            return this == (Replace)o;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        #endregion Methods - instance

        #region Methods - operators

        public static bool operator ==(Replace a, Replace b)
        {
            // The same reference, including both null, is equal; the object casts below keep the
            // null test from re-entering this overloaded operator.
            if (object.ReferenceEquals(a, b))
                return true;

            if ((object)a == null || (object)b == null)
                return false;

            return
                a.ReplaceType == b.ReplaceType &&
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

        #endregion Methods - operators
    }
}
