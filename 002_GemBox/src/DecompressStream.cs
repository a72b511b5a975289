/*
 * Reverses PNG-style per-row filtering on a stream of rows. Each row starts with a filter-type
 * byte followed by bytesPerLine filtered bytes. TryFillSegment reads one row, undoes the filter
 * using the left neighbour and the previous row, and exposes the bytes after the filter byte as
 * the segment the base stream reads from. The two static helpers decode a buffer in place, writing
 * rows either packed together or at their original stride.
 */
using System;
using System.Diagnostics;

internal sealed class DecompressStream : SegmentedStream {
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    readonly int bitesPerPixel, bytesPerLine;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    byte [] currentLine;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    byte [] prevLine;

    public DecompressStream (int components, int bitesPerComponent, int width, System.IO.Stream underLyingStream, bool isImageMask = false)
        : base (underLyingStream, isImageMask) {
        // Distance in bytes back to the same component of the left pixel, rounded up. For 3
        // components at 8 bits this is 3. For 1 component at 1 bit it is 1.
        bitesPerPixel = (components * bitesPerComponent + 7) / 8;
        // For example, 3 components, 8 bits and width 10 give 30 bytes. The buffers add one byte
        // for the filter type.
        bytesPerLine = (components * bitesPerComponent * width + 7) / 8;
        currentLine = new byte[1 + bytesPerLine];
        prevLine = new byte[1 + bytesPerLine];
    }

    public static void DecodeRowsCompact (byte [] data, int srcOffset, int width, int height, int components, int bitesPerComponent) {
        int len = components * (bitesPerComponent / 8) * width;
        int lineLen = 1 + len;

        using DecompressStream p = new (components, bitesPerComponent, width, new System.IO.MemoryStream (data, srcOffset, lineLen * height));

        for (int i = 0; i < height; i++) {
            // Output is written into the same array the input rows are read from. Rows are packed
            // at a stride of len, so the filter bytes are dropped.
            p.Read (data, srcOffset, len);
            srcOffset += len;
        }
    }

    public static void DecodeRowsPadded (byte [] data, int srcOffset, int width, int height, int components, int bitesPerComponent) {
        int pixelBytes = components * (bitesPerComponent / 8) * width;
        int lineLen = 1 + pixelBytes;

        using DecompressStream p = new (components, bitesPerComponent, width, new System.IO.MemoryStream (data, srcOffset, lineLen * height));

        for (int i = 0; i < height; i++) {
            p.Read (data, srcOffset, pixelBytes);
            // Output keeps the input stride of lineLen. Each decoded row therefore starts where
            // its filter byte was, and the last byte of each stride is left unchanged.
            srcOffset += lineLen;
        }
    }

    protected override bool TryFillSegment () {
        // After the swap, prevLine holds the previously decoded row. Before the first row it is
        // all zeros, as a zero row above the image requires.
        byte [] tmp = prevLine;
        prevLine = currentLine;
        currentLine = tmp;

        int length = 0, bytesRead;

        do
            length += bytesRead = GetBaseStream ().Read (currentLine, length, currentLine.Length - length);
        while (bytesRead > 0 && length < currentLine.Length);

        // No bytes means end of data, signalled by an empty segment and false.
        if (0 == length) {
            SetSegment (new ArraySegment<byte> ());
            return false;
        }

        // A short final row is zero-filled so the filters read no stale bytes.
        if (length < currentLine.Length)
            Array.Clear (currentLine, length, currentLine.Length - length);

        // A filter value not listed leaves the row as read.
        switch ((PngFilterType) currentLine [0]) {
            case PngFilterType.Sub:
                // The first pixel has no left neighbour, so it stays as is.
                for (int i = bitesPerPixel + 1; i < currentLine.Length; i++)
                    currentLine [i] += currentLine [i - bitesPerPixel];

                break;
            case PngFilterType.Up:
                for (int i = 1; i < currentLine.Length; i++)
                    currentLine [i] += prevLine [i];

                break;
            case PngFilterType.Average:
                for (int i = 1; i < bitesPerPixel + 1; i++)
                    currentLine [i] += (byte) (prevLine [i] >> 1);

                // The addition is done in int before the shift, so (left + up) >> 1 cannot
                // overflow a byte. For the first pixel the left value is treated as zero.
                for (int i = bitesPerPixel + 1; i < currentLine.Length; i++)
                    currentLine [i] += (byte) (currentLine [i - bitesPerPixel] + prevLine [i] >> 1);

                break;
            case PngFilterType.Paeth:
                // With left and upper-left both zero, the predictor always returns the byte above.
                // So the first pixel just adds prevLine.
                for (int i = 1; i < bitesPerPixel + 1; i++)
                    currentLine [i] += prevLine [i];

                for (int i = bitesPerPixel + 1; i < currentLine.Length; i++)
                    currentLine [i] += PaethPredictor (currentLine [i - bitesPerPixel], prevLine [i], prevLine [i - bitesPerPixel]);

                break;
            case PngFilterType.None:
                break;
        }

        SetSegment (new ArraySegment<byte> (currentLine, 1, bytesPerLine));
        return true;
    }

    /// <summary>
    /// Picks whichever of left, up or upper-left is closest to left + up - upperLeft, preferring a,
    /// then b, on ties. For a=10, b=20, c=15: p=15, pa=5, pb=5, pc=0, so c is returned.
    /// </summary>
    internal static byte PaethPredictor (byte a, byte b, byte c) {
        int p = a + b - c;
        int pa = Math.Abs (p - a);
        int pb = Math.Abs (p - b);
        int pc = Math.Abs (p - c);
        if (pa <= pb && pa <= pc) {
            return a;
        }
        if (pb <= pc) {
            return b;
        }
        return c;
    }
}
