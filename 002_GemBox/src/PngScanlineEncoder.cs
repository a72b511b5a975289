/*
 * Turns pixel data into the bytes of an output buffer row by row. Each row is rebuilt from
 * per-byte differences with a horizontal, vertical or gradient predictor chosen by FilterType, or
 * copied unchanged when FilterType is the default value. Encode handles a whole image, either from
 * a plain source buffer or through a PixelPacker. UnpackRows handles rows in batches, expanding
 * palette indices into bytes before FilterRows runs on them in place. ProcessedRows and LastRow
 * carry progress between calls, so FilterRows can fetch the already rebuilt row above from the
 * output buffer.
 */
using System;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

internal sealed class PngScanlineEncoder : IDisposable
{
    #region Private Fields

    readonly MemoryPoolBase memoryPool;
    readonly int bytesPerRow;
    readonly int rowCount;
    /// <summary>
    /// The default value means no filtering: Encode copies bytes straight through and FilterRows
    /// returns at once.
    /// </summary>
    readonly FillStyle filterType;
    /// <summary>
    /// Exclusive end of the rows UnpackRows has handled; the next call starts from here.
    /// </summary>
    int processedRows;
    /// <summary>
    /// Index of the last row FilterRows finished; a later call with a nonzero startRow reads this
    /// output row as the row above.
    /// </summary>
    int lastRow;
    readonly LayoutSession image;
    readonly IMemoryOwner<byte> outputBuffer;
    readonly bool usesPacker;
    readonly IMemoryOwner<byte> sourceBuffer;
    readonly PixelPacker packer;
    readonly bool reuseSource;

    #endregion

    #region Properties

    public int BytesPerRow() => bytesPerRow;

    public int RowCount() => rowCount;

    public FillStyle FilterType() => filterType;

    public int ProcessedRows() => processedRows;

    public void SetProcessedRows(int value) => processedRows = value;

    public int LastRow() => lastRow;

    public void SetLastRow(int value) => lastRow = value;

    public LayoutSession Image() => image;

    public IMemoryOwner<byte> OutputBuffer() => outputBuffer;

    private bool UsesPacker() => usesPacker;

    private IMemoryOwner<byte> SourceBuffer() => sourceBuffer;

    private PixelPacker Packer() => packer;

    public bool ReuseSource() => reuseSource;

    #endregion

    #region Internal Methods

    public void Encode()
    {
        if (!UsesPacker())
        {
            Span<byte> source = SourceBuffer().Memory.Span;
            int length = BytesPerRow() * RowCount();
            // The source must hold all rows back to back, so 3 rows of 12 bytes need 36. A shorter
            // buffer is passed to ErrorHelper.aczz, and extra bytes are ignored.
            if (source.Length < length)
                ErrorHelper.aczz(ResourceStrings.ResolveString(1898398444));

            Span<byte> output = OutputBuffer().Memory.Span;
            if (FilterType() == default)
            {
                source.Slice(0, length).CopyTo(output);
                return;
            }

            // Each filter reads its row above from the output, which has already been rebuilt, not
            // from the source.
            var currentScan = source;
            var resultScan = output;
            var previousScan = default(Span<byte>);
            for (var row = 0; row < RowCount(); row++)
            {
                switch (FilterType())
                {
                    case FillStyle.Horizontal:
                        AccumulateLeft(previousScan, currentScan, resultScan, BytesPerRow());
                        break;
                    case FillStyle.Vertical:
                        AddAbove(previousScan, currentScan, resultScan, BytesPerRow());
                        break;
                    case FillStyle.Gradient:
                        AddGradient(previousScan, currentScan, resultScan, BytesPerRow());
                        break;
                }
                previousScan = resultScan;
                currentScan = currentScan.Slice(BytesPerRow());
                resultScan = resultScan.Slice(BytesPerRow());
            }
            return;
        }

        // With ReuseSource the packer is handed this instance through arje. Otherwise arix runs on
        // the image, and PackImage narrows and filters the result.
        if (ReuseSource())
        {
            Packer().arje(this);
            return;
        }

        Packer().arix(Image(), Image().GetBuffer().Memory.Span);
        PackImage(Image());
    }

    /// <summary>
    /// Filters in place. The rows are stride bytes apart, which may differ from BytesPerRow. The
    /// row above the first one is read from the output at LastRow, and a startRow of 0 means no row
    /// above is used.
    /// </summary>
    public void FilterRows(int startRow, int endRow, Span<byte> rows, int stride)
    {
        if (FilterType() == default)
            return;

        Span<byte> output = OutputBuffer().Memory.Span;
        Span<byte> previousScan = startRow == 0 ? default : output.Slice(BytesPerRow() * LastRow());
        for (var row = startRow; row < endRow; row++)
        {
            switch (FilterType())
            {
                case FillStyle.Horizontal:
                    AccumulateLeft(previousScan, rows, rows, BytesPerRow());
                    break;
                case FillStyle.Vertical:
                    AddAbove(previousScan, rows, rows, BytesPerRow());
                    break;
                case FillStyle.Gradient:
                    AddGradient(previousScan, rows, rows, BytesPerRow());
                    break;
            }
            // Later rows use the row just rebuilt in place as their row above.
            previousScan = rows;
            rows = rows.Slice(stride);
        }
        // E.g. rows 0 to 3 set LastRow to 3, so a following call with startRow 4 reads output row
        // 3.
        SetLastRow(endRow - 1);
    }

