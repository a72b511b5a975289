/// <summary>
/// Rearranges a block of width × height pixels stored as unpadded rows of pixelSize-byte items.
/// Whole pixels move, and the bytes inside each pixel keep their order. The in-place methods mirror
/// the block within each row, across rows, or both. The copy methods write a rotated copy into a
/// target laid out as width rows of height pixels. The mirrored copies then run an in-place method
/// on that target with width and height swapped.
/// </summary>
internal static class ByteBlockReversal
{
    /// <param name="data">source data array</param>
    /// <param name="offset">start offset</param>
    /// <param name="width">width</param>
    /// <param name="height">height</param>
    /// <param name="pixelSize">bytes per item</param>
    public static void ReverseRowsInPlace(byte[] data, int offset, int width, int height, int pixelSize)
    {
        // mirror walks each row back from its last pixel while offset walks forward. The inner
        // loop adds pixelSize, and mirrorBack subtracts two pixels. Example: width 3, pixelSize 1,
        // row [a b c] becomes [c b a], and the middle pixel is never touched.
        int mirror = offset + (width - 1) * pixelSize;
        int halfWidth = width / 2;
        // offsetStep skips the unswapped second half of the row, including an odd middle pixel.
        // mirrorStep carries mirror from the row's middle to the last pixel of the next row.
        int offsetStep = (halfWidth + width % 2) * pixelSize;
        int mirrorStep = (halfWidth + width) * pixelSize;
        int mirrorBack = -2 * pixelSize;

        for (int j = 0; j < height; j++, offset += offsetStep, mirror += mirrorStep)
        {
            for (int i = 0; i < halfWidth; i++, mirror += mirrorBack)
            {
                for (int k = 0; k < pixelSize; k++, offset++, mirror++)
                {
                    Swap(ref data[offset], ref data[mirror]);
                }
            }
        }
    }

    /// <param name="data">source data array</param>
    /// <param name="offset">start offset</param>
    /// <param name="width">width</param>
    /// <param name="height">height</param>
    /// <param name="pixelSize">bytes per item</param>
    public static void ReverseColumnsInPlace(byte[] data, int offset, int width, int height, int pixelSize)
    {
        // Whole rows of width * pixelSize bytes are swapped, first with last, and mirror moves up
        // one row per pass. With an odd height the middle row stays in place.
        int mirror = offset + width * (height - 1) * pixelSize;
        int halfHeight = height / 2;
        int mirrorStep = -2 * width * pixelSize;

        for (int j = 0; j < halfHeight; j++, mirror += mirrorStep)
        {
            for (int i = 0; i < width; i++)
            {
                for (int k = 0; k < pixelSize; k++, offset++, mirror++)
                {
                    Swap(ref data[offset], ref data[mirror]);
                }
            }
        }
    }

    public static void FlipInPlace(byte[] data, int offset, int width, int height, int pixelSize)
    {
        ReverseRowsInPlace(data, offset, width, height, pixelSize);
        ReverseColumnsInPlace(data, offset, width, height, pixelSize);
    }

    /// <param name="source">source data array</param>
    /// <param name="sourceOffset">source start offset</param>
    /// <param name="target">target data array</param>
    /// <param name="targetOffset">target start offset</param>
    /// <param name="pixelSize">bytes per item</param>
    /// <param name="width">width</param>
    /// <param name="height">height</param>
    public static void CopyRowsReversed(byte[] source, int sourceOffset, byte[] target, int targetOffset, int pixelSize, int width, int height)
    {
        // Source row y, column x goes to target row x, column height - 1 - y. The inner loop plus
        // step advance exactly one target row per pixel. Example: width 2, height 3, source [a
        // b][c d][e f] gives [e c a][f d b].
        int start = targetOffset;
        int last = height - 1;
        int step = last * pixelSize;

        for (int y = 0; y < height; y++)
        {
            targetOffset = start + (last - y) * pixelSize;

            for (int x = 0; x < width; x++, targetOffset += step)
            {
                for (int k = 0; k < pixelSize; k++, sourceOffset++, targetOffset++)
                {
                    target[targetOffset] = source[sourceOffset];
                }
            }
        }
    }

    /// <param name="source">source data array</param>
    /// <param name="sourceOffset">source start offset</param>
    /// <param name="target">target data array</param>
    /// <param name="targetOffset">target start offset</param>
    /// <param name="pixelSize">bytes per item</param>
    /// <param name="width">width</param>
    /// <param name="height">height</param>
    public static void CopyColumnsReversed(byte[] source, int sourceOffset, byte[] target, int targetOffset, int pixelSize, int width, int height)
    {
        // Source row y, column x goes to target row width - 1 - x, column y. The same 2×3 source
        // [a b][c d][e f] gives [b d f][a c e].
        int start = targetOffset;
        int lastRow = (width - 1) * height;
        int step = -(height + 1) * pixelSize;

        for (int y = 0; y < height; y++)
        {
            targetOffset = start + (lastRow + y) * pixelSize;

            for (int x = 0; x < width; x++, targetOffset += step)
            {
                for (int k = 0; k < pixelSize; k++, sourceOffset++, targetOffset++)
                {
                    target[targetOffset] = source[sourceOffset];
                }
            }
        }
    }

    public static void CopyMirroredRows(byte[] source, int sourceOffset, byte[] target, int targetOffset, int pixelSize, int width, int height)
    {
        // Reversing each target row turns the rotated copy into a transpose, so the example yields
        // [a c e][b d f].
        CopyRowsReversed(source, sourceOffset, target, targetOffset, pixelSize, width, height);
        ReverseRowsInPlace(target, targetOffset, height, width, pixelSize);
    }

    public static void CopyMirroredColumns(byte[] source, int sourceOffset, byte[] target, int targetOffset, int pixelSize, int width, int height)
    {
        // Reversing the order of the target rows instead yields [f d b][e c a] for the same
        // example.
        CopyRowsReversed(source, sourceOffset, target, targetOffset, pixelSize, width, height);
        ReverseColumnsInPlace(target, targetOffset, height, width, pixelSize);
    }

    private static void Swap(ref byte first, ref byte second)
    {
        byte temp = first;
        first = second;
        second = temp;
    }
}
