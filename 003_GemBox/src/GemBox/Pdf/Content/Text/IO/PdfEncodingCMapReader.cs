/*
 * Parses an encoding CMap stream into a PdfEncodingCMap that maps character codes to CIDs, along
 * with a separate notdef map. The base reader calls BeginCMap, then ReadOperation for each
 * operator, then CreateCMap. Each begin operator reads the entry count from one operand. The
 * matching end operator takes that many pairs or triples of operands and fills the cid or notdef
 * dictionary, then resets the count to -1.
 */
using GemBox.Binary;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace GemBox.Pdf.Content.Text.IO
{
    internal sealed class PdfEncodingCMapReader : PdfCMapReader
    {
        protected override bool IsEncodingCMap { get { return true; } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<PdfString, int> notdef;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<PdfString, int> cid;

        /// <summary>
        /// Each count is -1 outside its begin/end block.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int notdefcharCount = -1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int notdefrangeCount = -1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int cidcharCount = -1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int cidrangeCount = -1;

        internal PdfEncodingCMapReader(Stream stream, PdfEncodingCMap useCMap, PdfFileObjectCollection fileObjects)
            : base(stream, useCMap, fileObjects)
        {
        }

        protected override void BeginCMap()
        {
            base.BeginCMap();

            // Fresh dictionaries are created each time BeginCMap runs, so entries from an earlier
            // CMap do not carry over.
            this.notdef = new Dictionary<PdfString, int>();
            this.cid = new Dictionary<PdfString, int>();
        }

        protected override PdfCMap CreateCMap()
        {
            // The name, CIDSystemInfo and WMode come from the parsed CMap dictionary, and any
            // nonzero WMode means vertical writing. The string keys of both maps are converted to
            // their byte values.
            return new PdfEncodingCMap(
                new PdfEncodingCMapName((PdfName)CMapDictionary[PdfEmbeddedCMap.CMapNameEntryInfo]),
                ((PdfDictionary)CMapDictionary[PdfEmbeddedCMap.CIDSystemInfoEntryInfo]).GetOrCreateAttachedObject<PdfCIDSystemInfo>(),
                ((PdfInteger)CMapDictionary[PdfEmbeddedCMap.WModeEntryInfo]).Value != 0,
                (PdfEncodingCMap)UseCMap,
                GetCodespaceRanges(),
                this.cid.ToDictionary(item => item.Key.Value, item => item.Value),
                this.notdef.ToDictionary(item => item.Key.Value, item => item.Value));
        }

        protected override void ReadOperation(string @operator)
        {
            OperandCollection operands;
            int i, j;

            switch (@operator)
            {
                case "beginnotdefchar":
                    operands = this.GetOperands(1);
                    this.notdefcharCount = operands.Get<PdfInteger>(0).Value;
                    operands.Replace();
                    break;

                case "endnotdefchar":
                    // Operands alternate source code string and CID, so a count of 3 takes 6
                    // operands. A repeated code overwrites its earlier entry.
                    operands = this.GetOperands(this.notdefcharCount * 2);
                    for (i = 0, j = 0; i < this.notdefcharCount; i++, j += 2)
                        this.notdef[operands.Get<PdfString>(j)] = operands.Get<PdfInteger>(j + 1).Value;
                    operands.Replace();
                    this.notdefcharCount = -1;
                    break;

                case "beginnotdefrange":
                    operands = this.GetOperands(1);
                    this.notdefrangeCount = operands.Get<PdfInteger>(0).Value;
                    operands.Replace();
                    break;

                case "endnotdefrange":
                    // Each triple is a low code, a high code and one CID given to every code in
                    // that range.
                    operands = this.GetOperands(this.notdefrangeCount * 3);
                    for (i = 0, j = 0; i < this.notdefrangeCount; i++, j += 3)
                    {
                        int value = operands.Get<PdfInteger>(j + 2).Value;

                        // The range enumerator yields each code string from the low bound to the
                        // high bound.
                        var rangeEnumerator = GetStringRangeEnumerator(operands.Get<PdfString>(j), operands.Get<PdfString>(j + 1));
                        while (rangeEnumerator.MoveNext())
                            this.notdef[rangeEnumerator.Current] = value;
                    }
                    operands.Replace();
                    this.notdefrangeCount = -1;
                    break;

                case "begincidchar":
                    operands = this.GetOperands(1);
                    this.cidcharCount = operands.Get<PdfInteger>(0).Value;
                    operands.Replace();
                    break;

                case "endcidchar":
                    operands = this.GetOperands(this.cidcharCount * 2);
                    for (i = 0, j = 0; i < this.cidcharCount; i++, j += 2)
                        this.cid[operands.Get<PdfString>(j)] = operands.Get<PdfInteger>(j + 1).Value;
                    operands.Replace();
                    this.cidcharCount = -1;
                    break;

                case "begincidrange":
                    operands = this.GetOperands(1);
                    this.cidrangeCount = operands.Get<PdfInteger>(0).Value;
                    operands.Replace();
                    break;

                case "endcidrange":
                    operands = this.GetOperands(this.cidrangeCount * 3);
                    for (i = 0, j = 0; i < this.cidrangeCount; i++, j += 3)
                    {
                        // Unlike notdef ranges, the CID rises by one for each code, so <00> <02>
                        // 10 maps 00, 01 and 02 to 10, 11 and 12.
                        int value = (int)operands.Get<PdfInteger>(j + 2).Value;

                        var rangeEnumerator = GetStringRangeEnumerator(operands.Get<PdfString>(j), operands.Get<PdfString>(j + 1));
                        while (rangeEnumerator.MoveNext())
                            this.cid[rangeEnumerator.Current] = value++;
                    }
                    operands.Replace();
                    this.cidrangeCount = -1;
                    break;
                // Operators not handled here go to the base reader.
                default:
                    base.ReadOperation(@operator);
                    break;
            }
        }

        protected override ByteArraySegmentRange[] GetCodespaceRanges()
        {
            return base.GetCodespaceRanges();
        }
    }
}
