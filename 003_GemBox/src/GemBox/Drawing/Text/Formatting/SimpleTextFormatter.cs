/*
 * Picks a text measuring backend and gives derived formatters a helper for grouping runs before
 * shaping. Create tries, in order, a GDI formatter (only on Windows with GDI present, memory fonts
 * not required and GDI use allowed), then a GDI+ formatter (on Windows with GDI+ present), and
 * otherwise falls back to TextFormatter.Create. Each Try method reports failure through its out
 * value and result, so Create moves on to the next candidate.
 */
using System;
using GemBox.Drawing.Text.Formatting.Internal;

namespace GemBox.Drawing.Text.Formatting
{
    internal abstract class SimpleTextFormatter : IDisposable
    {
        private protected const int TypicalCharactersPerLine = 100;

        public abstract Size Measure(TextParagraph paragraph, int firstCharIndex, double paragraphWidth);

        public static SimpleTextFormatter Create(
            IWpfFontPackageProvider? fontPackageProvider = null,
            bool useGDICompatibleFontMetrics = false,
            double pixelsPerDip = double.NaN,
            bool memoryFontsRequired = false,
            bool allowGdiUsage = true)
        {
            // A GDI attempt that fails or is skipped falls through to the GDI+ check and does not
            // end the selection.
            if (WindowsInterop.IsWindows && GdiInterop.HasGdi && !memoryFontsRequired && allowGdiUsage &&
                TryCreateGdiTextFormatter(out SimpleTextFormatter? textFormatter))
            {
                return textFormatter!;
            }
            else if (WindowsInterop.IsWindows && GdiPlusInterop.HasGdiPlus &&
                TryCreateGdiPlusTextFormatter(pixelsPerDip, out textFormatter))
            {
                return textFormatter!;
            }

            return TextFormatter.Create(fontPackageProvider, useGDICompatibleFontMetrics, pixelsPerDip);
        }

        /// <summary>
        /// Exceptions thrown by the GDI formatter's constructor are swallowed, so a failure here
        /// makes Create fall back instead of throwing.
        /// </summary>
        private static bool TryCreateGdiTextFormatter(out SimpleTextFormatter? textFormatter)
        {
            if (GdiSimpleTextFormatter.CanUseGdi)
            {
                try
                {
                    textFormatter = new GdiSimpleTextFormatter();
                    return true;
                }
                catch
                {
                    // Ignore.
                }
            }

            textFormatter = null;
            return false;
        }

        private static bool TryCreateGdiPlusTextFormatter(double pixelsPerDip, out SimpleTextFormatter? textFormatter)
        {
            if (GdiPlusInterop.CanUseGdiPlus)
            {
                textFormatter = new GdiPlusSimpleTextFormatter(pixelsPerDip);
                return true;
            }

            textFormatter = null;
            return false;
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Merges adjacent character runs whose properties compare equal for shaping. A run that is
        /// not a character run is returned as is. Merging stops at the first mismatch or once the
        /// total reaches TypicalCharactersPerLine, so it can overshoot; for example, runs of 60 and
        /// 50 characters give 110, and the loop then ends.
        /// </summary>
        private protected static TextRun GetShapeableTextRun(TextParagraph paragraph, int charIndex, bool excludeTypographyFeatures)
        {
            TextRun result = paragraph.GetTextRun(charIndex);
            if (result.RunType != TextRunType.Characters)
                return result;

            int length = result.Length;
            while (length < TypicalCharactersPerLine)
            {
                TextRun next = paragraph.GetTextRun(charIndex + length);
                if (next.RunType != TextRunType.Characters || !next.Properties.EqualsShapeable(result.Properties, excludeTypographyFeatures))
                    break;

                length += next.Length;
            }

            // When nothing was merged, the original run object is returned; otherwise a new run
            // starts at the same character and spans the merged length.
            return length == result.Length ? result :
                new(result.OffsetToFirstChar, length, TextRunType.Characters, result.Properties, result.Paragraph);
        }
    }
}
