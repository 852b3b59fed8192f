/*
 * Adapts WinForms drag events to a COM IDropTarget. Each event's key state, point and allowed
 * effects are forwarded, and the effect the COM target writes back becomes e.Effect.
 */
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace BELLERO
{
    /// <summary>
    /// SetData 可能なドロップ先の設定。DropTarget から派生して使う。
    /// </summary>
    public class DropTarget : System.Windows.Forms.IDropTarget
    {
        private BELLERO.IDropTarget p;

        public DropTarget(BELLERO.IDropTarget p)
        {
            this.p = p;
        }

        //------------------------------------------------------------------

        public void OnDragDrop(DragEventArgs e)
        {
            // Only data that also implements the COM IDataObject can be forwarded.
            System.Runtime.InteropServices.ComTypes.IDataObject d
                = e.Data as System.Runtime.InteropServices.ComTypes.IDataObject;
            if (d == null)
            {
                // Non-COM data is refused with no effect, and the COM target is not called.
                e.Effect = DragDropEffects.None;
                return;
            }

            // Passed by ref: the allowed effects go in, and the effect chosen by the target comes
            // back.
            uint effect = (uint)e.AllowedEffect;
            p.Drop(d, (uint)e.KeyState, new POINTL(e.X, e.Y), ref effect);
            e.Effect = (DragDropEffects)effect;
        }

        public void OnDragEnter(DragEventArgs e)
        {
            System.Runtime.InteropServices.ComTypes.IDataObject d
                = e.Data as System.Runtime.InteropServices.ComTypes.IDataObject;
            if (d == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            uint effect = (uint)e.AllowedEffect;
            p.DragEnter(d, (uint)e.KeyState, new POINTL(e.X, e.Y), ref effect);
            e.Effect = (DragDropEffects)effect;
        }

        public void OnDragLeave(System.EventArgs e)
        {
            p.DragLeave();
        }

        /// <summary>
        /// Unlike enter and drop, this does not check the data object, because DragOver takes none.
        /// </summary>
        public void OnDragOver(DragEventArgs e)
        {
            uint effect = (uint)e.AllowedEffect;
            p.DragOver((uint)e.KeyState, new POINTL(e.X, e.Y), ref effect);
            e.Effect = (DragDropEffects)effect;
        }
    }
}
