/*
 * Interprets drag key state bit flags, given here as constants for the mouse buttons and for
 * Shift, Ctrl and Alt, and checks drop effects for the link bit.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices.ComTypes;
using System.Diagnostics.Contracts;

namespace BELLERO
{
    public class DragUtil
    {
        public static DragMouseButton SingleMouseButton(int state)
        {
            // One button alone maps to L, R or M, two or more map to Multi, and none maps to None.
            // State 3 is Multi and state 16 is M.
            bool l = ((state & LButton) != 0);
            bool r = ((state & RButton) != 0);
            bool m = ((state & MButton) != 0);
            if (l)
            {
                if (r || m)
                    return DragMouseButton.Multi;
                return DragMouseButton.L;
            }
            if (r)
            {
                if (l || m)
                    return DragMouseButton.Multi;
                return DragMouseButton.R;
            }
            if (m)
            {
                if (l || r)
                    return DragMouseButton.Multi;
                return DragMouseButton.M;
            }
            return DragMouseButton.None;
        }

        public static bool IsKeyStateRMButton(int state)
        {
            // True when the right or middle button is down, whether or not the left one is too.
            return (((state & RButton) != 0) || ((state & MButton) != 0));
        }

        public static bool IsKeyStateLink(int state)
        {
            bool shift = ((state & Shift) != 0);
            bool control = ((state & Ctrl) != 0);
            bool alt = ((state & Alt) != 0);
            // Ctrl plus Shift without Alt, or Alt alone, means link. State 12 is a link, 44 with
            // all three keys is not, and Ctrl alone (8) is not.
            if ((shift && control) && !alt)
                return true;
            if (!shift && !control && alt)
                return true;
            return false;
        }

        public static bool IsLink(DragDropEffects effects)
        {
            // True when effects include Link, even alongside Copy or Move.
            return ((effects & DragDropEffects.Link) != 0);
        }

        /* LButton = MK_LBUTTON = 0x0001 */
        public const int LButton = 1;
        /* RButton = MK_RBUTTON = 0x0002 */
        public const int RButton = 2;
        /* Shift = MK_SHIFT = 0x0004 */
        public const int Shift = 4;
        /* Ctrl = MK_CONTROL = 0x0008 */
        public const int Ctrl = 8;
        /* MButton = MK_MBUTTON = 0x0010 */
        public const int MButton = 16;
        /* Alt = MK_ALT = 0x0020 */
        public const int Alt = 32;
    }
}
