/*
 * Independent glyph bit flags combined with bitwise OR; None means no flag is set.
 */
using System;

[Flags]
internal enum GlyphFlags
{
    None = 0,
    RealizedAdvance = 0x00000001,
    CmapLookup = 0x00000002,
    UseDeviceFonts = 0x00000004,
    Hinted = 0x00000008,
    Synthesized = 0x00000010,
    AntiAliased = 0x00000020,
}