    /// <summary>
    /// rowCount is an exclusive end row, not a number of rows: ProcessedRows 4 and rowCount 10
    /// handle rows 4 to 9. ProcessedRows is set to rowCount even when nothing was done.
    /// </summary>
    public void UnpackRows(int rowCount)
    {
        FillStyle filter = FilterType();
        bool rowIndependent = filter == default || filter == FillStyle.Horizontal;
        int minimum = rowIndependent ? 0 : ProcessedRows();
        int startRow = ProcessedRows() < minimum ? minimum : ProcessedRows();

        if (rowCount > startRow)
        {
            Span<byte> output = OutputBuffer().Memory.Span;
            Span<byte> pixels = MemoryMarshal.Cast<uint, byte>(Image().GetBuffer().Memory.Span);
            Span<byte> target = output.Slice(BytesPerRow() * startRow);
            Span<byte> source = pixels.Slice(Image().GetStartIndex() * startRow);

            // Expansion needs the image's first pending item to be a ColorIndexingTransform.
            // Otherwise ErrorHelper.aczz is called with a message.
            if (Image().GetPendingItems().Count == 0 || Image().GetPendingItems()[0].Source() != TransformType.ColorIndexingTransform)
                ErrorHelper.aczz(ResourceStrings.ResolveString(1898398468));

            UnpackPalette(Image().GetPendingItems()[0], startRow, rowCount, source, target);
            // The expanded rows lie BytesPerRow apart in the output, so that is also the filter
            // stride.
            FilterRows(startRow, rowCount, target, BytesPerRow());
        }
        SetProcessedRows(rowCount);
    }

    #endregion

    #region Private Methods

    void PackImage(LayoutSession session)
    {
        // EndIndex serves as the row count and StartIndex as the width, which is also the filter
        // stride, so each output row is width bytes.
        int rows = session.GetEndIndex();
        int width = session.GetStartIndex();
        Span<uint> pixels = session.GetBuffer().Memory.Span;
        Span<byte> output = OutputBuffer().Memory.Span;
        int count = width * rows;

        PixelPacker.arjd(session, pixels, memoryPool);
        // Keeps bits 8 to 15 of each 32-bit value, one byte per pixel; 0x12345678 becomes 0x56.
        NarrowToBytes(pixels, output, count);
        FilterRows(0, rows, output, width);
    }

    #endregion

    #region Private Static Methods

    static void UnpackPalette(BufferSlot transform, int startRow, int endRow, Span<byte> source, Span<byte> target)
    {
        // 1 << Position pixels share a source byte: Position 0 gives 8-bit indices, 1 gives 4-bit,
        // 2 gives 2-bit and 3 gives 1-bit.
        int bitsPerPixel = 8 >> transform.Position();
        int width = transform.Length();
        Span<uint> palette = transform.Buffer2().Memory.Span;

        if (bitsPerPixel < 8)
        {
            int sourceIndex = 0;
            int targetIndex = 0;
            int pixelMask = (1 << transform.Position()) - 1;
            int valueMask = (1 << bitsPerPixel) - 1;

            for (var row = startRow; row < endRow; row++)
            {
                int packed = 0;
                for (var x = 0; x < width; x++)
                {
                    // A new byte is fetched every 1 << Position pixels and at each row start,
                    // because x restarts at 0. Indices are taken from the low bits first. With
                    // Position 2 and width 5, each row uses two bytes.
                    if ((x & pixelMask) == 0)
                    {
                        packed = source[sourceIndex];
                        sourceIndex++;
                    }
                    // The output byte is bits 8 to 15 of the palette entry.
                    target[targetIndex] = HighByte((int)palette[packed & valueMask]);
                    targetIndex++;
                    packed >>= bitsPerPixel;
                }
            }
            return;
        }

        ExpandIndices(source, palette, target, startRow, endRow, width);
    }

