/*
 * Reports style traits for standard font values and loads their metrics on demand. GetFontMetrics
 * caches one result per enum value and fills a slot on first use through LoadMetrics. LoadMetrics
 * parses an embedded text resource line by line as key and value pairs. One key hands the reader
 * to ReadCharMetrics, another makes SkipKernData discard a section, and every other line goes to
 * ApplyMetric.
 */
using System;
using System.Collections.Generic;

internal static partial class StandardFontMetrics
{
    /// <summary>
    /// One slot per enum value, indexed by the value's integer; null means the slot is not loaded
    /// yet.
    /// </summary>
    private static readonly GlyphMapResult[] metricsCache = new GlyphMapResult[EnumHelpers.GetValueCount<StandardFont>()];

    public static bool GetStandardFontStyle(this StandardFont font, out string? weight, out bool italic, out bool underlined)
    {
        // Only values from Courier up to, but not including, RESERVED_14 have styles; others
        // return false with neutral outputs.
        if (font < StandardFont.Courier || font >= StandardFont.RESERVED_14)
        {
            weight = null;
            italic = false;
            underlined = false;

            return false;
        }

        var value = font - StandardFont.Courier;
        // Values come in groups of four: the group picks the weight and the remainder picks the
        // flags. Offset 6 is group 1, remainder 2, which gives the second weight string, italic,
        // not underlined; groups past 2 get a null weight.
        switch (value / 4)
        {
            case 0:
                weight = ResourceStrings.ResolveString(1898151080);
                break;
            case 1:
                weight = ResourceStrings.ResolveString(1898321443);
                break;
            case 2:
                weight = ResourceStrings.ResolveString(1898151126);
                break;
            default:
                weight = null;
                break;
        }

        switch (value % 4)
        {
            case 0:
                italic = false;
                underlined = false;
                break;
            case 1:
                italic = false;
                underlined = true;
                break;
            case 2:
                italic = true;
                underlined = false;
                break;
            case 3:
                italic = true;
                underlined = true;
                break;
            default:
                italic = false;
                underlined = false;
                break;
        }

        return true;
    }

    public static GlyphMapResult? GetFontMetrics(this StandardFont font)
    {
        if (font == default(StandardFont))
            return null;

        var internalFont = metricsCache[(int)font];

        if (internalFont == null)
            System.Threading.Interlocked.Exchange(ref metricsCache[(int)font], internalFont = LoadMetrics(font));

        return internalFont;
    }

    private static GlyphMapResult LoadMetrics(StandardFont font)
    {
        using var stream = EmbeddedResources.ToResourceStream(font);

        SampledCurve3? face = default;
        Dictionary<char, double>? kerning = default;

        var document = FontDescriptor3.Create(null, false);

        document.SetFlags(FontDescriptorFlags.None);

        using var reader = new System.IO.StreamReader(stream, System.Text.Encoding.ASCII);

        string? line = default;
        EncodingMap2? encoding = default;

        while ((line = reader.ReadLine()) != null)
        {
            var arg = SplitKeyValue(line.Trim());

            if (arg.Key == ResourceStrings.ResolveString(1898151104))
                face = ReadCharMetrics(reader, document.GetFontName().ToStandardFont() is StandardFont.ZapfDingbats, out kerning);
            else if (arg.Key == ResourceStrings.ResolveString(1898151151))
                SkipKernData(reader);
            else
                ApplyMetric(document, arg.Key, arg.Value, ref encoding);
        }

        // Without an explicit ascent, the bounding box top and bottom stand in for ascent and
        // descent.
        if (!document.GetAscent().HasValue)
        {
            var bbox = document.FontBoundingBox;

            document.SetAscent(bbox.Top);
            document.SetDescent(bbox.Bottom);
        }

        return new(face, kerning, document, encoding);
    }

    private static SampledCurve3 ReadCharMetrics(System.IO.TextReader reader, bool isZapfDingbats, out Dictionary<char, double> charKerning)
    {
        var minChar = byte.MaxValue;
        var maxChar = byte.MinValue;
        var chars = StringBuilderPool.Acquire(16);
        var temp = new byte[32];
        // 256 slots, one per byte code, start as NaN, so codes with no entry stay marked as
        // missing.
        var charWidths = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat<double>(Double.NaN, 256));
        charKerning = new();
        string? value, line = null;

        while ((line = reader.ReadLine()) != null)
        {
            if (line == ResourceStrings.ResolveString(1898151297))
                break;

            // Parse 'C <number code> ; WX <number> ; N <string> .'
            var code = line.Split(';');
            KeyValuePair<string, string> pair;

            value = (pair = SplitKeyValue(code[0].Trim())).Value;
            // Codes that do not parse as a byte, such as negative ones, skip the width table but
            // still reach the name map.
            var isvalid = Byte.TryParse(value, out byte index);

            // Parse 'WX <number>'
            var width = Double.Parse((pair = SplitKeyValue(code[1].Trim())).Value, System.Globalization.CultureInfo.InvariantCulture);

            // Parse 'N <string>'
            value = (pair = SplitKeyValue(code[2].Trim())).Value;

            if (isvalid)
            {
                if (index < minChar)
                    minChar = index;
                if (index > maxChar)
                    maxChar = index;

                charWidths[index] = width;
            }

            for (int i = 0; i < value.Length; i++)
            {
                temp[i] = ((byte)value[i]);
            }

            // The pooled builder is emptied on each line; AppendName may return a different
            // builder, which is why the result is reassigned and the last one is released.
            chars.Length = 0;
            chars = GlyphNames.AppendName(new ByteSegment(0, value.Length, temp), isZapfDingbats, chars);
            // Keyed by the first character of the resolved glyph name; Dictionary.Add throws if
            // two glyphs share it.
            charKerning.Add(chars[0], width);
        }
        
        StringBuilderPool.Release(chars);

        // Only the used range is kept: codes 32 to 126 give 95 widths starting at 32, with gaps
        // left as NaN.
        var array = new double[maxChar - minChar + 1];
        System.Array.Copy(charWidths, minChar, array, 0, array.Length);

        return new SampledCurve3(minChar, maxChar, array, Double.NaN);
    }
    private static void SkipKernData(System.IO.TextReader reader)
    {
        string? line = null;

        while ((line = reader.ReadLine()) != null)
        {
            if (line == ResourceStrings.ResolveString(1898151342))
                break;
        }
    }
    /// <summary>
    /// Splits at the first space: 'WX 600' gives ('WX', '600'); a line without a space gives the
    /// whole line and a null value.
    /// </summary>
    private static KeyValuePair<string, string?> SplitKeyValue(string line)
    {
        var separatorIndex = line.IndexOf(' ');

        if (separatorIndex < 0)
            return new(line, default);

        return new(line[..separatorIndex].Trim(), line[(separatorIndex + 1)..].Trim());
    }
}
