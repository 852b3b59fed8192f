/*
 * Managed declaration of the shell folder COM interface. The method order must match the native
 * vtable exactly, since the calls are bound by slot and not by name. Every method keeps its
 * HRESULT as the return value, and PIDLs and the display-name buffer travel as raw pointers that
 * the caller owns.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
    /// <summary>
    /// COM IShellFolder。呼び出し側がすべての HRESULT を調べるので PreserveSig。
    /// </summary>
    [ComImport, Guid("000214E6-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellFolder
    {
        /// <summary>
        /// pchEaten and pdwAttributes are in/out; the attribute mask in asks for the attributes
        /// returned.
        /// </summary>
        [PreserveSig]
        int ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName,
            ref uint pchEaten, out IntPtr ppidl, ref SFGAO pdwAttributes);

        [PreserveSig]
        int EnumObjects(IntPtr hwnd, int grfFlags, out IEnumIDList ppenumIDList);

        /// <summary>
        /// LPStruct passes the Guid by pointer, as the native REFIID expects.
        /// </summary>
        [PreserveSig]
        int BindToObject(IntPtr pidl, IntPtr pbc, [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
            out IShellFolder ppv);

        [PreserveSig]
        int BindToStorage(IntPtr pidl, IntPtr pbc, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppv);

        [PreserveSig]
        int CompareIDs(IntPtr lParam, IntPtr pidl1, IntPtr pidl2);

        [PreserveSig]
        int CreateViewObject(IntPtr hwndOwner, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppv);

        /// <summary>
        /// SizeParamIndex 0 takes the array length from cidl.
        /// </summary>
        [PreserveSig]
        int GetAttributesOf(uint cidl, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IntPtr[] apidl,
            ref SFGAO rgfInOut);

        /// <summary>
        /// Here the length comes from cidl at parameter index 1.
        /// </summary>
        [PreserveSig]
        int GetUIObjectOf(IntPtr hwndOwner, uint cidl, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] IntPtr[] apidl,
            [MarshalAs(UnmanagedType.LPStruct)] Guid riid, ref uint rgfReserved, out IntPtr ppv);

        /// <summary>
        /// pName is a raw pointer to a caller-allocated STRRET, whose uType is described by
        /// STRRET_TYPE.
        /// </summary>
        [PreserveSig]
        int GetDisplayNameOf(IntPtr pidl, SHGDN uFlags, IntPtr pName);

        [PreserveSig]
        int SetNameOf(IntPtr hwnd, IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] string pszName,
            SHGDN uFlags, out IntPtr ppidlOut);
    }
}
