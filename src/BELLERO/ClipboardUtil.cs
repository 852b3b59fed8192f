/*
 * Reads and writes the "Preferred DropEffect" clipboard value, a 4-byte DragDropEffects flag set
 * stored in global memory. Both methods first register the format name with Windows, which returns
 * the same id for the same name. They then describe the data with a FORMATETC for HGLOBAL content
 * and exchange it through the COM IDataObject interface.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Diagnostics.Contracts;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace BELLERO
{
    public class ClipboardUtil
    {
        /// <summary>
        /// IDataObject から Preferred DropEffect を取出す
        /// </summary>
        /// <returns>ドロップ時の効果</returns>
        public static DragDropEffects GetPreferredDropEffect()
        {
            // A zero id means registration failed, reported through WinError as a Win32 exception.
            uint cfFormat = WinApi.RegisterClipboardFormat(CFSTR.PREFERREDDROPEFFECT);
            if (cfFormat == 0)
                WinError.ThrowWin32Exception();

            // The WinForms data object also implements the COM IDataObject; when the cast fails,
            // the method throws instead of guessing.
            IDataObject dataObject = Clipboard.GetDataObject() as IDataObject;
            if (dataObject == null)
                throw new CastException(Properties.Resources.StringErrGetIDataObject);

            FORMATETC format;
            format.cfFormat = (short)cfFormat;
            format.ptd = IntPtr.Zero;
            format.dwAspect = DVASPECT.DVASPECT_CONTENT;
            // An lindex of -1 asks for all of the data, and TYMED_HGLOBAL requests a global memory
            // handle, which the code below locks.
            format.lindex = -1;
            format.tymed = TYMED.TYMED_HGLOBAL;
            STGMEDIUM medium;
            // Any failure of GetData, such as the format being absent from the clipboard, is
            // treated as a plain copy.
            try
            {
                dataObject.GetData(ref format, out medium);
            }
            catch
            {
                // なぜか例外さんが発生することがある
                return DragDropEffects.Copy;
            }
            using (GlobalLocker medLocker = new GlobalLocker())
            {
                // The locker unlocks the handle when the using block ends, after the value has
                // been read; a zero pointer means locking failed.
                IntPtr data = medLocker.Lock(medium.unionmember);
                if (data == IntPtr.Zero)
                    WinError.ThrowWin32Exception();
                // Reads the first 4 bytes as the flag set.
                return (DragDropEffects)Memory.ReadUint(data);
            }
        }

        /// <summary>
        /// IDataObject に Preferred DropEffect を設定する
        /// </summary>
        /// <param name="data">IDataObject</param>
        /// <param name="effects">ドロップ時の効果</param>
        public static void SetPreferredDropEffect(DataObject data, DragDropEffects effects)
        {
            uint cfFormat = WinApi.RegisterClipboardFormat(CFSTR.PREFERREDDROPEFFECT);
            if (cfFormat == 0)
                WinError.ThrowWin32Exception();

            using (GlobalMemory memory = new GlobalMemory())
            {
                // The value is stored as a 4-byte unsigned integer in newly allocated global
                // memory.
                memory.AllocUint((uint)effects);

                FORMATETC format;
                format.cfFormat = (short)cfFormat;
                format.ptd = IntPtr.Zero;
                format.dwAspect = DVASPECT.DVASPECT_CONTENT;
                format.lindex = -1;
                format.tymed = TYMED.TYMED_HGLOBAL;
                STGMEDIUM medium;
                medium.tymed = TYMED.TYMED_HGLOBAL;
                medium.unionmember = memory.Handle;
                medium.pUnkForRelease = null;

                // This check runs inside the using block, so the allocated memory is still freed
                // when it throws. After SetData with release true, Detach keeps Dispose from
                // freeing memory the data object now owns. If SetData throws, Detach is skipped
                // and the using block frees the memory.
                if (data == null)
                    throw new CastException(Properties.Resources.StringErrGetIDataObject);

                ((IDataObject)data).SetData(ref format, ref medium, /*release*/ true);

                // SetData をすると、memory.Handle の所有権は data に寄贈されるため、
                memory.Detach();
            }
        }
    }
}
