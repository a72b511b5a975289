/*
 * Parses a compact binary font description into a FontDocument with one family name, two document
 * metrics, one child entry and a list of faces. The stream is read strictly in sequence: the name,
 * two metrics and the child's source string come first. Then a face count follows, and each face
 * supplies its style, weight, six metrics, name, glyph table and kerning table. Every 16-bit value
 * is little-endian and most are fixed-point thousandths; strings carry a one-byte length followed
 * by one byte per character.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class GlyphDataReader : FontTableReaderBase
{
    public GlyphDataReader()
    {
    }

    #region Constants

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly string[] names = new string[] { ResourceStrings.ResolveString(1898189114) };

    public override IEnumerable<string> GetNames()
    {
        return names;
    }

    #endregion

    /// <summary>
    /// The stream is disposed when parsing ends, and the source is passed on to the resulting
    /// document.
    /// </summary>
    public override FontResource Load(StreamSource source)
    {
        using Stream stream = source.OpenStream();
        return Load(stream, source);
    }

    private static FontDocument Load(System.IO.Stream stream, StreamSource source)
    {
        Dictionary<LanguageTag, string> familyNames = new Dictionary<LanguageTag, string>
        {
            { LanguageTag.GetFallback(), ReadString(stream) }
        };
        // Values are signed thousandths: bytes E8 03 read as 1000 and give 1.0, while bytes 18 FC
        // read as -1000 and give -1.0.
        double firstMetric = (double)(int)ReadInt16(stream) / 1000.0;
        double secondMetric = (double)(int)ReadInt16(stream) / 1000.0;
        ChildObject child = new ChildObject();
        child.SetUnicodeRange(ResourceStrings.ResolveString(1898189090));
        child.SetSizeAdjust(1.0);
        child.SetSource(ReadString(stream));
        ChildObject[] children = new ChildObject[1]
        {
            child
        };

        FaceSource[] faces = new FaceSource[ReadInt16(stream)];
        for (int i = 0; i < faces.Length; i++)
        {
            GemBox.Drawing.FontStyles fontStyle = GemBox.Drawing.FontStyles.Normal;
            short styleCode = ReadInt16(stream);
            // Style code 1 gives Oblique and 2 gives Italic, and every other code leaves Normal.
            switch (styleCode)
            {
                case 1:
                    fontStyle = GemBox.Drawing.FontStyles.Oblique;
                    break;
                case 2:
                    fontStyle = GemBox.Drawing.FontStyles.Italic;
                    break;
            }

            FontWeightValue weight = new FontWeightValue(ReadInt16(stream));
            double metric1 = (double)(int)ReadInt16(stream) / 1000.0;
            double metric2 = (double)(int)ReadInt16(stream) / 1000.0;
            double metric3 = (double)(int)ReadInt16(stream) / 1000.0;
            double metric4 = (double)(int)ReadInt16(stream) / 1000.0;
            double metric5 = (double)(int)ReadInt16(stream) / 1000.0;
            double metric6 = (double)(int)ReadInt16(stream) / 1000.0;
            string faceName = ReadString(stream);
            DefaultValues glyphs = new DefaultValues();
            int count = ReadInt16(stream);
            for (int j = 0; j < count; j++)
            {
                // Arguments evaluate left to right, so the character is read first and then five
                // thousandths in order. The last two glyph values are always zero.
                glyphs.Add((int)ReadChar(stream), new GlyphInfo3((double)(int)ReadInt16(stream) / 1000.0, (double)(int)ReadInt16(stream) / 1000.0, (double)(int)ReadInt16(stream) / 1000.0, (double)(int)ReadInt16(stream) / 1000.0, (double)(int)ReadInt16(stream) / 1000.0, 0.0, 0.0));
            }

            // Stays null when the face has no kerning pairs, and the face is then built with that
            // null.
            Dictionary<int, double> kerning = null;
            count = ReadInt16(stream);
            if (count > 0)
            {
                kerning = new Dictionary<int, double>(count);
                for (int k = 0; k < count; k++)
                {
                    // Packs the pair into one key with the first character in the high 16 bits,
                    // which relies on left-to-right evaluation. For example, the pair A, V becomes
                    // 0x00410056.
                    kerning.Add(((int)ReadChar(stream) << 16) | ReadChar(stream), (double)(int)ReadInt16(stream) / 1000.0);
                }
            }

            faces[i] = new CidFont(new FontKey2(fontStyle, weight, GemBox.Drawing.FontStretches.Normal), metric1, metric2, metric3, metric4, metric5, metric6, faceName, glyphs, kerning);
        }

        return new FontDocument(firstMetric, secondMetric, new ReadOnlyDictionaryWrapper(familyNames, true), faces, children, source);
    }

    private static string ReadString(System.IO.Stream stream)
    {
        // Each byte becomes one char of the same value, from 0 to 255, so the length byte limits a
        // string to 255 characters.
        char[] array = new char[stream.ReadByte()];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = (char)stream.ReadByte();
        }

        return new string(array);
    }

    private static char ReadChar(System.IO.Stream stream)
    {
        int low = stream.ReadByte();
        return (char)(stream.ReadByte() << 8 | low);
    }

    private static short ReadInt16(System.IO.Stream stream)
    {
        int low = stream.ReadByte();
        return (short)(stream.ReadByte() << 8 | low);
    }
}
