/*
 * Applies PNG row filters to raw scanlines written through the RowBufferStream base. Incoming
 * bytes land in currentRow through SetBuffer. ApplyFilter prefixes the filter type byte, writes
 * the filtered row to the underlying stream, then swaps currentRow and previousRow so the next row
 * can refer to this one. ResetFrom zero-fills the rest of a partial row and flushes it. The static
 * helpers filter a buffer of type-prefixed rows in place.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class PngFilterStream : RowBufferStream
{

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int bytesPerPixel;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] filteredRow;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PngFilterType filterType;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] currentRow;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] previousRow;

    public PngFilterStream(PngFilterType filterType, int channels, int bitsPerChannel, int width, Stream stream, bool leaveOpen = false)
        : base(stream, leaveOpen)
    {
        this.filterType = filterType;
        bytesPerPixel = (channels * bitsPerChannel + 7) / 8;
        // Example: 3 channels at 8 bits and width 10 gives 30 bytes; 1 channel at 1 bit and width
        // 10 gives 17/8 = 2.
        int rowLength = (channels * bitsPerChannel * width + 7) / 8;
        filteredRow = new byte[1 + rowLength];
        currentRow = new byte[rowLength];
        previousRow = new byte[rowLength];
        SetBuffer(new ArraySegment<byte>(currentRow));
    }

    public static void EncodeRows(byte[] data, int offset, int width, int height, int channels, int bitsPerChannel)
    {
        int rowLength = (channels * bitsPerChannel * width + 7) / 8;
        int stride = 1 + rowLength;
        // The MemoryStream wraps the same array over exactly stride*height bytes from offset, so
        // filtered rows are written back into data over the rows they came from.
        PngFilterStream filter = new PngFilterStream(PngFilterType.Adaptive, channels, bitsPerChannel, width, new MemoryStream(data, offset, stride * height));
        try
        {
            for (int i = 0; i < height; i++)
            {
                // Each row's leading byte selects its filter. The offset then steps past that byte
                // and the row's pixel bytes are written.
                filter.filterType = (PngFilterType)data[offset];
                offset++;
                filter.Write(data, offset, rowLength);
                offset += rowLength;
            }
        }
        finally
        {
            filter.Dispose();
        }
    }

    /// <summary>
    /// Follows the same steps as EncodeRows.
    /// </summary>
    public static void EncodeRowsDuplicate(byte[] data, int offset, int width, int height, int channels, int bitsPerChannel)
    {
        int rowLength = (channels * bitsPerChannel * width + 7) / 8;
        int stride = 1 + rowLength;
        PngFilterStream filter = new PngFilterStream(PngFilterType.Adaptive, channels, bitsPerChannel, width, new MemoryStream(data, offset, stride * height));
        try
        {
            for (int i = 0; i < height; i++)
            {
                filter.filterType = (PngFilterType)data[offset];
                offset++;
                filter.Write(data, offset, rowLength);
                offset += rowLength;
            }
        }
        finally
        {
            filter.Dispose();
        }
    }

    protected override void ApplyFilter()
    {
        // The type byte goes first. The Paeth branch rewrites it, so any unrecognised type is
        // emitted and encoded as Paeth.
        filteredRow[0] = (byte)filterType;
        switch (filterType)
        {
            case PngFilterType.None:
                {
                    for (int i = 0; i < currentRow.Length; i++)
                    {
                        filteredRow[i + 1] = currentRow[i];
                    }
                    break;
                }
            case PngFilterType.Sub:
                {
                    // The first pixel's bytes have no left neighbour and are copied as they are.
                    // Later bytes subtract the byte one pixel to the left, wrapping modulo 256;
                    // for example, 10 minus 250 stores 16.
                    for (int i = 0; i < bytesPerPixel; i++)
                    {
                        filteredRow[i + 1] = currentRow[i];
                    }
                    int j;
                    for (j = bytesPerPixel; j < currentRow.Length; j++)
                    {
                        filteredRow[j + 1] = (byte)(currentRow[j] - currentRow[j - bytesPerPixel]);
                    }
                    break;
                }
            case PngFilterType.Up:
                {
                    int j;
                    for (j = 0; j < currentRow.Length; j++)
                    {
                        filteredRow[j + 1] = (byte)(currentRow[j] - previousRow[j]);
                    }
                    break;
                }
            case PngFilterType.Average:
                {
                    for (int i = 0; i < bytesPerPixel; i++)
                    {
                        // For the first pixel the left neighbour counts as zero, so only half the
                        // byte above, rounded down, is subtracted.
                        filteredRow[i + 1] = (byte)(currentRow[i] - (previousRow[i] >> 1));
                    }
                    int j;
                    for (j = bytesPerPixel; j < currentRow.Length; j++)
                    {
                        // Precedence makes this (left + above) >> 1. The sum is computed as int,
                        // so it does not wrap; left 200 and above 100 give a prediction of 150.
                        filteredRow[j + 1] = (byte)(currentRow[j] - (currentRow[j - bytesPerPixel] + previousRow[j] >> 1));
                    }
                    break;
                }
            case PngFilterType.Paeth:
            default:
                {
                    filteredRow[0] = (byte)PngFilterType.Paeth;
                    int j;
                    for (j = 0; j < bytesPerPixel; j++)
                    {
                        // With left and upper-left both zero, the Paeth predictor reduces to the
                        // byte above, so these bytes match the Up filter.
                        filteredRow[j + 1] = (byte)(currentRow[j] - previousRow[j]);
                    }
                    int k;
                    for (k = bytesPerPixel; k < currentRow.Length; k++)
                    {
                        filteredRow[k + 1] = (byte)(currentRow[k] - PngMath.PaethPredictor(currentRow[k - bytesPerPixel], previousRow[k], previousRow[k - bytesPerPixel]));
                    }
                    break;
                }
        }
        // Swapping reuses both buffers. The row just written becomes previousRow, and the older
        // array becomes currentRow, which SetBuffer hands back to the base to be filled.
        BinaryIO.WriteBytes(GetBaseStream(), filteredRow);
        TextHelpers.Swap(ref previousRow, ref currentRow);
        SetBuffer(new ArraySegment<byte>(currentRow));
    }

    protected override void ResetFrom(int start)
    {
        // Zeroes the unfilled tail so stale bytes left in the recycled buffer are not emitted,
        // then filters and writes the row.
        for (int i = start; i < currentRow.Length; i++)
        {
            currentRow[i] = 0;
        }
        ApplyFilter();
    }

}
