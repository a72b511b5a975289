/*
 * Turns an XFontStyle flag value into WPF text settings. The italic part of the flags picks the
 * FontStyle and the bold part picks the FontWeight, each through its own lookup. CreateTypeface
 * joins both with a font family. CreateFormattedText lays text out with that typeface, a size and
 * a brush.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using GemBox.Spreadsheet;

namespace External.Drawing
{
    internal static class FontHelper
    {
        public static Typeface CreateTypeface(FontFamily fontFamily, XFontStyle style)
        {
            // Style and weight are read from the same flags independently, and stretch is fixed at
            // Normal. For example, BoldItalic gives Italic style with Bold weight.
            var fontStyle = FontStyleFromStyle(style);
            var fontWeight = FontWeightFromStyle(style);

            return new Typeface(fontFamily, fontStyle, fontWeight, FontStretches.Normal);
        }

        public static FormattedText CreateFormattedText(string text, Typeface typeface, double size, Brush fontBrush)
        {
            // Invariant culture keeps the text layout independent of the current thread culture,
            // and the flow direction is fixed left to right.
            var formattedText = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, size, fontBrush);
            return formattedText;
        }

        public static FontStyle FontStyleFromStyle(XFontStyle style)
        {
            // Masking with BoldItalic drops any other bits, so a value carrying extra flags still
            // matches one of the four cases below.
            switch (style & XFontStyle.BoldItalic)
            {
                case XFontStyle.Regular:
                    return FontStyles.Normal;

                case XFontStyle.Bold:
                    // Bold only changes the weight, so the style stays Normal.
                    return FontStyles.Normal;

                case XFontStyle.Italic:
                    return FontStyles.Italic;

                case XFontStyle.BoldItalic:
                    return FontStyles.Italic;

                default:
                    return FontStyles.Normal;
            }
        }

        public static FontWeight FontWeightFromStyle(XFontStyle style)
        {
            // This mirrors FontStyleFromStyle, except that only the bold part decides the result.
            switch (style & XFontStyle.BoldItalic)
            {
                case XFontStyle.Regular:
                    return FontWeights.Normal;

                case XFontStyle.Bold:
                    return FontWeights.Bold;

                case XFontStyle.Italic:
                    return FontWeights.Normal;

                case XFontStyle.BoldItalic:
                    return FontWeights.Bold;

                default:
                    return FontWeights.Normal;
            }
        }
    }
}
