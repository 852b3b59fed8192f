/*
 * Win32 BLENDFUNCTION layout for alpha-blending calls; Pack = 1 keeps the four one-byte fields at
 * offsets 0 to 3.
 */
using System.Runtime.InteropServices;

namespace BELLERO
{
    public enum AC : byte
    {
        SRC_OVER = 0x00,
        SRC_ALPHA = 0x01
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BLENDFUNCTION
    {
        public AC BlendOp;
        public byte BlendFlags;
        public byte SourceConstantAlpha;
        public AC AlphaFormat;
    }
}
