/*
 * Interface IDs for the shell interfaces passed to calls that take a riid.
 */
using System;

namespace BELLERO
{
    /// <summary>
    /// シェルのインターフェイス ID。
    /// </summary>
    public static class ShellGUIDs
    {
        /// <summary>
        /// Same GUID as the ComImport attribute on BELLERO.IDropTarget.
        /// </summary>
        public static readonly Guid IID_IDropTarget = new Guid("00000122-0000-0000-C000-000000000046");
        public static readonly Guid IID_IDataObject = new Guid("0000010E-0000-0000-C000-000000000046");
        public static readonly Guid IID_IShellFolder = new Guid("000214E6-0000-0000-C000-000000000046");
    }
}
