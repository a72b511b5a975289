/*
 * Declares a font file contract that exposes WPF Typeface and GlyphTypeface objects, plus four
 * regular, bold and italic style combinations.
 */
using System.Windows.Media;
using System.Windows;

namespace External.Rendering.Extensions
{
    internal interface IFontFile
    {
        Typeface Typeface { get; }
        GlyphTypeface GlyphTypeface { get; }
    }
    internal enum TypefaceStyle
    {
        Regular,
        Bold,
        Italic,
        BoldItalic
    }
}
