/*
 * Maps standard font values to PostScript names and style flags, and lazily loads each font's
 * metrics from an embedded AFM resource stream. Loading reads the resource line by line: each line
 * is split into a key and value, one key starts a character-metrics section handled by
 * ParseCharMetrics, another starts a section that SkipBlock discards, and every other line goes to
 * ParseMetricLine. Results are cached per font value in a static array shared by all callers, so
 * later calls for the same font reuse the stored metrics.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

internal static partial class StandardFontLoader
{
    // A static array to store loaded AFM files.
    private static readonly FormulaContext2[] EmbeddedFontsAfm = new FormulaContext2[EnumFormatter.GetCount<StandardFont>()];

    /// <summary>
    /// Returns false with a null name for values outside TimesRoman through HelveticaBoldOblique.
    /// </summary>
    public static bool GetStandardFontInfo(this StandardFont this_, out string? psName,
                                                                    out bool isBold, out bool isItalic)
    {
        if (this_ < StandardFont.TimesRoman || this_ > StandardFont.HelveticaBoldOblique)
        {
            psName = null;
            isBold = default;
            isItalic = default;

            return false;
        }

        // Assumes members follow each other in groups of four per family (regular, bold, italic,
        // bold italic), starting one above TimesRoman's predecessor; e.g. index 6 gives family 1
        // with italic set.
        int standardFontIndex = (int)this_ - 1;

        // Quotients 0, 1 and 2 each select one fixed family name; a larger quotient leaves psName
        // null but still returns true.
        switch (standardFontIndex / 4)
        {
            case 0: psName = StringTable.GetString(-1061103085); break;
            case 1: psName = StringTable.GetString(-1060856200); break;
            case 2: psName = StringTable.GetString(-1061102983); break;
            default: psName = null; break;
        }

        switch (standardFontIndex % 4)
        {
            case 0: isBold = default; isItalic = default; break;
            case 1: isBold = true; isItalic = default; break;
            case 2: isBold = default; isItalic = true; break;
            case 3: isBold = true; isItalic = true; break;
            default: isBold = default; isItalic = default; break;
        }

        return true;
    }

    /// <summary>
    /// Returns null for Unknown; otherwise returns the cached metrics, loading and storing them on
    /// first request.
    /// </summary>
    public static FormulaContext2 GetStandardFont(this StandardFont this_)
    {
        if (this_ == StandardFont.Unknown)
            return null!;

        // Indexed by the enum's integer value, so the array needs a slot for every member value.
        var result = EmbeddedFontsAfm[(int)this_];

        // Check if a specific AFM file is not already loaded.
        if (result == null)
        {
            // Load the AFM files.
            ref var sharedAfm = ref EmbeddedFontsAfm[(int)this_];
            // Stores the freshly loaded instance with an atomic write, and this caller returns the
            // instance it loaded itself.
            Interlocked.Exchange(ref sharedAfm, result = LoadAfm(this_));
        }

        return result;
    }

    private static FormulaContext2 LoadAfm(StandardFont standardFont)
    {
        // The resource stream is chosen by the font value and disposed when loading finishes.
        using var stream = EnumHelper3.GetResourceStream(standardFont);

        CharMap? charMap = null;
        CodeRange? charWidths = null;

        Dictionary<char, double>? charsToWidths = null;

        // Starts with no document and cleared descriptor flags; ParseMetricLine fills it from
        // header lines, with charMap passed by ref so a line can set it.
        var metrics = DocumentContext.Create((PdfDocument)null!, false);
        metrics.SetFlags(FontDescriptorFlags.None);

        using TextReader afmReader = new StreamReader(stream, Encoding.ASCII);

        string? line;
        while ((line = afmReader.ReadLine()) != null)
        {
            // The trimmed line splits at its first space, so "Ascender 718" gives key "Ascender"
            // and value "718".
            KeyValuePair<string, string?> keyValue = GetKeyValue(line.Trim());
            string key = keyValue.Key;

            // The font-type check reads the descriptor as filled so far, so header lines before
            // this section decide whether glyph names are decoded as ZapfDingbats.
            if (key == StringTable.GetString(-1061103029))
                charWidths = ParseCharMetrics(afmReader, metrics.GetDescriptor().GetFontType() == StandardFont.ZapfDingbats, out charsToWidths);
            else if (key == StringTable.GetString(-1061103022))
                SkipBlock(afmReader);
            else
                ParseMetricLine(metrics, keyValue.Key, keyValue.Value, ref charMap);
        }

        // When no ascent line was read, the bounding box top and bottom supply ascent and descent.
        if (!metrics.GetAscent().HasValue)
        {
            BoundingBox3 boundingBox = metrics.BoundingBox;
            metrics.SetAscent(boundingBox.GetTop());
            metrics.SetDescent(boundingBox.GetBottom());
        }

        // charWidths, charsToWidths and charMap stay null if the resource never supplies their
        // lines.
        return new FormulaContext2(charWidths!, charsToWidths!, metrics, charMap!);
    }

    /// <summary>
    /// Each line holds semicolon-separated "key value" fields: the code first, the width second,
    /// the glyph name third. Codes 0-255 fill a byte-indexed width table, and glyph names are
    /// decoded into a char-keyed width map.
    /// </summary>
    private static CodeRange ParseCharMetrics(TextReader afmTextReader, bool isZapfDingbats, out Dictionary<char, double> charsToWidths)
    {
        byte minUnicode = byte.MaxValue;

        StringBuilder nameStringBuilder = StringBuilderPool.Rent(16);
        int i;

        byte maxUnicode = default;

        // 256 slots pre-filled with NaN, so codes never seen stay marked as having no width.
        double[] charsToWidthsStaticArrayLocal = Enumerable.Repeat(double.NaN, byte.MaxValue + 1).ToArray();

        var asciiBytes = new byte[32];

        charsToWidths = new Dictionary<char, double>();

        // Read character metrics until EOF or endMarker.
        string? line;
        while ((line = afmTextReader.ReadLine()) != null)
        {
            if (line == StringTable.GetString(-1061102844))
                break;

            string[] parts = line.Split(';');

            KeyValuePair<string, string?> keyValue = GetKeyValue(parts[0].Trim());
            // Codes that don't parse as a byte, such as -1 for unencoded glyphs, skip the table
            // but still enter the name map.
            bool isUnicodeParsed = byte.TryParse(keyValue.Value, out byte unicode);
            keyValue = GetKeyValue(parts[1].Trim());
            // The invariant culture makes widths parse with '.' as the decimal separator whatever
            // the current culture is.
            double charWidth = double.Parse(keyValue.Value!, CultureInfo.InvariantCulture);
            keyValue = GetKeyValue(parts[2].Trim());
            string name = keyValue.Value!;

            // Set minimum and maximum unicode values.
            if (isUnicodeParsed)
            {
                if (unicode < minUnicode)
                    minUnicode = unicode;

                if (unicode > maxUnicode)
                    maxUnicode = unicode;

                charsToWidthsStaticArrayLocal[unicode] = charWidth;
            }

            // Convert to bytes.
            for (i = 0; i < name.Length; i++)
                asciiBytes[i] = (byte)name[i];

            nameStringBuilder.Length = 0;
            // The name's characters are copied as single bytes into a reused buffer, and the
            // builder is cleared first so each decoding starts empty.
            nameStringBuilder = NameCodec.AppendEncodedName(new ByteSegment(0, name.Length, asciiBytes), isZapfDingbats, nameStringBuilder);

            // Only the first decoded character keys the map, and Dictionary.Add throws if two
            // glyph names decode to the same first character.
            charsToWidths.Add(nameStringBuilder[0], charWidth);
        }

        StringBuilderPool.Return(nameStringBuilder);

        // Store only used part of spans.
        // Copy sub-array from minUnicode to (minUnicode + maxUnicode - minUnicode + 1)
        double[] charsToWidthsSpan = new double[maxUnicode - minUnicode + 1];
        // Codes 32 through 126 give a 95-element array whose index 0 holds code 32's width.
        Array.Copy(charsToWidthsStaticArrayLocal, minUnicode, charsToWidthsSpan, 0, charsToWidthsSpan.Length);

        // NaN is passed as the last argument, matching the fill value used for missing codes.
        return new CodeRange(minUnicode, maxUnicode, charsToWidthsSpan, double.NaN);
    }

    private static void SkipBlock(TextReader afmTextReader)
    {
        // Skip the section until EOF or its end marker.
        string? line = null;
        while ((line = afmTextReader.ReadLine()) != null)
        {
            // Lines are compared exactly, without trimming, against the end marker.
            if (line == StringTable.GetString(-1061102831))
                break;
        }
    }

    /// <summary>
    /// Splits at the first space, trimming both parts, so extra spaces between key and value are
    /// dropped; a line with no space becomes a key with a null value.
    /// </summary>
    private static KeyValuePair<string, string?> GetKeyValue(string line)
    {
        int wordLength = line.IndexOf(' ');

        return wordLength < 0
            ? new KeyValuePair<string, string?>(line, null)
            : new KeyValuePair<string, string?>(
                line.Substring(0, wordLength).Trim(),
                line.Substring(wordLength + 1).Trim()
            );
    }
}
