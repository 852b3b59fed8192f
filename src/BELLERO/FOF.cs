using System;

namespace BELLERO
{
    /// <summary>
    /// SHFileOperation の FILEOP_FLAGS。
    /// </summary>
    [Flags]
    public enum FOF : ushort
    {
        RENAMEONCOLLISION = 0x0008,
        ALLOWUNDO = 0x0040,
        NOERRORUI = 0x0400
    }
}
