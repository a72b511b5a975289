/*
 * Parses a ToUnicode CMap stream into a PdfToUnicodeCMap that maps source code strings to Unicode
 * strings. ReadOperation handles bfchar, bfrange and cidrange blocks, and all of them fill one
 * shared dictionary, with later entries replacing earlier ones. Each begin operator stores the
 * entry count, and each end operator takes the matching operands. CreateCMap converts keys and
 * values to byte values, and GetCodespaceRanges supplies default ranges when the stream declares
 * none.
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
    internal sealed class PdfToUnicodeCMapReader : PdfCMapReader
    {
        protected override bool IsEncodingCMap { get { return false; } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<PdfString, PdfString> bf;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int bfcharCount = -1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int bfrangeCount = -1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int cidRangeCount = -1;

        internal PdfToUnicodeCMapReader(Stream stream, PdfToUnicodeCMap useCMap, PdfFileObjectCollection fileObjects)
            : base(stream, useCMap, fileObjects)
        {
        }

        protected override void BeginCMap()
        {
            base.BeginCMap();

            this.bf = new Dictionary<PdfString, PdfString>();
        }

        protected override PdfCMap CreateCMap()
        {
            return new PdfToUnicodeCMap(
                (PdfToUnicodeCMap)UseCMap,
                GetCodespaceRanges(),
                this.bf.ToDictionary(item => item.Key.Value, item => item.Value.Value));
        }

        protected override void ReadOperation(string @operator)
        {
            OperandCollection operands;
            int i, j;

            switch (@operator)
            {
                case "beginbfchar":
                    operands = this.GetOperands(1);
                    this.bfcharCount = operands.Get<PdfInteger>(0).Value;
                    operands.Replace();
                    break;

                case "endbfchar":
                    // Operands alternate source code and target string, so a count of n takes 2n
                    // operands.
                    operands = this.GetOperands(this.bfcharCount * 2);
                    for (i = 0, j = 0; i < this.bfcharCount; i++, j += 2)
                        this.bf[operands.Get<PdfString>(j)] = operands.Get<PdfString>(j + 1);
                    operands.Replace();
                    this.bfcharCount = -1;
                    break;

                case "beginbfrange":
                    operands = this.GetOperands(1);
                    this.bfrangeCount = operands.Get<PdfInteger>(0).Value;
                    operands.Replace();
                    break;

                case "endbfrange":
                    // CMap may have malformed endbfrange statement.
                    if (this.OperandStackCount > 0)
                    {
                        operands = this.GetOperands(this.bfrangeCount * 3);
                        for (i = 0, j = 0; i < this.bfrangeCount; i++, j += 3)
                        {
                            // The third operand of each triple is either a starting target string
                            // or an array of targets; any other type adds nothing.
                            PdfBasicObject operand = operands[j + 2];

                            switch (operand.ObjectType)
                            {
                                case PdfBasicObjectType.String:
                                    PdfString operandString = (PdfString)operand;

                                    var sourceRangeEnumerator = GetStringRangeEnumerator(operands.Get<PdfString>(j), operands.Get<PdfString>(j + 1));
                                    // The target enumerator has no end bound and is stepped once
                                    // per source code, so consecutive codes get consecutive
                                    // targets. For example, <20> <22> <0041> maps to 0041, 0042
                                    // and 0043.
                                    var targetRangeEnumerator = GetStringRangeEnumerator(operandString, null);

                                    while (sourceRangeEnumerator.MoveNext())
                                    {
                                        targetRangeEnumerator.MoveNext();
                                        this.bf[sourceRangeEnumerator.Current] = targetRangeEnumerator.Current;
                                    }
                                    break;

                                case PdfBasicObjectType.Array:
                                    var operandArray = (PdfArray)operand;

                                    // In the array form, each code in the range takes the next
                                    // array element in order.
                                    int lastMapped = 0;
                                    sourceRangeEnumerator = GetStringRangeEnumerator(operands.Get<PdfString>(j), operands.Get<PdfString>(j + 1));

                                    while (sourceRangeEnumerator.MoveNext())
                                        this.bf[sourceRangeEnumerator.Current] = (PdfString)operandArray[lastMapped++];
                                    break;
                            }
                        }
                        operands.Replace();
                    }
                    // The count is reset even when the malformed case skipped reading any
                    // operands.
                    this.bfrangeCount = -1;
                    break;

                case "begincidrange":
                    operands = this.GetOperands(1);
                    this.cidRangeCount = operands.Get<PdfInteger>(0).Value;
                    operands.Replace();
                    break;

                case "endcidrange":
                    operands = this.GetOperands(this.cidRangeCount * 3);
                    for (i = 0, j = 0; i < this.cidRangeCount; i++, j += 3)
                    {
                        int value = (int)operands.Get<PdfInteger>(j + 2).Value;

                        var sourceRangeEnumerator = GetStringRangeEnumerator(operands.Get<PdfString>(j), operands.Get<PdfString>(j + 1));
                        // The starting value becomes a two-byte big-endian string, so 0x0041 gives
                        // bytes 00 41. That string is then stepped like a bfrange target.
                        var targetRangeEnumerator = GetStringRangeEnumerator(
                            PdfString.Create(PdfStringForm.Hexadecimal, new byte[] { (byte)(value >> 8), (byte)value }), null);

                        while (sourceRangeEnumerator.MoveNext())
                        {
                            targetRangeEnumerator.MoveNext();
                            this.bf[sourceRangeEnumerator.Current] = targetRangeEnumerator.Current;
                        }

                    }
                    operands.Replace();
                    this.cidRangeCount = -1;
                    break;

                default:
                    base.ReadOperation(@operator);
                    break;
            }
        }

        protected override ByteArraySegmentRange[] GetCodespaceRanges()
        {
            var ranges = base.GetCodespaceRanges();

            // Default ranges are used only when the stream declared none and there is no parent
            // CMap.
            if (ranges == null && this.UseCMap == null)
            {
                int bytesPerCharacter = 2;

                // Only the length of the first key matters; with no keys the two-byte default
                // stays. Any length other than 2 selects the one-byte ranges.
                foreach (var str in this.bf.Keys)
                {
                    bytesPerCharacter = str.Length;
                    break;
                }

                ranges = bytesPerCharacter == 2 ? PdfToUnicodeCMaps.TwoByteCodespaceRanges : PdfToUnicodeCMaps.OneByteCodespaceRanges;
            }

            return ranges;
        }
    }
}
