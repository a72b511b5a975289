/*
 * Abstract line formatter that adds line-by-line formatting to SimpleTextFormatter. One factory
 * builds the implementation for an explicit mode; the other picks WPF when it can be used, then
 * HarfBuzz, then the default formatter. Measure formats lines one after another from the given
 * index to the end of the paragraph text. The LineBuilder and GlyphRunBuffer belong to each
 * instance and are available to derived formatters.
 */
using System;
using GemBox.Drawing.Text.Formatting.Internal;

namespace GemBox.Drawing.Text.Formatting
{
    internal abstract class TextFormatter : SimpleTextFormatter
    {
        public abstract TextFormattingMode Mode { get; }

        public abstract TextLine FormatLine(
            TextParagraph paragraph, int firstCharIndex, double paragraphWidth);

        public static TextFormatter Create(
            TextFormattingMode textFormattingMode,
            IWpfFontPackageProvider? fontPackageProvider = null,
            double pixelsPerDip = double.NaN)
        {
            switch (textFormattingMode)
            {
                case TextFormattingMode.Default:
                    return new DefaultTextFormatter();

                case TextFormattingMode.WPF:
                    WpfInterop.VerifyWpfUsage(false);
                    // pixelsPerDip is scaled by 72/96 (for example, 1.5 becomes 1.125), and a NaN
                    // default stays NaN; WPFDisplay passes true in the same position where this
                    // call passes false.
                    return new WpfTextFormatter(false, fontPackageProvider, pixelsPerDip * 72 / 96);

                case TextFormattingMode.WPFDisplay:
                    WpfInterop.VerifyWpfUsage(false);
                    return new WpfTextFormatter(true, fontPackageProvider, pixelsPerDip * 72 / 96);

                case TextFormattingMode.HarfBuzz:
                    // An explicit HarfBuzz request throws when the package is missing rather than
                    // falling back.
                    if (HarfBuzzInterop.HasHarfBuzz)
                        return new HarfBuzzTextFormatter();
                    else
                        throw new NotSupportedException("HarfBuzzSharp package was not found.") { HelpLink = "https://www.nuget.org/packages/HarfBuzzSharp/" };

                default:
                    throw new NotSupportedException();
            }
        }

        public static TextFormatter Create(
            IWpfFontPackageProvider? fontPackageProvider = null,
            bool useGDICompatibleFontMetrics = false,
            double pixelsPerDip = double.NaN)
        {
            // The boolean passed here is useGDICompatibleFontMetrics, in the same position where
            // the explicit factory passes the WPF/WPFDisplay choice.
            if (WpfInterop.CanUseWpf)
                return new WpfTextFormatter(useGDICompatibleFontMetrics, fontPackageProvider, pixelsPerDip * 72 / 96);
            else if (HarfBuzzInterop.HasHarfBuzz)
                return new HarfBuzzTextFormatter();
            else
                return new DefaultTextFormatter();
        }

        public sealed override Size Measure(TextParagraph paragraph, int firstCharIndex, double paragraphWidth)
        {
            double maxWidth = 0, height = 0;

            for (; firstCharIndex < paragraph.Text.Length;)
            {
                TextLine line = FormatLine(paragraph, firstCharIndex, paragraphWidth);

                double width = line.Width;
                if (width > maxWidth)
                    maxWidth = width;

                height += line.Height;
                firstCharIndex += line.Length;
            }

            return new Size(maxWidth, height);
        }

        protected TextLineBuilder LineBuilder { get; } = new();
        protected GlyphRunBuffer GlyphRunBuffer { get; } = new();
    }
}
