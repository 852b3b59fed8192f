/*
 * Turns the whole-control drag-and-drop events of a WinForms Control into per-item events. Attach
 * stores three callbacks: one finds the item under a point, and the other two get and set the
 * currently highlighted drop item. It then hooks the control's drag events. Each drag step
 * compares the hit item with the highlighted one. On a change it updates the highlight and raises
 * leave and enter events for the old and new items; otherwise it raises over or drop for the same
 * item. The highlighted item, held by the caller through the getter and setter, is the only state
 * the handlers share.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BELLERO
{
    /// <summary>
    /// アイテム単位のドラッグ＆ドロップのユーティリティ。
    /// </summary>
    public class DropItemizer
    {
        /// <summary>
        /// HitTestItem のハンドラ。
        /// </summary>
        /// <param name="pt">座標</param>
        /// <returns>該当アイテム(null 可)</returns>
        public delegate object HitTestItemHandler(Point pt);

        /// <returns>現ドロップアイテム(null 可)</returns>
        public delegate object GetDropHilightItemHandler();

        /// <param name="obj">ドロップアイテム(null 可)</param>
        public delegate void SetDropHilightItemHandler(object obj);

        /// <summary>
        /// Called with e.X and e.Y unchanged, which WinForms gives in screen coordinates, so the
        /// handler does any conversion to client coordinates itself.
        /// </summary>
        protected HitTestItemHandler HitTestItem;
        protected GetDropHilightItemHandler GetDropHilightItem;
        protected SetDropHilightItemHandler SetDropHilightItem;

        /// <summary>
        /// Each item event is raised with the item as sender, not the control, so handlers get the
        /// item directly.
        /// </summary>
        public event DragEventHandler DragEnterItem;
        public event DragEventHandler DragOverItem;
        public event DragEventHandler DragDropItem;

        /// <summary>
        /// Raised with the item that was left as sender; the args are the DragEventArgs of the move
        /// or drop that caused it, or the plain EventArgs of the control's DragLeave.
        /// </summary>
        public event System.EventHandler DragLeaveItem;

        /// <summary>
        /// 属性処理対象の Form.
        /// </summary>
        /// <param name="ctrl">属性処理対象の Control</param>
        /// <param name="hitTestItem">アイテム位置テスト・ハンドラ</param>
        /// <param name="getDropHilightItem">ドロップ項目取得</param>
        /// <param name="setDropHilightItem">ドロップ項目指定</param>
        public void Attach(Control ctrl,
                           HitTestItemHandler hitTestItem,
                           GetDropHilightItemHandler getDropHilightItem,
                           SetDropHilightItemHandler setDropHilightItem)
        {
            // Attach must run before any drag reaches the control, because the handlers call these
            // delegates without null checks.
            HitTestItem = hitTestItem;
            GetDropHilightItem = getDropHilightItem;
            SetDropHilightItem = setDropHilightItem;

            // Calling Attach twice on the same control subscribes the handlers twice, so every
            // item event would then be raised twice.
            ctrl.DragEnter += new DragEventHandler(OnDragEnter);
            ctrl.DragOver += new DragEventHandler(OnDragOver);
            ctrl.DragDrop += new DragEventHandler(OnDragDrop);
            ctrl.DragLeave += new System.EventHandler(OnDragLeave);
        }

        /// <summary> ドラッグがウィンドウに入った時の処理 </summary>
        protected void OnDragEnter(object sender, DragEventArgs e)
        {
            // If the item under the pointer differs from the highlighted one, it gets
            // DragEnterItem just as on a move.
            OnDragOver(sender, e);   // OnDragOverと同じ処理を行う
        }

        /// <summary> ドラッグがウィンドウに入っている間の処理 </summary>
        protected void OnDragOver(object sender, DragEventArgs e)
        {
            // ドラッグ中のマウスカーソルの位置から、
            // マウスカーソルの下にあるリストビューの項目を取得する
            Point pt = new Point(e.X, e.Y);
            object item = HitTestItem(pt);
            object dropHilightItem = GetDropHilightItem();

            // Compared by reference, so the getter must return the same object the hit test
            // returns for a given item, or every move would count as a change.
            if (item == dropHilightItem)
            {
                // ポインタ下のアイテムが変っていない。

                if (item != null)
                {
                    // ポインタ下にアイテムがある。
                    // OnDragEnter が一度も呼ばれていない事がありうる。
                    if (DragOverItem != null)
                    {
                        DragOverItem.Invoke(item, e);
                    }
                }
                else
                {
                    // ポインタ下にアイテムが無い。
                    // OnDragEnter されて無ければ無視。
                    e.Effect = DragDropEffects.None;    // ドロップ不可能
                }
            }
            else
            {
                // ポインタ下にあるアイテムが前回と違う。

                // ドロップ先の項目をマウスカーソル下の物に変更
                SetDropHilightItem(item);

                // 前に指していた項目から、出て行ったことを通知
                if (dropHilightItem != null && DragLeaveItem != null)
                {
                    // Moving from an item onto empty space sets the highlight to null and raises
                    // only this leave event; e.Effect is set to None only on the next move over
                    // empty space, when both values are null.
                    DragLeaveItem.Invoke(dropHilightItem, e);
                }

                // 新しくマウスカーソルの下にある項目に、入った事を通知
                if (item != null)
                {
                    // 新しい指し項目でエンター。
                    if (DragEnterItem != null)
                    {
                        DragEnterItem.Invoke(item, e);
                    }
                }
            }
        }

        /// <summary> ドラッグ／ドロップ中にマウスボタンが放された時の処理 </summary>
        protected void OnDragDrop(object sender, DragEventArgs e)
        {
            // マウスカーソルの下にある項目を取得する
            Point pt = new Point(e.X, e.Y);
            // The hit test is repeated at the drop point; if it differs from the highlight, the
            // full leave, enter and drop sequence is raised at once below.
            object item = HitTestItem(pt);
            object dropHilightItem = GetDropHilightItem();

            // When both values are null, nothing is raised and e.Effect is left untouched.
            if (item == dropHilightItem)
            {
                // ドロップ位置が変っていない。

                if (item != null)
                {
                    // ポインタ下にアイテムがある。

                    if (DragDropItem != null)
                    {
                        DragDropItem.Invoke(item, e);
                    }

                    // ドロップ処理終了後は何も無し。
                    SetDropHilightItem(null);
                }
            }
            else
            {
                // ドロップ位置にあるアイテムが前回と違う。

                // ドロップ先の項目をマウスカーソル下の物に変更
                SetDropHilightItem(item);

                // 前に指していた項目から、出て行ったことを通知
                if (dropHilightItem != null && DragLeaveItem != null)
                {
                    DragLeaveItem.Invoke(dropHilightItem, e);
                }

                // 新しくマウスカーソルの下にある項目に、入った事を通知
                if (item != null)
                {
                    if (DragEnterItem != null)
                    {
                        DragEnterItem.Invoke(item, e);
                    }
                    if (DragDropItem != null)
                    {
                        // The new item gets enter and then drop in the same call with no
                        // DragOverItem in between, so a drop handler cannot count on an over event
                        // having run for it.
                        DragDropItem.Invoke(item, e);
                    }
                    // ドロップ処理終了後は何も無し。
                    SetDropHilightItem(null);
                }
            }
        }

        /// <summary> ドラッグ中にマウスカーソルがウィンドウを出た時、
        /// またはドラッグ／ドロップが終了した時の処理 </summary>
        protected void OnDragLeave(object sender, System.EventArgs e)
        {
            // Returning early when nothing is highlighted keeps a second leave, or one after a
            // drop, from raising DragLeaveItem.
            object di = GetDropHilightItem();
            if (di == null)
            {
                return;
            }
            // The highlight is cleared before the event, so a leave handler reading the getter
            // sees null.
            SetDropHilightItem(null);

            if (DragLeaveItem != null)
            {
                DragLeaveItem.Invoke(di, e);
            }
        }
    }
}
