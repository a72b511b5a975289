/*
 * Writes a PdfEncodingCMap as CMap stream text: header comments, then begin, then an optional
 * usecmap reference to its base. After that come CIDSystemInfo, name, CMap type 1 and writing
 * mode, then the codespace ranges. Last come the notdef and CID maps, written as single-code
 * entries.
 */
using GemBox.Binary;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Pdf.Content.Text.IO
{
    internal sealed class PdfEncodingCMapWriter : PdfCMapWriter
    {
        internal PdfEncodingCMapWriter(Stream stream)
            : base(stream)
        {
        }

        public void Write(PdfEncodingCMap cmap)
        {
            this.WriteCMapComments(cmap.Name.Value.ToString(), cmap.CharacterCollection);

            this.WriteCMapBegin();

            // The base CMap is referenced by name with usecmap rather than written inline.
            if (cmap.Base != null)
            {
                this.WriteName(cmap.Base.Name.Value);
                this.WriteKeyword("usecmap");
                this.WriteEndOfLine();

                this.WriteEndOfLine();
            }

            this.WriteCIDSystemInfo(cmap.CharacterCollection);

            this.WritePostScriptDictionaryEntry(PdfName.Create("CMapName"), cmap.Name.Value);
            this.WritePostScriptDictionaryEntry(PdfName.Create("CMapType"), PdfInteger.One);
            this.WritePostScriptDictionaryEntry(PdfName.Create("WMode"), cmap.IsVerticalWritingMode ? PdfInteger.One : PdfInteger.Zero);
            this.WriteEndOfLine();

            if (cmap.codespaceRanges != null && cmap.codespaceRanges.Length != 0)
                this.WriteCodespaceRanges(cmap.codespaceRanges);

            // Empty maps are skipped, so no block with a zero count is ever written.
            if (cmap.notdefMap != null && cmap.notdefMap.Count > 0)
                this.WriteCharacters(cmap.notdefMap, "beginnotdefchar", "endnotdefchar");

            if (cmap.map != null && cmap.map.Count > 0)
                this.WriteCharacters(cmap.map, "begincidchar", "endcidchar");

            this.WriteCMapEnd();
        }

        /// <summary>
        /// Splits entries into blocks of at most 100. Each block opens with its count and the begin
        /// keyword and closes with the end keyword. For example, 250 entries give blocks of 100,
        /// 100 and 50.
        /// </summary>
        private void WriteCharacters(IDictionary<ByteArraySegment, int> dictionary, string beginKeyword, string endKeyword)
        {
            int numberOfCharactersAvailable = dictionary.Count;
            int numberOfCharactersLeft = Math.Min(numberOfCharactersAvailable, 100);
            numberOfCharactersAvailable -= numberOfCharactersLeft;

            this.WriteInt32(numberOfCharactersLeft);
            this.WriteKeyword(beginKeyword);
            this.WriteEndOfLine();

            foreach (var item in dictionary)
            {
                this.WriteHexadecimalString(item.Key, false, false);
                this.WriteInt32(item.Value);
                this.WriteEndOfLine();

                // When a block fills and entries remain, the block is closed and the next one is
                // opened with the smaller of 100 and what remains. The last block is left open for
                // the end keyword written after the loop.
                if (--numberOfCharactersLeft == 0 && numberOfCharactersAvailable > 0)
                {
                    numberOfCharactersLeft = Math.Min(numberOfCharactersAvailable, 100);
                    numberOfCharactersAvailable -= numberOfCharactersLeft;

                    this.WriteKeyword(endKeyword);
                    this.WriteEndOfLine();
                    this.WriteEndOfLine();

                    this.WriteInt32(numberOfCharactersLeft);
                    this.WriteKeyword(beginKeyword);
                    this.WriteEndOfLine();
                }
            }

            this.WriteKeyword(endKeyword);
            this.WriteEndOfLine();
            this.WriteEndOfLine();
        }
    }
}
