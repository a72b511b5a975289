/*
 * Reads and writes PDF stream data compressed with LZW, optionally combined with a PNG or TIFF
 * predictor, and stores the filter's decode parameters in its parameter dictionary. On write, data
 * passes through the predictor encoder first and then LzwEncodeStream, which collects everything
 * and encodes it when disposed. On read, LzwDecodeStream decodes the whole base stream into memory
 * on the first Read, and the predictor is then undone on top of it. Encoder and decoder both
 * reserve 256 as the clear code and 257 as end of data. They grow codes from 9 to 12 bits as their
 * tables fill.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Filters
{
    /// <summary>
    /// LZWDecode filter.
    /// </summary>
    /// <exclude />
    public sealed partial class PdfLZWDecodeFilter : PdfFilter
    {
        internal PdfLZWDecodeFilter(PdfFilterCollection filters, int index)
            : base(filters, index) { }

        /// <exclude />
        public override PdfFilterType FilterType
        {
            get { return PdfFilterType.LZWDecode; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfPropertyInfo
            PredictorKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898149640), PdfObjectType.Number, 35, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null),
            ColorsKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898175608), PdfObjectType.Number, 35, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null),
            BitsPerComponentKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898142650), PdfObjectType.Number, 36, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null),
            ColumnsKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898439285), PdfObjectType.Number, 36, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfPropertyInfo
            EarlyChangeKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898149688), PdfObjectType.Number, 36, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly int[] BitsPerComponentOptions = { 1, 2, 4, 8, 16 };

        /// <summary>
        /// Shared by Predictor and PredictorFunction. A null or 1 value removes the predictor
        /// entry, and removing it also clears the Colors, BitsPerComponent and Columns entries.
        /// Those entries mean nothing without a predictor, and their setters refuse to write unless
        /// Predictor is above 1.
        /// </summary>
        private void SetDecodeParmsValue(PdfInteger value)
        {
            if (value?.Value < 1)
                throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898149674), value, PdfFormatter.FormatItem(1));

            // A value of 1 is treated as the default and stored as an absent entry, so writing 1
            // gives the same dictionary as writing nothing.
            if (value?.Value == 1)
                value = null;

            var decodeParmsDictionary = LoadDictionary();
            decodeParmsDictionary.SetEntry(PredictorKey, value);

            if (value == null)
            {
                decodeParmsDictionary.SetEntry(ColorsKey, null);
                decodeParmsDictionary.SetEntry(BitsPerComponentKey, null);
                decodeParmsDictionary.SetEntry(ColumnsKey, null);
            }
        }

        /// <summary>
        /// Gets or sets an integer that is a code predictor (PNG or TIFF), which represents an alternative to the standard compression method.
        /// </summary>
        public int Predictor
        {
            // A missing predictor entry reads back as 1, the "no predictor" value that the setter
            // also maps to removal.
            get { return GetPredictorInteger()?.Value ?? 1; }
            set { this.SetDecodeParmsValue(value == 1 ? null : PdfInteger.Create(value)); }
        }

        /// <summary>
        /// Sets a function which is performed on data before encoding and after decoding.
        /// </summary>
        public PdfPredictorFunction PredictorFunction
        {
            // None removes the entry, and any other value is stored as its integer form. Set this
            // before Colors, BitsPerComponent or Columns, which throw while Predictor is 1 or
            // less.
            set { SetDecodeParmsValue(value == PdfPredictorFunction.None ? null : EnumHelper.ToPdfInteger<PdfPredictorFunction>(value)); }
        }

        /// <summary>
        /// Sets the number of interleaved color components in each sample.
        /// </summary>
        public int Colors
        {
            set
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898149725), value, PdfFormatter.FormatItem(1));
                // This setter depends on call order: a predictor must already be set, otherwise it
                // throws.
                if (this.Predictor <= 1)
                    throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898149592));

                // 1 is stored as an absent entry, the same convention used for Predictor and
                // Columns.
                LoadDictionary().SetEntry(ColorsKey, value == 1 ? null : PdfInteger.Create(value));
            }
        }

        /// <summary>
        /// Sets the number of bits used to represent each color component in a sample.
        /// </summary>
        public int BitsPerComponent
        {
            set
            {
                // Only the values in BitsPerComponentOptions are accepted, so for example 3 throws
                // and lists the allowed values in the message.
                if (Array.IndexOf(BitsPerComponentOptions, value) < 0)
                {
                    throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898149712), value,
                        PdfFormatter.FormatList(new object[] { BitsPerComponentOptions }));
                }
                if (this.Predictor <= 1)
                    throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898149592));

                // 8 is the value stored as an absent entry here.
                LoadDictionary().SetEntry(BitsPerComponentKey, value == 8 ? null : PdfInteger.Create(value));
            }
        }

        /// <summary>
        /// Sets the number of samples in each row.
        /// </summary>
        public int Columns
        {
            set
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898149707), value, PdfFormatter.FormatItem(1));
                if (this.Predictor <= 1)
                    throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898149592));

                LoadDictionary().SetEntry(ColumnsKey, value == 1 ? null : PdfInteger.Create(value));
            }
        }

        /// <summary>
        /// Sets a value indicating whether code length increases occur one code early.
        /// Otherwise code length increases are postponed as long as possible.
        /// </summary>
        public bool EarlyChange
        {
            set
            {
                // True removes the entry and false writes 0, so a missing entry is read as early
                // change enabled.
                LoadDictionary().SetEntry(EarlyChangeKey, value ? null : PdfInteger.Zero);
            }
        }

        /// <summary>
        /// Layers the predictor and LZW streams in opposite orders for the two modes. A reader
        /// decodes LZW first and then undoes the predictor, while a writer applies the predictor
        /// first and then LZW-encodes its output. Any other mode yields null.
        /// </summary>
        internal override Stream CreateStream(PdfStreamDataMode mode, Stream stream, PdfStream pdfStream)
        {
            switch (mode)
            {
                case PdfStreamDataMode.Read:
                    switch (this.PredictorFunction)
                    {
                        case PdfPredictorFunction.None:
                            return new LzwDecodeStream(stream);
                        case PdfPredictorFunction.TIFF2:
                            return new DitherStream(this.Colors, this.BitsPerComponent, this.Columns, new LzwDecodeStream(stream), false);
                        default:
                            return new DecompressStream(this.Colors, this.BitsPerComponent, this.Columns, new LzwDecodeStream(stream), false);
                    }
                case PdfStreamDataMode.Write:
                    switch (this.PredictorFunction)
                    {
                        case PdfPredictorFunction.None:
                            return new LzwEncodeStream(stream);
                        case PdfPredictorFunction.TIFF2:
                            return new PredictorStream(this.Colors, this.BitsPerComponent, this.Columns, new LzwEncodeStream(stream), false);
                        default:
                            // PNG predictor values map to PngFilterType by subtracting 10, so a
                            // PredictorFunction of value 12 gives filter type 2.
                            return new PngPredictorEncoder((PngFilterType)(byte)((int)this.PredictorFunction - 10),
                                this.Colors, this.BitsPerComponent, this.Columns, new LzwEncodeStream(stream), false);
                    }
                default: return null;
            }
        }

        /// <summary>
        /// The mode argument plays no part in the result; support depends only on the predictor
        /// value.
        /// </summary>
        internal override bool SupportsDataMode(PdfStreamDataMode mode)
        {
            // As for Flate, only an unknown predictor (read back as 0) is unsupported.
            return (int)this.PredictorFunction != 0;
        }

        /// <summary>
        /// Buffers every write in memory, because the encoder needs the whole input as one stream;
        /// compressed bytes reach the base stream only when this stream is disposed.
        /// </summary>
        private sealed class LzwEncodeStream : WriteOnlyStream
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private MemoryStream memStream = new MemoryStream();
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly LzwEncoder lzwEncoder = new LzwEncoder();

            public LzwEncodeStream(Stream stream) : base(stream, false) { }

            public override void Write(byte[] buffer, int offset, int count)
            {
                memStream.Write(buffer, offset, count);
            }

            protected override void Dispose(bool disposing)
            {
                // Setting memStream to null after encoding makes a second Dispose skip the encode,
                // so the output is written exactly once.
                if (disposing && memStream != null)
                {
                    memStream.Position = 0;

                    this.lzwEncoder.Encode(memStream, this.GetBaseStream());

                    memStream.Dispose();
                    memStream = null;
                }

                base.Dispose(disposing);
            }

            /// <summary>
            /// Greedy LZW encoder that emits MSB-first packed codes. The table maps byte strings to
            /// codes, and code widths grow at 512, 1024 and 2048 entries. When the table reaches
            /// 4096 entries it emits a clear code and restarts.
            /// </summary>
            internal sealed class LzwEncoder : PdfFilter.IEncoder
            {
                private readonly Dictionary<LzwDictionaryKey, int> codeTable = new Dictionary<LzwDictionaryKey, int>(4096);
                private int codeTableCount;

                private int sizeBits = 9;
                private int bitBuffer;
                private int bitsInBuffer;

                /// <summary>
                /// The input is read byte by byte while growing the longest prefix found in the
                /// table. When prefix+byte is new, the prefix's code is emitted and the new string
                /// is added. Encoding then restarts from the single byte, which is always in the
                /// table because InitCodeTable loads all 256.
                /// </summary>
                public void Encode(Stream input, Stream output)
                {
                    InitCodeTable(output);

                    var byteList = new List<byte>();
                    var code = -1;

                    var value = 0;

                    while ((value = input.ReadByte()) != -1)
                    {
                        var b = (byte)value;
                        byteList.Add(b);

                        var key = new LzwDictionaryKey(byteList.ToArray());
                        if (codeTable.TryGetValue(key, out var existingCode))
                        {
                            code = existingCode;
                        }
                        else
                        {
                            // On the first byte, byteList holds one byte and the lookup always
                            // succeeds, so code is already set by the time a miss reaches this
                            // line.
                            WriteCode(output, code);

                            AddString(output, key);

                            byteList.Clear();
                            byteList.Add(b);

                            // Runs after AddString, which may have reset the table at 4096
                            // entries; single bytes are reloaded by that reset, so this lookup
                            // still succeeds.
                            code = codeTable[new LzwDictionaryKey(byteList.ToArray())];
                        }
                    }

                    if (byteList.Count > 0)
                    {
                        WriteCode(output, code >= 0 ? code : codeTable[new LzwDictionaryKey(byteList.ToArray())]);
                        // Bumps the width as if one more entry were added, because the decoder
                        // adds an entry when it reads this final code. The end-of-data code that
                        // follows is then written at the width the decoder will read.
                        IncreaseSizeBits(output, codeTableCount + 1);

                        byteList.Clear();
                    }

                    WriteCode(output, 257);

                    // The final partial 16-bit group is written out, padded with zero bits.
                    FlushBuffer(output);
                }

                /// <summary>
                /// Every table start, including restarts at 4096 entries, is announced with clear
                /// code 256 at the current width before the table is reset. Codes 256 and 257 stay
                /// reserved, which is why the next free code is 258.
                /// </summary>
                private void InitCodeTable(Stream output)
                {
                    WriteCode(output, 256);

                    this.codeTable.Clear();
                    for (var i = 0; i < 256; i++)
                        this.codeTable.Add(new LzwDictionaryKey(new[] { (byte)i }), i);

                    this.codeTableCount = 258;
                    this.sizeBits = 9;
                }

                /// <summary>
                /// Codes are packed into the top of a 32-bit buffer, most significant bit first,
                /// and two bytes are emitted whenever 16 bits are pending. For example, the first
                /// code 256 at 9 bits lands in bits 31..23; the next 9-bit code brings the count to
                /// 18, so two bytes are written and 2 bits remain. At most 15 + 12 bits are
                /// pending, so the buffer never overflows.
                /// </summary>
                private void WriteCode(Stream output, int code)
                {
                    this.bitBuffer |= (code << (32 - this.sizeBits - this.bitsInBuffer));
                    this.bitsInBuffer += this.sizeBits;
                    if (this.bitsInBuffer >= 16)
                    {
                        output.WriteByte((byte)(this.bitBuffer >> 24));
                        output.WriteByte((byte)(this.bitBuffer >> 16));

                        this.bitBuffer <<= 16;
                        this.bitsInBuffer -= 16;
                    }
                }

                /// <summary>
                /// Writes one byte for 1–8 leftover bits and two bytes for 9–15, then resets the
                /// buffer for the next Encode.
                /// </summary>
                private void FlushBuffer(Stream output)
                {
                    if (bitsInBuffer > 0)
                    {
                        output.WriteByte((byte) (bitBuffer >> 24));
                        if (bitsInBuffer > 8)
                            output.WriteByte((byte) (bitBuffer >> 16));
                    }

                    this.bitBuffer = this.bitsInBuffer = 0;
                }

                private void AddString(Stream output, LzwDictionaryKey key)
                {
                    this.codeTable.Add(key, this.codeTableCount++);
                    this.IncreaseSizeBits(output, this.codeTableCount);
                }

                /// <summary>
                /// Thresholds are checked against the count after an addition, so for example
                /// adding code 511 makes the count 512 and later codes are written at 10 bits.
                /// </summary>
                private void IncreaseSizeBits(Stream output, int code)
                {
                    switch (code)
                    {
                        case 512:
                            this.sizeBits = 10;
                            break;
                        case 1024:
                            this.sizeBits = 11;
                            break;
                        case 2048:
                            this.sizeBits = 12;
                            break;
                        case 4096:
                            InitCodeTable(output);
                            break;
                    }
                }

                /// <summary>
                /// Table key comparing byte strings by content. The hash is computed once and
                /// cached, so the wrapped array must not change after insertion; the encoder always
                /// passes a fresh ToArray copy.
                /// </summary>
                internal sealed class LzwDictionaryKey : IEquatable<LzwDictionaryKey>
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    private readonly byte[] data;
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    private int hashCode = -1;

                    public LzwDictionaryKey(byte[] data)
                    {
                        this.data = data;
                    }

                    public byte[] GetBytes()
                    {
                        return this.data;
                    }

                    public bool Equals(LzwDictionaryKey other)
                    {
                        if (other == null)
                            return false;

                        if ((object)this == other)
                            return true;

                        if (this.GetBytes().Length != other.GetBytes().Length)
                            return false;

                        for (var i = 0; i < this.GetBytes().Length; i++)
                            if (this.GetBytes()[i] != other.GetBytes()[i])
                                return false;

                        return true;
                    }

                    public override bool Equals(object obj)
                    {
                        var item = obj as LzwDictionaryKey;
                        return item != null && Equals(item);
                    }

                    public override int GetHashCode()
                    {
                        // -1 marks "not yet computed"; Math.Abs keeps stored hashes non-negative
                        // so they are never confused with the marker.
                        if (hashCode < 0)
                        {
                            var hash = new HashCode();

                            for (var i = 0; i < this.GetBytes().Length; i++)
                                hash.Add(this.GetBytes()[i]);

                            hashCode = Math.Abs(hash.ToHashCode());
                        }

                        return hashCode;
                    }
                }
            }
        }

        private sealed class LzwDecodeStream : ReadOnlyStream
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private MemoryStream memStream;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly LzwDecoder lzwDecoder = new LzwDecoder();

            public LzwDecodeStream(Stream stream) : base(stream, false) { }

            /// <summary>
            /// The first call decodes the entire base stream into memory, and every call, including
            /// that one, is then served from the memory copy.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                if (memStream == null)
                {
                    this.lzwDecoder.Decode(this.GetBaseStream(), memStream = new MemoryStream());
                    memStream.Position = 0;
                }

                return memStream.Read(buffer, offset, count);
            }

            /// <summary>
            /// LZW decoder mirroring the encoder. It rebuilds the string table from the codes it
            /// reads, one entry behind the encoder, and writes each code's string to the output.
            /// </summary>
            internal sealed class LzwDecoder : PdfFilter.IDecoder
            {
                private readonly byte[] chunk = new byte[2];

                private static readonly int[] clipCode = { 511, 1023, 2047, 4095 };

                private byte[][] codeTable;

                private int bitBuffer;
                private int bitsInBuffer;

                private int codeTableCount;
                private int sizeBits = 9;
                private int oldCode;

                /// <summary>
                /// Collects input bytes into a two-byte chunk until enough bits exist for the next
                /// code. Clear codes reset the table, while 257 or an out-of-range code ends
                /// decoding. After that the loop reads one more byte and stops, so any later input
                /// is ignored.
                /// </summary>
                public void Decode(Stream input, Stream output)
                {
                    var complete = false;

                    var chunkLength = 0;

                    // The table and the previous code persist across Decode calls on the same
                    // decoder; they are only initialized the first time.
                    if (this.codeTable == null)
                    {
                        InitCodeTable();

                        this.oldCode = -1;
                    }

                    var value = 0;

                    while ((value = input.ReadByte()) != -1)
                    {
                        var b = (byte)value;
                        if (complete)
                        {
                            break;
                        }

                        this.chunk[chunkLength++] = b;

                        // Computes how many new bytes complete the next code. With 9-bit codes and
                        // 0 buffered bits that is (9-0+7)/8 = 2 bytes; after the first code 7 bits
                        // remain, so the next needs (9-7+7)/8 = 1 byte.
                        if (((this.sizeBits - this.bitsInBuffer + 7) / 8) == chunkLength)
                        {
                            var code = ReadCode();
                            if (code == 256)
                            {
                                InitCodeTable();

                                this.oldCode = -1;
                            }
                            else if (code == 257)
                            {
                                complete = true;
                            }
                            else if (code >= 0 && code <= 4095 &&
                                (code < this.codeTableCount || (code == this.codeTableCount && this.oldCode >= 0)))
                            {
                                WriteString(output, code);
                            }
                            else
                            {
                                complete = true;
                            }

                            chunkLength = 0;
                        }
                    }
                }

                /// <summary>
                /// Appends the chunk's one or two bytes to the bit buffer and takes the top
                /// sizeBits of the pending bits. The clipCode mask drops older bits that are still
                /// left higher in the buffer.
                /// </summary>
                private int ReadCode()
                {
                    var codeBytes = 0;

                    try
                    {
                        this.bitBuffer = (this.bitBuffer << 8) | (this.chunk[codeBytes++] & 0xFF);
                        this.bitsInBuffer += 8;

                        if (this.bitsInBuffer < this.sizeBits)
                        {
                            this.bitBuffer = (this.bitBuffer << 8) | (this.chunk[codeBytes++] & 0xFF);
                            this.bitsInBuffer += 8;
                        }

                        var code = (this.bitBuffer >> (this.bitsInBuffer - this.sizeBits)) & clipCode[this.sizeBits - 9];

                        this.bitsInBuffer -= this.sizeBits;

                        return code;
                    }
                    catch { }

                    // Any exception while assembling the code is reported as end-of-data code 257,
                    // which stops Decode.
                    return 257;
                }

                private void InitCodeTable()
                {
                    this.codeTable = new byte[4096][];

                    for (var i = 0; i < 256; i++)
                    {
                        this.codeTable[i] = new byte[1];
                        this.codeTable[i][0] = (byte)i;
                    }

                    this.codeTableCount = 258;
                    this.sizeBits = 9;
                }

                /// <summary>
                /// For a known code, outputs its string and adds previous string + its first byte.
                /// For the code equal to the next free slot, the string is previous + previous's
                /// first byte, which is also the entry added. For example, previous "AB" and an
                /// unknown next code give "ABA".
                /// </summary>
                private void WriteString(Stream output, int code)
                {
                    byte[] newArray;
                    byte[] oldArray;

                    if (code < this.codeTableCount)
                    {
                        newArray = this.codeTable[code];

                        if (this.oldCode >= 0)
                        {
                            oldArray = this.codeTable[this.oldCode];
                            AddStringToTable(oldArray, newArray[0]);
                        }
                    }
                    else
                    {
                        oldArray = this.codeTable[this.oldCode];
                        var oldArrayLength = oldArray.Length;

                        newArray = new byte[oldArrayLength + 1];

                        Buffer.BlockCopy(oldArray, 0, newArray, 0, oldArrayLength);
                        newArray[oldArrayLength] = oldArray[0];

                        AddStringToTable(oldArray, newArray[0]);
                    }

                    output.Write(newArray, 0, newArray.Length);

                    this.oldCode = code;
                }

                /// <summary>
                /// The table stops growing at 4096 entries until a clear code arrives. The width
                /// changes at 511, 1023 and 2047, one below the encoder's thresholds, because the
                /// decoder adds each entry one code later than the encoder.
                /// </summary>
                private void AddStringToTable(byte[] oldArray, byte lastChar)
                {
                    if (this.codeTableCount >= this.codeTable.Length)
                        return;

                    var oldArrayLength = oldArray.Length;

                    var newArray = new byte[oldArrayLength + 1];

                    Buffer.BlockCopy(oldArray, 0, newArray, 0, oldArrayLength);

                    newArray[oldArrayLength] = lastChar;

                    this.codeTable[this.codeTableCount++] = newArray;

                    switch (this.codeTableCount)
                    {
                        case 511:
                            this.sizeBits = 10;
                            break;
                        case 1023:
                            this.sizeBits = 11;
                            break;
                        case 2047:
                            this.sizeBits = 12;
                            break;
                    }
                }
            }
        }
    }
}
