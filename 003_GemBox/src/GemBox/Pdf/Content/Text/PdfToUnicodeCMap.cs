/*
 * Represents a ToUnicode CMap that maps byte-sequence character codes to UTF-16BE text segments,
 * with an optional base map exposed to PdfCMap through BaseCore. FromCharacterToGlyphMap builds
 * one for a font's glyphs by inverting its character-to-glyph map and keying each glyph index as a
 * two-byte code. The Add overloads write the code and its big-endian UTF-16 units into a shared
 * ByteArrayRefBuilder, ending one segment for the key and one for the value.
 */
namespace GemBox.Pdf.Content.Text
{
    using System.Collections.Generic;
    using GemBox.Binary;
    using GemBox.Collections;
    using GemBox.Drawing.Text.Fonts;
    using Objects;

    internal sealed class PdfToUnicodeCMap : PdfCMap<ByteArraySegment>
    {
        public PdfToUnicodeCMap Base { get; }


        public PdfToUnicodeCMap(PdfToUnicodeCMap @base, ByteArraySegmentRange[] codespaceRanges, IDictionary<ByteArraySegment, ByteArraySegment> map) : base(codespaceRanges, map)
        {
            this.Base = @base;
        }


        /// <summary>
        /// Returns null for an empty map. When several characters share a glyph, the lowest code
        /// point is kept; for example, U+0041 and U+00C0 both on glyph 36 leave 36 mapped to
        /// U+0041.
        /// </summary>
        internal static PdfToUnicodeCMap FromCharacterToGlyphMap(ICharacterToGlyphProvider characterToGlyphMap)
        {
            var count = characterToGlyphMap.Count;
            if (count == 0)
                return null;

            // Glyph to character map.
            var glyphToCharacterMap = new Dictionary<int, int>(count);
            foreach (var keyValue in characterToGlyphMap)
            {
                int unicode = keyValue.Key;
                int glyphIndex = keyValue.Value;
                if (!glyphToCharacterMap.TryGetValue(glyphIndex, out int existingUnicode))
                    glyphToCharacterMap.Add(glyphIndex, unicode);
                else if (unicode < existingUnicode)
                    glyphToCharacterMap[glyphIndex] = unicode;
            }

            // Keys are two bytes, so the map uses the 0000–FFFF codespace.
            var toUnicodeCMap = new PdfToUnicodeCMap(null, PdfToUnicodeCMaps.TwoByteCodespaceRanges, new Dictionary<ByteArraySegment, ByteArraySegment>(count));

            var buffer = new ByteArrayRefBuilder(4 * count);
            var chars = new ArrayList<char>();
            foreach (KeyValuePair<int, int> keyValue in glyphToCharacterMap)
            {
                int glyphIndex = keyValue.Key;
                int unicode = keyValue.Value;

                // The glyph index becomes a big-endian byte pair, keeping only its low 16 bits.
                byte characterCodeHigh = (byte)(glyphIndex >> 8);
                byte characterCode = (byte)(glyphIndex);

                ArrayListSegment<char> charsSegment;
                // Characters outside the BMP become a surrogate pair, so U+1F600 gives D83D DE00
                // and the value bytes D8 3D DE 00.
                if (UnicodeUtility.IsBmp(unicode))
                {
                    chars.Add((char)unicode);
                    charsSegment = new ArrayListSegment<char>(chars, 0, 1);
                }
                else
                {
                    UnicodeUtility.GetSurrogates(unicode, out char high, out char low);
                    chars.Add(high);
                    chars.Add(low);
                    charsSegment = new ArrayListSegment<char>(chars, 0, 2);
                }

                toUnicodeCMap.Add(characterCodeHigh, characterCode, charsSegment, buffer);

                // chars is reused for every glyph, so it is cleared after each entry.
                chars.Clear();
            }

            return toUnicodeCMap;
        }


        protected override PdfCMap<ByteArraySegment> BaseCore => this.Base;


        /// <summary>
        /// One-byte code variant; nothing is added when chars is empty. The key segment is ended
        /// before the UTF-16 bytes are appended, so each segment holds only the bytes added since
        /// the previous EndSegment.
        /// </summary>
        internal void Add(byte characterCode, ArrayListSegment<char> chars, ByteArrayRefBuilder buffer)
        {
            if (chars.Count > 0)
            {
                buffer.Add(characterCode);
                var code = buffer.EndSegment().ToByteArraySegment();

                for (int i = 0, count = chars.Count; i < count; i++)
                {
                    var ch = chars[i];

                    // Each UTF-16 unit is written high byte first.
                    buffer.Add((byte)(ch >> 8));
                    buffer.Add((byte)(ch));
                }

                var utf16 = buffer.EndSegment().ToByteArraySegment();

                this.map.Add(code, utf16);
            }
        }


        /// <summary>
        /// Two-byte code variant used by FromCharacterToGlyphMap. Unlike the one-byte form, it adds
        /// an entry even when chars is empty.
        /// </summary>
        internal void Add(byte characterCodeHigh, byte characterCode, ArrayListSegment<char> chars, ByteArrayRefBuilder buffer)
        {
            buffer.Add(characterCodeHigh);
            buffer.Add(characterCode);
            var code = buffer.EndSegment().ToByteArraySegment();

            for (int i = 0, count = chars.Count; i < count; i++)
            {
                var ch = chars[i];

                buffer.Add((byte)(ch >> 8));
                buffer.Add((byte)(ch));
            }

            var utf16 = buffer.EndSegment().ToByteArraySegment();

            this.map.Add(code, utf16);
        }
    }
}
