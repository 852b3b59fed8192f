/*
 * Static helpers that forward edit commands to an IEditable view. The Can methods treat a null
 * view as unable to do anything. The command methods and ProcessCmdKey call the view directly, so
 * they need a non-null view. ProcessCmdKey maps the usual clipboard shortcuts onto Copy, Paste,
 * Cut and Delete. It returns whether it handled the key, in the form a Control's ProcessCmdKey
 * override returns.
 */
using System.Windows.Forms;

namespace BELLERO
{
    /// <summary>
    /// Windows.Cmd.IEditable の便利メソッド。
    /// </summary>
    public class EditableUtil
    {
        //==================================================================
        /// <param name="view">Windows.Cmd.IEditable.Cut 可能か</param>
        /// <returns>Windows.Cmd.IEditable.Cut 可能か。null なら false</returns>
        public static bool CanCut(IEditable view)
        {
            // A null view gives false instead of throwing, so callers can pass whatever view is
            // current, including none; the other Can methods follow the same rule.
            if (view == null)
            {
                return false;
            }
            return view.CanCut();
        }

        /// <param name="view">Windows.Cmd.IEditable.Copy 可能か</param>
        /// <returns>Windows.Cmd.IEditable.Copy 可能か。null なら false</returns>
        public static bool CanCopy(IEditable view)
        {
            if (view == null)
            {
                return false;
            }
            return view.CanCopy();
        }

        /// <param name="view">Windows.Cmd.IEditable.Delete 可能か</param>
        /// <returns>Windows.Cmd.IEditable.Delete 可能か。null なら false</returns>
        public static bool CanDelete(IEditable view)
        {
            if (view == null)
            {
                return false;
            }
            return view.CanDelete();
        }

        /// <param name="view">Windows.Cmd.IEditable.Paste 可能か</param>
        /// <returns>Windows.Cmd.IEditable.Paste 可能か。null なら false</returns>
        public static bool CanPaste(IEditable view)
        {
            if (view == null)
            {
                return false;
            }
            return view.CanPaste();
        }

        /// <param name="view">Windows.Cmd.IEditable.PasteLink 可能か</param>
        /// <returns>Windows.Cmd.IEditable.PasteLink 可能か。null なら false</returns>
        public static bool CanPasteLink(IEditable view)
        {
            if (view == null)
            {
                return false;
            }
            return view.CanPasteLink();
        }

        //==================================================================
        #region Command Forward

        /// <summary>
        /// Windows.Cmd.IEditable.Cut
        /// </summary>
        /// <param name="view">Windows.Cmd.IEditable</param>
        public static void Cut(IEditable view)
        {
            // No null check here: a null view raises NullReferenceException, and the same holds
            // for each command method below.
            view.Cut();
        }

        /// <summary>
        /// Windows.Cmd.IEditable.Copy
        /// </summary>
        /// <param name="view">Windows.Cmd.IEditable</param>
        public static void Copy(IEditable view)
        {
            view.Copy();
        }

        /// <summary>
        /// Windows.Cmd.IEditable.Delete
        /// </summary>
        /// <param name="view">Windows.Cmd.IEditable</param>
        public static void Delete(IEditable view)
        {
            view.Delete();
        }

        /// <summary>
        /// Windows.Cmd.IEditable.Paste
        /// </summary>
        /// <param name="view">Windows.Cmd.IEditable</param>
        public static void Paste(IEditable view)
        {
            view.Paste();
        }

        /// <summary>
        /// Windows.Cmd.IEditable.PasteLink
        /// </summary>
        /// <param name="view">Windows.Cmd.IEditable</param>
        public static void PasteLink(IEditable view)
        {
            view.PasteLink();
        }

        //==================================================================
        public delegate bool CanCommand(IEditable view);

        /// <summary>
        /// Command matches the forwarding methods such as Copy, as CanCommand above matches
        /// CanCopy, so a check and its action can be passed around as a pair.
        /// </summary>
        public delegate void Command(IEditable view);

        #endregion

        /// <summary>
        /// Control の ProcessCmdKey を手伝う。
        /// 下記処理を行う。  
        ///     Copy(Ctrl+Ins, Ctrl+C)  
        ///     Paste(Shift+Ins, Ctrl+V)  
        ///     Cut(Shift+Del, Ctrl+X)  
        ///     Delete(Del)  
        /// </summary>
        public static bool ProcessCmdKey(IEditable view, Keys keyData)
        {
            // keyData packs the key code and modifier flags into one value, and masking splits
            // them; for example, Ctrl+C gives keyCode C and keyModifiers Control.
            Keys keyCode = keyData & Keys.KeyCode;
            Keys keyModifiers = keyData & Keys.Modifiers;

            // Modifiers are compared for equality, not tested as flags, so Ctrl+Shift+C matches no
            // branch and returns false.
            if (keyModifiers == Keys.Control)
            {
                switch (keyCode)
                {
                    // Ctrl+Ins and Ctrl+C both copy, and returning true tells the caller the key
                    // is consumed.
                    case Keys.Insert:   // Control + Ins
                    case Keys.C:        // Control + C
                        view.Copy();    // ctrl c
                        return true;
                    case Keys.V:        // Control + V
                        view.Paste();   // Ctrl+V
                        return true;
                    case Keys.X:        // Control + X
                        view.Cut();     // Ctrl+X
                        return true;
                    default:
                        break;
                }
            }
            else if (keyModifiers == Keys.Shift)
            {
                switch (keyCode)
                {
                    // Shift+Ins pastes and Shift+Del cuts, the older clipboard keys alongside
                    // Ctrl+V and Ctrl+X.
                    case Keys.Insert:   // Shift+Ins
                        view.Paste();   // Shift+Ins, 
                        return true;
                    case Keys.Delete:   // Shift+Del
                        view.Cut();     // Shift+Del
                        return true;
                    default:
                        break;
                }
            }
            else if (keyModifiers == Keys.None)
            {
                // Only a bare Del deletes; Ctrl+Del lands in the Control switch's default branch
                // and returns false.
                if (keyCode == Keys.Delete) // Del
                {
                    view.Delete();  // Del
                    return true;
                }
            }
            // Unhandled keys return false so the caller can pass them on to the base
            // ProcessCmdKey.
            return false;
        }
    }
}
