/*
 * Managed declaration of the COM drop target interface. Its methods must keep the native vtable
 * order for calls through the interface to reach the right slots.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
    /// <summary>
    /// COM IDropTarget (WinForms の IDropTarget ではない)。
    /// </summary>
    [ComImport, Guid("00000122-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDropTarget
    {
        /// <summary>
        /// pdwEffect carries the allowed effects in and the chosen effect out.
        /// </summary>
        void DragEnter(System.Runtime.InteropServices.ComTypes.IDataObject pDataObj, uint grfKeyState, POINTL pt, ref uint pdwEffect);
        void DragOver(uint grfKeyState, POINTL pt, ref uint pdwEffect);
        void DragLeave();
        void Drop(System.Runtime.InteropServices.ComTypes.IDataObject pDataObj, uint grfKeyState, POINTL pt, ref uint pdwEffect);
    }
}
