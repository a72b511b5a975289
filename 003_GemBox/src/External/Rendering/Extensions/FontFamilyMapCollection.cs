/*
 * Builds, once per process, a table mapping Unicode code ranges to fallback font names, read from
 * an embedded XML string, and reports which names cover a given character. Each Map element
 * becomes a FontFamilyMap holding parsed hexadecimal ranges and a trimmed list of names.
 * FindFallbackFontNames walks the table in order and yields the names of every map whose ranges
 * contain the character. FontFallbackResolver uses these names after its caller-supplied
 * alternatives.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace External.Rendering.Extensions
{
    internal static class FontFamilyMapCollection
    {
        /// <summary>
        /// Filled by a static initializer, so a parse error or a missing FontName attribute throws
        /// during type initialization and surfaces as TypeInitializationException.
        /// </summary>
        private static readonly FontFamilyMap[] fontFamilyMaps = InitializeFontFamilyMaps();


        private static FontFamilyMap[] InitializeFontFamilyMaps()
        {
            using (var stringReader = new StringReader(Resources.FontFamilyMapCollection))
            using (var xmlReader = XmlReader.Create(stringReader,
                       new XmlReaderSettings { IgnoreComments = true, IgnoreProcessingInstructions = true, IgnoreWhitespace = true }))
            {
                // Maps without a CodeRange attribute get the whole range 0000-FFFF and are placed
                // ahead of ranged maps, so their fonts are offered first for every character;
                // document order holds within each group.
                var mapsWithoutCodeRanges = new List<FontFamilyMap>();
                var mapsWithCodeRanges = new List<FontFamilyMap>();

                while (xmlReader.Read())
                    if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Map")
                        (string.IsNullOrEmpty(xmlReader["CodeRange"])
                            ? mapsWithoutCodeRanges
                            : mapsWithCodeRanges).Add(new FontFamilyMap(
                                string.IsNullOrEmpty(xmlReader["CodeRange"]) ? "0000-FFFF" : xmlReader["CodeRange"],
                                xmlReader["FontName"]));

                mapsWithoutCodeRanges.AddRange(mapsWithCodeRanges);
                return mapsWithoutCodeRanges.ToArray();
            }
        }

        public static IEnumerable<string> FindFallbackFontNames(char glyph)
        {
            // A character can match several maps, and all their names are yielded in table order.
            foreach (var fontFamilyMap in fontFamilyMaps)
                if (fontFamilyMap.ContainsCharacter(glyph))
                    foreach (var fontName in fontFamilyMap.GetFontNames())
                        yield return fontName;
        }


        /// <summary>
        /// Immutable pairing of inclusive code ranges with the font names offered for them.
        /// </summary>
        private struct FontFamilyMap
        {
            private readonly CodeRange[] codeRanges;
            private readonly string[] fontNames;

            public FontFamilyMap(string codeRanges, string fontNames)
            {
                if (codeRanges == null)
                    throw new ArgumentNullException(nameof(codeRanges));
                if (fontNames == null)
                    throw new ArgumentNullException(nameof(fontNames));

                this.codeRanges = ParseCodeRanges(codeRanges);
                this.fontNames = ParseFontNames(fontNames);
            }

            /// <summary>
            /// Parses a comma-separated list in which each item is a hex code or two hex codes
            /// joined by '-'. For example, "0041-005A, 00C0" gives 0x41..0x5A and 0xC0..0xC0. A
            /// single code becomes a range of one, and text after a second '-' is ignored.
            /// </summary>
            private static CodeRange[] ParseCodeRanges(string value)
            {
                var valueCodeRanges = value.Split(',');
                var codeRanges = new CodeRange[valueCodeRanges.Length];
                for (var i = 0; i < valueCodeRanges.Length; i++)
                {
                    var valueCodeRange = valueCodeRanges[i].Trim().Split('-');
                    // HexNumber allows surrounding whitespace, so spaces around '-' still parse;
                    // an empty part throws FormatException.
                    var codeFrom = int.Parse(valueCodeRange[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    var codeTo = valueCodeRange.Length > 1
                        ? int.Parse(valueCodeRange[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                        : codeFrom;

                    codeRanges[i] = new CodeRange(codeFrom, codeTo);
                }

                return codeRanges;
            }

            /// <summary>
            /// Split always yields at least one element, so every map has at least one name,
            /// possibly empty.
            /// </summary>
            private static string[] ParseFontNames(string value)
            {
                var valueFontNames = value.Split(',');
                for (var i = 0; i < valueFontNames.Length; i++)
                    valueFontNames[i] = valueFontNames[i].Trim();

                return valueFontNames;
            }

            public IEnumerable<string> GetFontNames()
            {
                return this.fontNames;
            }

            public bool ContainsCharacter(char character)
            {
                foreach (var codeRange in this.codeRanges)
                    if (codeRange.Contains(character))
                        return true;

                return false;
            }

            /// <summary>
            /// Debug text; for example, ranges 0041-005A and 00C0 with font Arial give "CodeRange:
            /// 0041-005A 00C0 , FontName: Arial".
            /// </summary>
            public override string ToString()
            {
                var stringBuilder = new StringBuilder("CodeRange: ");

                foreach (var codeRange in this.codeRanges)
                {
                    stringBuilder.Append(codeRange);
                    stringBuilder.Append(' ');
                }

                stringBuilder.Append(", FontName: ");

                foreach (var fontName in this.GetFontNames())
                {
                    stringBuilder.Append(fontName);
                    stringBuilder.Append(", ");
                }

                // Drops the ", " after the last name; there is always at least one name, so there
                // is always a separator to remove.
                stringBuilder.Length -= 2;
                return stringBuilder.ToString();
            }


            /// <summary>
            /// Inclusive range of UTF-16 code units; a range whose codeFrom exceeds codeTo matches
            /// nothing.
            /// </summary>
            private struct CodeRange
            {
                private readonly int codeFrom;
                private readonly int codeTo;

                public CodeRange(int codeFrom, int codeTo)
                {
                    this.codeFrom = codeFrom;
                    this.codeTo = codeTo;
                }

                public int GetCodeFrom()
                {
                    return this.codeFrom;
                }

                public int GetCodeTo()
                {
                    return this.codeTo;
                }

                /// <summary>
                /// Compares 16-bit code units, so characters beyond U+FFFF are matched by their
                /// surrogate halves, not by their code point.
                /// </summary>
                public bool Contains(char character)
                {
                    return character >= this.codeFrom && character <= this.codeTo;
                }

                public override string ToString()
                {
                    // Formats as at least four uppercase hex digits, with a single value when both
                    // ends are equal.
                    if (this.codeFrom != this.codeTo)
                        return string.Format("{0:X4}-{1:X4}", this.codeFrom, this.codeTo);
                    return this.codeFrom.ToString("X4");
                }
            }
        }
    }
}
