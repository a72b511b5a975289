/*
 * Provides the shared base for text formatters. Create picks a native formatter only when the
 * platform checks pass, and otherwise falls back to BoundsBuilder. ShapeWithFallback groups the
 * characters at a position into one run. It stops where the run's font lacks a glyph, or moves to
 * a fallback font when the very first character is missing.
 */
using System.Linq;

internal abstract class TextFormatterBase : System.IDisposable
{
    public abstract DoubleSize CreateRun(TextSource2 source, int position, double absoluteMagnitude, RunPropertiesProvider provider);

    /// <summary>
    /// Forcing the non-accelerated path skips every platform check. The native formatter is built
    /// only when native interop, GDI and text measuring are all available.
    /// </summary>
    internal static TextFormatterBase Create(FormatContext matrix, bool isTransposed, double maximumAbsoluteMagnitude, bool forceWithoutHardwareAcceleration, bool enableAccurateTolerance)
    {            
        if (forceWithoutHardwareAcceleration)
            return BoundsBuilder.Create(matrix, isTransposed, maximumAbsoluteMagnitude, GemBox.Drawing.Text.Formatting.TextFormattingMode.Default);

        TextFormatterBase result;

        // The && chain stops at the first false check, so TryCreate runs only after interop and
        // GDI are confirmed.
        if (DpiAwareness.SupportsNativeInterop && GraphicsSupport.IsGdiAvailable && TryCreate(maximumAbsoluteMagnitude, out result))
            return result;
        else
            return BoundsBuilder.Create(matrix, isTransposed, maximumAbsoluteMagnitude, GemBox.Drawing.Text.Formatting.TextFormattingMode.Default);
    }

    private static bool TryCreate(double absoluteMagnitude, out TextFormatterBase result)
    {
        if (GraphicsSupport.CanMeasureText)
        {
            result = new NativeTextFormatter(absoluteMagnitude);
            return true;
        }
        else
        {
            result = null;
            return false;
        }
    }

    /// <summary>
    /// Does nothing by default; subclasses that hold resources override it.
    /// </summary>
    public virtual void Dispose() {}

    /// <summary>
    /// Returns non-text segments unchanged. Otherwise it returns a run of the merged and possibly
    /// trimmed length, or a fallback-font run, and marks any new run as Characters.
    /// </summary>
    private protected static TextRun2 ShapeWithFallback(TextSource2 source, int position, bool ignoreCase, RunPropertiesProvider provider)
    {
        var startRun = source.GetSegmentAt(position);

        if (startRun.GetFormat() != FontFace2.Text)
            return startRun;

        int length = startRun.GetLength();

        // Whole segments are added, so the limit can be passed once. For example, 90 + 30 gives
        // 120, and the loop stops only on the next check or at an incompatible segment.
        while (length < 100)
        {
            var nextRun = source.GetSegmentAt(position + length);
            if (nextRun.GetFormat() != FontFace2.Text || !nextRun.GetStyle().IsCompatibleWith(startRun.GetStyle(), ignoreCase))
                break;

            length += nextRun.GetLength();
        }

        if (provider != null)
        {
            var font = TypefaceExtensions.ResolveFont(startRun.GetStyle().GetFontFamily());
            // A placeholder font is swapped for the matching typeface of its family's default
            // family, so glyph coverage is looked up on a real typeface.
            var typeface = (font.IsPlaceholder() ? ((CustomFontFamily)font.GetFamily()).GetDefaultFamily().GetTypefaces().GetTypeface(font.GetTypefaceKey()) : font) as CachedTypeface;
            var characterMap = typeface.GetGlyphBounds();

            var codePoints = new CodePointClassifier.CodePointEnumerator(source.GetText(), position, length);
            while (codePoints.MoveNext())
            {
                int codePoint = codePoints.Current;
                // Only code points for which GetCurrentIsPair is true are checked, and variation
                // selectors are always skipped.
                if (!codePoints.GetCurrentIsPair() || CodePointClassifier.IsVariationSelector(codePoint))
                    continue;

                // First tries the pair lookup with the next code point, then falls back to a
                // single-code-point lookup.
                if (codePoints.HasLookahead() && characterMap.TryGetValue(codePoint, codePoints.GetLookaheadCodePoint(), out _))
                    continue;

                if (characterMap.TryGetValue(codePoint, out _))
                    continue;

                // A gap found after the start cuts the run just before it. For example, with
                // position 10 and the gap at 14, the length becomes 4.
                int missingOffset = codePoints.GetPosition() - position;
                if (missingOffset != 0)
                {
                    length = missingOffset;
                    break;
                }

                string familyName = font.GetFamily().GetFamilyNames().FirstOrDefault().Value;

                // Reached only when the very first code point is missing. The fallback search
                // receives all text from position to the end, plus the original family name and
                // its skew and emboldening needs.
                using (var fallbacks = provider.GetFontFallback().GetFallbackFonts(source.GetText().Substring(position), familyName, font.NeedsSkew(), font.NeedsEmboldening()).GetEnumerator())
                {
                    if (!fallbacks.MoveNext())
                        break;

                    (string text, FontEntry entry) = fallbacks.Current;
                    provider.ResolveFontDescriptor(entry, text[0], out FontDescriptor2 descriptor);

                    var style = startRun.GetStyle();
                    var properties = new TextRunStyle();
                    // Keeps every style property of the original run except the font family, which
                    // comes from the fallback descriptor.
                    properties.Update(descriptor.GetFontFamily(), style.GetFontSize(), style.GetCulture(), style.GetForeground(), style.GetTypography(), style.GetTextDecorations(), style.GetTextEffects());

                    return new TextRun2(startRun.GetStartIndex(), text.Length, FontFace2.Characters, properties, startRun.GetSource());
                }
            }
        }

        // Merging or trimming changed the length, so a new run with the original style replaces
        // the source segment.
        if (length != startRun.GetLength())
            return new TextRun2(startRun.GetStartIndex(), length, FontFace2.Characters, startRun.GetStyle(), startRun.GetSource());

        return startRun;
    }
}
