using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BELLERO
{
    /// <summary>
    /// COM IShellLinkW。結果は使わないので void で、失敗は例外になる。
    /// </summary>
    [ComImport, Guid("000214F9-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellLink
    {
        /// <summary>
        /// Managed declaration of the shell link COM interface plus its coclass. Without
        /// PreserveSig, a failing HRESULT from any method is thrown as an exception. The method
        /// order must match the native vtable. Each Get method fills a caller-sized StringBuilder,
        /// and cch gives its capacity in characters.
        /// </summary>
        void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cch,
            ref WIN32_FIND_DATAW pfd, SLGP fFlags);
        /// <summary>
        /// The returned PIDL is allocated by the shell and must be freed by the caller.
        /// </summary>
        void GetIDList(out IntPtr ppidl);
        void SetIDList(IntPtr pidl);
        void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, int cch);
        void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);
        void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir, int cch);
        void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);
        void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs, int cch);
        void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);
        void GetHotkey(out short pwHotkey);
        void SetHotkey(short wHotkey);
        void GetShowCmd(out int piShowCmd);
        void SetShowCmd(int iShowCmd);
        void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath, int cch, out int piIcon);
        void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string pszIconPath, int iIcon);
        void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string pszPathRel, int dwReserved);
        /// <summary>
        /// The high word of the flags can hold a timeout when NO_UI is set.
        /// </summary>
        void Resolve(IntPtr hwnd, SLR fFlags);
        /// <summary>
        /// SetPath is the last slot declared, so later slots of the native interface cannot be
        /// called through this type.
        /// </summary>
        void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
    }

    /// <summary>
    /// CLSID_ShellLink のコクラス。
    /// </summary>
    [ComImport, Guid("00021401-0000-0000-C000-000000000046")]
    public class ShellLinkObj
    {
    }
}
