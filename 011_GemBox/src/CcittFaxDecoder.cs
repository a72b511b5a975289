/*
 * Decodes one-dimensional CCITT fax data into a packed bit buffer with one bit per pixel. The
 * constructor fixes, from the buffer layout, which bit value black and white runs write.
 * DecodeInto clears the output span and reads runs from a RunReader over the source header. It
 * fills each run's bits at a running bit offset and pads every finished line to a byte boundary.
 * Two-dimensional coding is rejected before any reading starts.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

#pragma warning disable
internal sealed class CcittFaxDecoder : BufferSourceBase
{
    private readonly CcittOptions options;
    private readonly Header source;
    private readonly int columns;
    private readonly byte blackValue;
    private readonly byte whiteValue;

    public CcittFaxDecoder(MemoryPool pool, Header source, int columns, int rows, CcittOptions options, BufferLayout layout) : base(pool, columns, rows, NumericMode.None)
    {
        this.options = options;
        this.source = source;
        this.columns = columns;
        // With WhiteIsZero, black runs write 0 and white runs write 1; any other layout gives
        // black 1 and white 0.
        bool g = (layout == BufferLayout.WhiteIsZero);
        this.blackValue = (byte)(!g ? 1 : 0);
        this.whiteValue = (byte)(g ? 1 : 0);
    }

    private Header GetSource() { return this.source; }

    protected override void DecodeInto(DecodeBuffer buffer, int row, int rowCount, Span<byte> c)
    {
        if ((this.options & CcittOptions.TwoDimensionalCoding) == CcittOptions.TwoDimensionalCoding)
        {
            ErrorHelper.ThrowNotSupported(StringTable.GetString(-1060736370));
        }
        bool withAlignment = (this.options & CcittOptions.EolPadding) == CcittOptions.EolPadding;
        using (RunReader processor = new RunReader(buffer, this.GetSource(), row, this.GetWidth(), withAlignment))
        {
            // Clearing first matters because only runs and padding are written, so any bits never
            // reached stay zero.
            c.Clear();
            // y is the absolute bit offset into c; x is the pixel position within the current line
            // and is used to detect an unfinished last line.
            uint y = 0;
            uint x = 0;
            while (processor.MoveNext())
            {
                processor.ReadRun();
                if (processor.GetRunLength() > 0)
                {
                    this.EncodeScanline(c, processor, y);
                    y += processor.GetRunLength();
                    x += processor.GetRunLength();
                }
                if (processor.IsEndOfLine())
                {
                    // Pads to the next byte: at y = 13, num is 3, so three zero bits are filled
                    // and y becomes 16. At y = 16, num is 8 and nothing is padded.
                    uint num = (8 - (y % 8));
                    if (num != 8U)
                    {
                        BitWriter.FillBits(c, (int)y, num, 0);
                        y += num;
                    }
                    x = 0U;
                }
            }
            // When the reader stops partway through a line, one more run is read and written at
            // the current offset.
            if (x > 0 && x < this.columns)
            {
                processor.ReadRun();
                this.EncodeScanline(c, processor, y);
            }
        }
    }

    /// <summary>
    /// Fills the run's length in bits, starting at actualCount, with the black or white value
    /// chosen in the constructor.
    /// </summary>
    private void EncodeScanline(Span<byte> ar, RunReader busyLine, uint actualCount)
    {
        if (busyLine.IsBlack())
        {
            BitWriter.FillBits(ar, (int)actualCount, busyLine.GetRunLength(), this.blackValue);
            return;
        }
        BitWriter.FillBits(ar, (int)actualCount, busyLine.GetRunLength(), this.whiteValue);
    }

    protected override void SetReverse(bool a)
    {
    }
}
