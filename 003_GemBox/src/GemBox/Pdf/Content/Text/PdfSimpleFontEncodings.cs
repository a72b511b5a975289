/*
 * Lazily builds and caches the predefined simple-font encodings from text tables in an embedded
 * zip resource. Each table row holds a glyph name followed by one octal code column per encoding.
 * LoadFontEncodings turns the rows into 256-slot arrays of glyph-name segments, and the properties
 * and Get wrap those arrays in PdfPredefinedSimpleFontEncoding objects. One Latin table feeds
 * Standard, MacRoman, WinAnsi and PDFDoc in a single pass, and Mac OS Roman and StandardFormatting
 * are derived from that load. So each of those properties triggers LoadLatinCharacterEncodings
 * when its field is still empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using GemBox.Binary;
using GemBox.Collections;
using GemBox.Compression;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using static GemBox.Binary.ByteArrayRefBuilder;

namespace GemBox.Pdf.Content.Text
{
    internal static class PdfSimpleFontEncodings
    {
        #region Fields and constants

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfName NotDefGlyphName = PdfName.Intern(".notdef");

        /// <summary>
        /// Slots for the encodings reachable through Get, indexed by enum value minus one: slot 0
        /// is MacRoman, slot 1 is MacExpert and slot 2 is WinAnsi.
        /// </summary>
        private static readonly PdfPredefinedSimpleFontEncoding[] predefinedEncodings = new PdfPredefinedSimpleFontEncoding[(int)PdfSimpleFontEncodingName.WinAnsiEncoding];

        private static PdfPredefinedSimpleFontEncoding standard;

        private static PdfPredefinedSimpleFontEncoding pdfDoc;

        private static PdfPredefinedSimpleFontEncoding symbol;

        private static PdfPredefinedSimpleFontEncoding zapfDingbats;

        private static PdfPredefinedSimpleFontEncoding macOSRoman;

        private static PdfPredefinedSimpleFontEncoding standardFormatting;

        #endregion


        #region (Static) Properties

        public static PdfSimpleFontEncoding Standard
        {
            get
            {
                if (standard == null)
                    LoadLatinCharacterEncodings();

                return standard;
            }
        }


        public static PdfSimpleFontEncoding PDFDoc
        {
            get
            {
                if (pdfDoc == null)
                    LoadLatinCharacterEncodings();

                return pdfDoc;
            }
        }


        public static PdfSimpleFontEncoding Symbol
        {
            get
            {
                // Symbol and ZapfDingbats each come from their own single-column table; of the
                // two, only ZapfDingbats is marked symbolic here.
                if (symbol == null)
                    symbol = new PdfPredefinedSimpleFontEncoding(PdfSimpleFontEncodingName.Unknown, "Symbol encoding", LoadFontEncodings("symbol_set_and_encoding.txt", 1449)[0]);

                return symbol;
            }
        }


        public static PdfSimpleFontEncoding ZapfDingbats
        {
            get
            {
                if (zapfDingbats == null)
                    zapfDingbats = new PdfPredefinedSimpleFontEncoding(PdfSimpleFontEncodingName.Unknown, "ZapfDingbats encoding", LoadFontEncodings("zapf_dingbats_set_and_encoding.txt", 658)[0], isSymbolic: true);

                return zapfDingbats;
            }
        }


        public static PdfSimpleFontEncoding MacOSRoman
        {
            get
            {
                if (macOSRoman == null)
                    LoadLatinCharacterEncodings();

                return macOSRoman;
            }
        }


        public static PdfSimpleFontEncoding StandardFormatting
        {
            get
            {
                if (standardFormatting == null)
                {
                    if (standard == null)
                        LoadLatinCharacterEncodings();

                    // Built on first use by passing these six codes to Standard's Remove. Standard
                    // is loaded first if needed because it is the source.
                    standardFormatting = standard.Remove(234, 250, 202, 173, 174, 175);
                }

                return standardFormatting;
            }
        }


        #endregion


        #region (Static) Methods

        public static PdfSimpleFontEncoding Get(PdfSimpleFontEncodingName name)
        {
            // The slot is the enum value minus one. MacExpert (slot 1) has its own table; any
            // other empty slot is filled by the Latin load, which sets slots 0 and 2.
            var index = (int)name - 1;
            if (predefinedEncodings[index] == null)
            {
                if (index == 1)
                {
                    predefinedEncodings[1] = new PdfPredefinedSimpleFontEncoding(PdfSimpleFontEncodingName.MacExpertEncoding, "MacExpert encoding", LoadFontEncodings("expert_set_and_encoding.txt", 1725)[0]);
                }
                else
                {
                    LoadLatinCharacterEncodings();
                }
            }

            return predefinedEncodings[index];
        }


        private static void LoadLatinCharacterEncodings()
        {
            // Shared builder: the Latin table and the Mac OS Roman differences table both append
            // their glyph-name bytes to this one buffer.
            var latinCharacterGlyphNamesBytesBuilder = new ByteArrayRefBuilder(1483);
            // Four code columns are read, in the order Standard, MacRoman, WinAnsi and PDFDoc,
            // which matches allEncodings[0] to [3] below.
            var allEncodings = LoadFontEncodings("latin_character_set_and_encodings.txt", latinCharacterGlyphNamesBytesBuilder, 4);

            standard = new PdfPredefinedSimpleFontEncoding(PdfSimpleFontEncodingName.Unknown, "Standard encoding", allEncodings[0]);

            // MacRoman additionally maps code 202 to U+00A0, with OriginalIndex 32.
            predefinedEncodings[0] = new PdfPredefinedSimpleFontEncoding(PdfSimpleFontEncodingName.MacRomanEncoding, "MacRoman encoding", allEncodings[1], additionalEntries: new[] { new PdfSimpleFontEncodingAdditionalEntry(202, '\u00A0', 32) });
            // WinAnsi gets a delegate that yields '•' for codes above 32 and null for 32 and
            // below, plus extra entries for codes 173 and 160.
            predefinedEncodings[2] = new PdfPredefinedSimpleFontEncoding(PdfSimpleFontEncodingName.WinAnsiEncoding, "WinAnsi encoding", allEncodings[2], getDefaultGlyphName: by => by > 32 ? '•' : (char?)null, additionalEntries: new[] { new PdfSimpleFontEncodingAdditionalEntry(173, '\u00AD', 45), new PdfSimpleFontEncodingAdditionalEntry(160, '\u00A0', 32) });

            // PDFDoc adds tab, line feed and carriage return at their own codes 9, 10 and 13.
            pdfDoc = new PdfPredefinedSimpleFontEncoding(PdfSimpleFontEncodingName.Unknown, "PDFDoc encoding", allEncodings[3], additionalEntries: new[] { new PdfSimpleFontEncodingAdditionalEntry(9, '\t', 9), new PdfSimpleFontEncodingAdditionalEntry(10, '\n', 10), new PdfSimpleFontEncodingAdditionalEntry(13, '\r', 13) });

            // Read into the same builder as the Latin table, with a single code column.
            var macOSRomanEncodingDifferences = LoadFontEncodings("mac_OS_roman_encoding_differences.txt", latinCharacterGlyphNamesBytesBuilder)[0];
            var macRomanEncoding = allEncodings[1];

            // Overlays MacRoman on the differences table: every code MacRoman names replaces the
            // differences entry, except 202 and 219, which keep whatever the differences table
            // holds there.
            for (int i = 0; i < macRomanEncoding.Length; i++)
            {
                var glyphName = macRomanEncoding[i];
                if (glyphName.Array != null && i != 202 && i != 219)
                    macOSRomanEncodingDifferences[i] = glyphName;
            }

            macOSRoman = new PdfPredefinedSimpleFontEncoding(PdfSimpleFontEncodingName.Unknown, "Mac OS Roman encoding", macOSRomanEncodingDifferences);
        }


        private static ByteArraySegment[][] LoadFontEncodings(string entryName, int glyphNamesLength, int encodingCount = 1)
        {
            return LoadFontEncodings(entryName, new ByteArrayRefBuilder(glyphNamesLength), encodingCount);
        }


        /// <summary>
        /// Glyph names are ASCII-encoded into bytesBuilder and kept as segments of it. Each row
        /// needs at least encodingCount + 1 columns. An empty column leaves that encoding's slot as
        /// the default segment, and a later row naming the same code overwrites an earlier one.
        /// Codes are parsed as octal, so a column "101" stores the glyph name at code 65.
        /// </summary>
        private static ByteArraySegment[][] LoadFontEncodings(string entryName, ByteArrayRefBuilder bytesBuilder, int encodingCount = 1)
        {
            var encodings = new ByteArraySegment[encodingCount][];
            for (int i = 0; i < encodings.Length; i++)
                encodings[i] = new ByteArraySegment[256];

            foreach (var row in LoadRowsFromResourceStream(entryName))
            {
                var glyphName = ((IPdfTrustedEncoding)PdfEncoding.ASCII).GetBytes(bytesBuilder, row[0]).ToByteArraySegment();
                string character;
                // j walks the encodings while k = j + 1 walks the row's columns, because column 0
                // holds the glyph name.
                for (int j = 0, k = j + 1; j < encodings.Length; j++, k++)
                    if (!string.IsNullOrEmpty(character = row[k]))
                        encodings[j][Convert.ToByte(character, 8)] = glyphName;
            }

            return encodings;
        }


        /// <summary>
        /// Lazily yields each line of the named zip entry, split on ';'. The reader is disposed
        /// when enumeration finishes or the enumerator is disposed.
        /// </summary>
        private static IEnumerable<string[]> LoadRowsFromResourceStream(string entryName)
        {
            var resourceStream = AssemblyExtensions.GetManifestResourceStream(typeof(AdobeGlyphList).Assembly, "GemBox.Pdf.Resources.simple_font_encodings.zip", entryName);

            using (TextReader reader = new StreamReader(resourceStream, System.Text.Encoding.ASCII))
            {
                string line = null;
                while ((line = reader.ReadLine()) != null)
                    yield return line.Split(';');
            }
        }


        #endregion
    }
}