    static void AccumulateLeft(Span<byte> previousScan, Span<byte> currentScan, Span<byte> resultScan, int length)
    {
        if (Sse2.IsSupported)
        {
            // The first byte adds the first byte of the row above, or 0 when there is none. Every
            // later byte adds the rebuilt byte to its left.
            resultScan[0] = (byte)(currentScan[0] + (previousScan.IsEmpty ? 0 : previousScan[0]));
            if (length <= 1)
                return;

            // carry holds the last rebuilt byte in lane 0, so it adds into the first byte of the
            // next 8-byte block.
            var carry = Vector128<int>.Zero.WithElement(0, (int)resultScan[0]);
            ref byte currentScanStart = ref MemoryMarshal.GetReference(currentScan);

            nint i = 1;
            for (; i + 8 <= length; i += 8)
            {
                // Loads 8 bytes into the low half. The three shifted adds then form a running byte
                // sum across those lanes, wrapping mod 256, so carry 5 then bytes 1, 2, 3 give 6,
                // 8, 11.
                var loaded = Vector128.Create(Unsafe.As<byte, long>(ref Unsafe.Add(ref currentScanStart, i)), 0L).AsByte();
                var sum = Sse2.Add(loaded, carry.AsByte());
                sum = Sse2.Add(sum, Sse2.ShiftLeftLogical128BitLane(sum, 1));
                sum = Sse2.Add(sum, Sse2.ShiftLeftLogical128BitLane(sum, 2));
                sum = Sse2.Add(sum, Sse2.ShiftLeftLogical128BitLane(sum, 4));

                // Only the low 8 bytes are stored. The top byte of the low 64-bit half, which is
                // the last sum, becomes the next carry.
                Unsafe.As<byte, Vector64<byte>>(ref Unsafe.Add(ref MemoryMarshal.GetReference(resultScan), i)) = sum.GetLower();
                carry = Sse2.ShiftRightLogical(sum.AsInt64(), 56).AsInt32();
            }

            // The fewer than 8 bytes left over are finished one at a time.
            for (; i < length; i++)
                resultScan[(int)i] = (byte)(currentScan[(int)i] + resultScan[(int)i - 1]);
            return;
        }

        byte last = previousScan.IsEmpty ? (byte)0 : previousScan[0];
        for (var i = 0; i < length; i++)
        {
            last = (byte)(last + currentScan[i]);
            resultScan[i] = last;
        }
    }

    static void AddAbove(Span<byte> previousScan, Span<byte> currentScan, Span<byte> resultScan, int length)
    {
        // With no row above, the row is rebuilt horizontally, starting from 0.
        if (previousScan.IsEmpty)
        {
            AccumulateLeft(default, currentScan, resultScan, length);
            return;
        }

        if (Avx2.IsSupported)
        {
            // Rounds down to a multiple of 32: 100 bytes give 96 vector bytes and 4 scalar ones.
            int vectorLength = length & -32;
            nint i = 0;
            for (; i < vectorLength; i += 32)
            {
                var currentScanVector = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref MemoryMarshal.GetReference(currentScan), i));
                var previousScanVector = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref MemoryMarshal.GetReference(previousScan), i));

                Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref MemoryMarshal.GetReference(resultScan), i)) = Avx2.Add(currentScanVector, previousScanVector);
            }

            for (; i < length; i++)
                resultScan[(int)i] = (byte)(previousScan[(int)i] + currentScan[(int)i]);
            return;
        }

        for (var i = 0; i < length; i++)
            resultScan[i] = (byte)(previousScan[i] + currentScan[i]);
    }

    static void AddGradient(Span<byte> previousScan, Span<byte> currentScan, Span<byte> resultScan, int length)
    {
        if (previousScan.IsEmpty)
        {
            AccumulateLeft(default, currentScan, resultScan, length);
            return;
        }

        byte topLeft;
        // Starting left and top-left at the first byte above makes byte 0's prediction equal that
        // byte, since a + b - c = b.
        byte left = topLeft = previousScan[0];
        for (var i = 0; i < length; i++)
        {
            byte top = previousScan[i];
            left = (byte)(currentScan[i] + ClampPredict(left, top, topLeft));
            topLeft = top;
            resultScan[i] = left;
        }
    }

    static void ExpandIndices(Span<byte> indices, Span<uint> palette, Span<byte> result, int startRow, int endRow, int width)
    {
        int position = 0;
        for (var row = startRow; row < endRow; row++)
            for (var x = 0; x < width; x++)
            {
                // position indexes both spans from 0 whatever startRow is, so both spans must
                // already begin at startRow.
                result[position] = HighByte((int)palette[indices[position]]);
                position++;
            }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static byte HighByte(int value)
        => (byte)(value >> 8);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static int ClampPredict(byte a, byte b, byte c)
    {
        // Predicts left + top - topLeft clamped to 0..255, and the mask catches anything outside
        // that range. So 200 + 100 - 10 gives 255 and 10 + 20 - 50 gives 0.
        var value = a + b - c;
        if ((value & ~0xFF) != 0)
            return value >= 0 ? 255 : 0;
        return value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static void NarrowToBytes(Span<uint> pixels, Span<byte> result, int length)
    {
        for (var i = 0; i < length; i++)
            result[i] = (byte)(pixels[i] >> 8);
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Image, SourceBuffer and OutputBuffer may be null here.
    /// </summary>
    public void Dispose()
    {
        Image()?.Dispose();
        SourceBuffer()?.Dispose();
        OutputBuffer()?.Dispose();
    }

    #endregion
}
