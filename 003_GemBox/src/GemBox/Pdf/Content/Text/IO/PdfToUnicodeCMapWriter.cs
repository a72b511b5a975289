/*
 * Writes a PdfToUnicodeCMap as CMap stream text: a fixed header comment block, then CMap type 2
 * and the codespace ranges. Every mapping is written as a bfchar entry.
 */
using GemBox.Binary;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Pdf.Content.Text.IO
{
    internal sealed class PdfToUnicodeCMapWriter : PdfCMapWriter
    {
        internal PdfToUnicodeCMapWriter(Stream stream)
            : base(stream)
        {
        }

        public void Write(PdfToUnicodeCMap cmap)
        {
            this.WriteComment("!PS-Adobe-3.0 Resource-CMap");
            this.WriteComment("%DocumentNeededResources: ProcSet (CIDInit)");
            this.WriteComment("%IncludeResource: ProcSet (CIDInit)");
            this.WriteComment("%Version: 10.005");
            this.WriteComment("%EndComments");
            this.WriteEndOfLine();
            this.WriteCMapBegin();

            // ToUnicode CMaps are written with type 2, while the encoding writer uses type 1.
            this.WritePostScriptDictionaryEntry(PdfName.Create("CMapType"), PdfInteger.Create(2));
            this.WriteEndOfLine();

            if (cmap.codespaceRanges != null && cmap.codespaceRanges.Length != 0)
                this.WriteCodespaceRanges(cmap.codespaceRanges);

            // Mappings are always written one code per line and never as ranges; an empty map
            // writes no block.
            if (cmap.map != null && cmap.map.Count > 0)
                this.WriteCharacters(cmap.map, "beginbfchar", "endbfchar");

            this.WriteCMapEnd();
        }

        /// <summary>
        /// Uses blocks of at most 100 entries, so 101 entries give blocks of 100 and 1. Each line
        /// holds the source code and its target, both as hexadecimal strings.
        /// </summary>
        private void WriteCharacters(IDictionary<ByteArraySegment, ByteArraySegment> dictionary, string beginKeyword, string endKeyword)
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
                this.WriteHexadecimalString(item.Value, false, false);
                this.WriteEndOfLine();

                // A new block is opened only while entries remain, so the end keyword after the
                // loop always closes the last block.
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
