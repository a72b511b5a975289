/*
 * Expands run-length coded CCITT fax rows into packed scanlines with one bit per pixel.
 * EncodeScanline reads runs from a CcittBitReader and writes each run as a stretch of the white or
 * black bit value. Those bit values are chosen in the constructor from the photometric setting.
 * The output is byte-aligned at each row end.
 */
using System;

internal sealed class CcittFaxEncoder : BaseEncoder {
    private readonly TiffFaxOptions options;
    private readonly byte whiteBit;
    private readonly byte blackBit;
    private readonly int width;
    private readonly BitOrder bitOrder;

    protected override void EncodeScanline(ByteSource source, int start, int count, Span<byte> destination) {
        // Only one-dimensional coding is handled; with the two-dimensional flag set, the call
        // throws before any output is written.
        if ((options & TiffFaxOptions.TwoDimensionalCoding) == TiffFaxOptions.TwoDimensionalCoding) {
            ThrowHelper3.ThrowNotSupported(StringResources.GetString(1104322852));
        }
        CcittBitReader reader = new CcittBitReader(source, GetBitOrder(), start, GetStride(), (options & TiffFaxOptions.EolPadding) == TiffFaxOptions.EolPadding);
        try {
            // Clearing first means any bit not covered by a run or by the row padding reads as
            // zero.
            destination.Clear();
            uint bitPosition = 0;
            uint rowBits = 0;
            while (reader.MoveNext()) {
                reader.CompleteRun();
                if (reader.GetRunLength() > 0) {
                    WriteRun(destination, reader, bitPosition);
                    bitPosition += reader.GetRunLength();
                    rowBits += reader.GetRunLength();
                }
                if (reader.IsEndOfRow()) {
                    // Each row ends on a byte boundary. With 13 bits written, 13 & 7 is 5, so 3
                    // zero bits move the position to 16. At 16 the result is 8 and nothing is
                    // added.
                    uint padding = 8 - (bitPosition & 7);
                    if (padding != 8) {
                        BitWriter2.WriteBits(destination, (int)bitPosition, padding, 0);
                        bitPosition += padding;
                    }
                    rowBits = 0;
                }
            }
            // A last row that stopped short of width pixels without an end-of-row mark still gets
            // its pending run written.
            if (rowBits > 0 && rowBits < width) {
                reader.CompleteRun();
                WriteRun(destination, reader, bitPosition);
            }
        } finally {
            reader.Dispose();
        }
    }
    private void WriteRun(Span<byte> destination, CcittBitReader reader, uint bitPosition) {
        if (reader.IsWhiteRun()) {
            BitWriter2.WriteBits(destination, (int)bitPosition, reader.GetRunLength(), whiteBit);
        } else {
            BitWriter2.WriteBits(destination, (int)bitPosition, reader.GetRunLength(), blackBit);
        }
    }
    public CcittFaxEncoder(MemoryAllocatorBase allocator, BitOrder order, int columns, int rows, TiffFaxOptions faxOptions, ImageCursor photometric) : base(allocator, columns, rows, BufferMode.None) {
        options = faxOptions;
        bitOrder = order;
        width = columns;
        // Under WhiteIsZero, white is written as 0 and black as 1; any other photometric value
        // swaps them.
        bool whiteIsZero = photometric == ImageCursor.WhiteIsZero;
        whiteBit = (byte)(whiteIsZero ? 0 : 1);
        blackBit = (byte)(whiteIsZero ? 1 : 0);
    }
    protected override void OnRowsEnd(bool disposing) {
    }
    private BitOrder GetBitOrder() {
        return bitOrder;
    }
}
