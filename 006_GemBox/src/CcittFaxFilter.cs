/*
 * Holds the parameters of a fax-compressed PDF stream filter and builds a decoder that can only
 * read. Each setter writes one entry of the filter's parameter dictionary, and removes the entry
 * (stores null) when given the value that setter treats as its default. CreateDecodeStream reads
 * the entries back and uses the image's height when no row count is set. It packs the values into
 * an immutable DecodeSettings and hands that to DecodeStream. InvertingTransform decodes the first
 * page of an image reader into a caller's buffer through SegmentCopier, and can then complement
 * every byte.
 */
using System;
using System.Buffers;
using System.IO;

internal sealed partial class CcittFaxFilter : FilterBase
{
    private static readonly PdfKeyDescriptor kKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865224024), PdfObjectType2.Number, 38, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    private static readonly PdfKeyDescriptor encodedByteAlignKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864712261), PdfObjectType2.Boolean, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    private static readonly PdfKeyDescriptor endOfLineKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864712277), PdfObjectType2.Boolean, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    private static readonly PdfKeyDescriptor columnsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865258481), PdfObjectType2.Number, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    private static readonly PdfKeyDescriptor rowsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865258470), PdfObjectType2.Number, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    private static readonly PdfKeyDescriptor endOfBlockKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864712316), PdfObjectType2.Boolean, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    private static readonly PdfKeyDescriptor blackIs1Key = new PdfKeyDescriptor(ResourceStrings.GetString(-1864712205), PdfObjectType2.Boolean, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    private static readonly PdfKeyDescriptor damagedRowsBeforeErrorKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864712220), PdfObjectType2.Number, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

    internal CcittFaxFilter(DocumentContext context, int index) : base(context, index)
    {
    }

    public override FilterName FilterType
    {
        get { return FilterName.CCITTFaxDecode; }
    }

    public void SetK(int value)
    {
        // A value of 0 removes the K entry. Any other value, negative or positive, is stored, and
        // SetDamagedRowsBeforeError later checks its sign.
        GetDictionary().SetValue(kKey, value == 0 ? null : CachedNumber.FromInt32(value));
    }

    public void SetEncodedByteAlign(bool value)
    {
        GetDictionary().SetValue(encodedByteAlignKey, BoolFlag.FromBoolOrNull(value));
    }

    public void SetEndOfLine(bool value)
    {
        GetDictionary().SetValue(endOfLineKey, BoolFlag.FromBoolOrNull(value));
    }

    public void SetColumns(int value)
    {
        if (value <= 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864712249), value, StringFormatter.FormatMinimum(1));
        // Widths below 1 are rejected. 1728 removes the entry, while any other positive width,
        // such as 2560, is written as a number.
        GetDictionary().SetValue(columnsKey, value == 1728 ? null : CachedNumber.FromInt32(value));
    }

    public void SetRows(int value)
    {
        if (value < 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864712244), value, ResourceStrings.GetString(-1864961970));
        // Negative counts are rejected. 0 removes the entry, and CreateDecodeStream then takes the
        // row count from the image dictionary.
        GetDictionary().SetValue(rowsKey, value == 0 ? null : CachedNumber.FromInt32(value));
    }

    public void SetEndOfBlock(bool value)
    {
        // This is the reverse of the other flags: true removes the entry, and only false is
        // written.
        GetDictionary().SetValue(endOfBlockKey, value ? null : BoolFlag.GetFalse());
    }

    public void SetBlackIs1(bool value)
    {
        GetDictionary().SetValue(blackIs1Key, BoolFlag.FromBoolOrNull(value));
    }

    public void SetDamagedRowsBeforeError(int value)
    {
        if (value < 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864712655), value, ResourceStrings.GetString(-1864961970));
        // A nonzero count is accepted only if EncodedByteAlign is already true and K is not
        // negative, so those two setters must run first. Passing 0 never throws and clears the
        // entry.
        if (value != 0)
        {
            if (!GetEncodedByteAlign() || GetK() < 0)
                throw new InvalidOperationException(ResourceStrings.GetString(-1864712666));
        }
        GetDictionary().SetValue(damagedRowsBeforeErrorKey, value == 0 ? null : CachedNumber.FromInt32(value));
    }

    internal override Stream CreateDecodeStream(FileAccessMode access, Stream stream, DecodeContext2 context)
    {
        int rows = GetRows();
        // A missing or zero Rows entry falls back to the image dictionary's Height, which must
        // hold a CachedNumber for the cast to succeed.
        if (rows <= 0)
            rows = ((CachedNumber)context.GetImageDictionary().GetValue(DecodeParmsKey.Height)).GetInt32();

        switch (access)
        {
            case FileAccessMode.Read:
                // The damaged-row limit reaches the decoder only when EncodedByteAlign is set;
                // otherwise 0 is passed, whatever the dictionary holds.
                return new DecodeStream(stream, new DecodeSettings(GetK(), GetEndOfLine(), GetColumns(), rows, GetBlackIs1(), GetEncodedByteAlign() ? GetDamagedRowsBeforeError() : 0));
            case FileAccessMode.Write:
                // Encoding is not supported, which matches CanDecode reporting true for Read
                // alone.
                throw CreateUnsupportedAccessException(access);
            default:
                // Access modes other than Read and Write return null rather than throwing.
                return null;
        }
    }

    internal override bool CanDecode(FileAccessMode access)
    {
        return access == FileAccessMode.Read;
    }

    /// <summary>
    /// Snapshot of the parameters as they stood when CreateDecodeStream ran, so setter calls made
    /// afterwards do not change a decoder already built.
    /// </summary>
    private sealed class DecodeSettings : DecodeParameters
    {
        private readonly int k;
        private readonly int columns;
        private readonly int rows;
        private readonly int damagedRowsBeforeError;
        private readonly bool endOfLine;
        private readonly bool blackIs1;

        public DecodeSettings(int k, bool endOfLine, int columns, int rows, bool blackIs1, int damagedRowsBeforeError)
        {
            this.k = k;
            this.endOfLine = endOfLine;
            this.columns = columns;
            this.rows = rows;
            this.blackIs1 = blackIs1;
            this.damagedRowsBeforeError = damagedRowsBeforeError;
        }

        /// <summary>
        /// Keeps the state tuple so that CopySegment can serve as the decoder's per-segment
        /// callback. Every segment is copied to index 0 of Item1, so a later segment overwrites an
        /// earlier one, and each segment must fit in Item1.
        /// </summary>
        internal sealed class SegmentCopier
        {
            public (byte[], ArrayPool<byte>, bool, int) input;

            internal void CopySegment(ArraySegment<byte> segment)
            {
                Buffer.BlockCopy(segment.Array, segment.Offset, input.Item1, 0, segment.Count);
            }
        }

        internal sealed class InvertingTransform
        {
            public static Func<ImageReaderBase, (byte[], ArrayPool<byte>, bool, int), byte[]> inverter;
            public static readonly InvertingTransform Instance = new InvertingTransform();

            /// <summary>
            /// Decodes page 0 of the reader as raw samples into Item1, using Item2 as the pool for
            /// DecodePage. If reader.IsCompressionSupported(Item3) returns true, the first Item4
            /// bytes are complemented (0x0F becomes 0xF0). The returned array is the same Item1
            /// array the caller passed in.
            /// </summary>
            internal byte[] DecodeAndInvert(ImageReaderBase reader, (byte[], ArrayPool<byte>, bool, int) state)
            {
                SegmentCopier copier = new SegmentCopier();
                copier.input = state;
                ImageFrame2 frame = reader.GetPages().GetAt(0);
                Action<ArraySegment<byte>> onSegment = copier.CopySegment;
                ArrayPool<byte> pool = copier.input.Item2;
                frame.DecodePage(onSegment, DecodeOptions.RawSamples | DecodeOptions.SingleFrame, null, default(ConversionOptions), pool);
                if (reader.IsCompressionSupported(copier.input.Item3))
                {
                    byte[] bytes = copier.input.Item1;
                    int length = copier.input.Item4;
                    for (int i = 0; i < length; i++)
                        bytes[i] = (byte)~bytes[i];
                }
                return copier.input.Item1;
            }
        }
    }
}
