/*
 * Declares PDF output options for color mode, font embedding and font encoding.
 */
using System;

namespace External.Pdf
{
    internal enum PdfColorMode
    {
        Undefined,
        Rgb,
        Cmyk
    }
    internal enum PdfFontEmbedding
    {
        Default,
        None,
        Always,
        Automatic
    }
    internal enum PdfFontEncoding
    {
        WinAnsi,
        /// <summary>
        /// Alias of WinAnsi at 0, so Unicode after it still gets 1.
        /// </summary>
        [Obsolete("Use WinAnsi.")]
        CP1252 = 0,
        Unicode
    }
}
