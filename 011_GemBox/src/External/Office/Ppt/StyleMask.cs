/*
 * Flags over uint that combine by OR, so IsBold | IsItalic is 0x3; ExtensionNibble, 0x3C00, covers
 * four bits (10 to 13) rather than one.
 */
using System;
using GemBox.Drawing;

namespace External.Office.Ppt
{
    [Flags]
    internal enum StyleMask : uint
    {
        None = 0x0,

        IsBold = 0x1,

        IsItalic = 0x2,

        IsUnderlined = 0x4,

        HasShadow = 0x10,

        HasAsianSmartQuotes = 0x20,

        HasHorizonNumRendering = 0x80,

        IsEmbossed = 0x200,

        ExtensionNibble = 0x3C00
    }
}
