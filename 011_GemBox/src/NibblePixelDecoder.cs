/*
 * Unpacks pixels stored four bits each into a rectangle of the target buffer, high nibble first.
 * Each nibble is scaled to 0..255 by multiplying by 17, so 15 becomes 255 and 8 becomes 136.
 * sourceIndex runs on across rows, so each row consumes ceil(width / 2) bytes and starts on a byte
 * boundary.
 */
using System;

internal sealed class NibblePixelDecoder<T> : ElementReader<T> where T : unmanaged, IPixel<T>
{
    public NibblePixelDecoder()
    {
    }

    /// <inheritdoc />
    public override void __n8c8e4827f4e22aaccf6daba1(ReadOnlySpan<byte> source, ImageBuffer<T> target, int left,
        int top, int width, int height)
    {
        var sourceIndex = 0;
        var pixel = default(T);
        var vertex = default(VertexInfo);
        int y;
        for (y = top; y < top + height; ++y)
        {
            int x;
            // Stops one short of the row end so that only full pairs are written here; a width of
            // 5 gives two pairs from two bytes.
            for (x = left; x < left + width - 1; x += 2)
            {
                var packed = source[sourceIndex++];
                var high = (byte) (((packed & 0xF0) >> 4) * 17);

                vertex.__n192f45ccb11ea9de4044c37a(high);
                pixel.__n2a1ed05723baede20f681753(vertex);

                target[x, y] = pixel;
                var low = (byte) ((packed & 0x0F) * 17);

                vertex.__n192f45ccb11ea9de4044c37a(low);
                pixel.__n2a1ed05723baede20f681753(vertex);

                target[x + 1, y] = pixel;
            }

            // For an odd width the last byte supplies only its high nibble, and its low nibble is
            // ignored.
            if (width % 2 == 1)
            {
                var last = (byte) (((source[sourceIndex++] & 0xF0) >> 4) * 17);

                vertex.__n192f45ccb11ea9de4044c37a(last);
                pixel.__n2a1ed05723baede20f681753(vertex);

                target[left + width - 1, y] = pixel;
            }
        }
    }
}
