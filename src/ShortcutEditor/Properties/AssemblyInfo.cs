using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("ShortcutEditor")]
[assembly: AssemblyDescription("ショートカットファイル (.lnk) の編集")]
[assembly: AssemblyCompany("ShortcutEditor")]
[assembly: AssemblyProduct("ShortcutEditor")]
[assembly: AssemblyCopyright("")]
[assembly: ComVisible(false)]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ShortcutEditor.Tests")]
[assembly: Guid("6f0c2a4e-3b1d-4e8a-9c57-2d81f4a6b903")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
