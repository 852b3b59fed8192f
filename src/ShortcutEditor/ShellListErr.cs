/*
 * Records one failure met while walking shell items, keeping the error message, the item's full
 * path and the exception, and turns the record into a two-column ListViewItem for display.
 */
using System;
using System.Windows.Forms;
using BELLERO;

namespace ShortcutEditor
{
    class ShellListErr : ICloneable, ISimpleListViewItemData
    {
        #region Fields

        public string ErrMsg;
        public string Path;
        public Exception Err;

        #endregion Fields

        #region Methods - static

        /// <summary>
        /// The full ID list is parent alone when child is null, otherwise parent joined with child.
        /// err and parent must not be null, because their members are read.
        /// </summary>
        public static ShellListErr Create(ItemIDList parent, ItemIDList child, Exception err)
        {
            ItemIDList full = parent;
            if (child != null)
                full = parent + child;

            ShellListErr result = new ShellListErr();
            result.ErrMsg = err.Message;
            result.Path = full.Path();
            result.Err = err;

            return result;
        }

        #endregion Methods - static

        #region Methods - instance

        #region Methods - ICloneable メンバ

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares the same Exception object.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion Methods - ICloneable メンバ

        #region Methods - ISimpleListViewItemData メンバ

        public ListViewItem CreateListViewItem()
        {
            ListViewItem item = new ListViewItem(ErrMsg);
            item.SubItems.Add(Path);

            return item;
        }

        #endregion Methods - ISimpleListViewItemData メンバ

        #endregion Methods - instance
    }
}
