/*
 * Decodes 1-bit-per-pixel data into a pixel buffer. Each bit picks one of two fixed colours, with
 * the most significant bit as the leftmost pixel.
 */
using System;

sealed class MonochromeBitmapReader<TColor> : PixelReaderBase<TColor> where TColor : unmanaged, IPixel<TColor>
{
    public MonochromeBitmapReader()
    {
    }

    public override void DecodeRows(ReadOnlySpan<byte> a, PixelBuffer2<TColor> b, int c, int d, int e, int f)
    {
        var p = default(TColor);
        // k is not reset between rows, so every row uses ceil(width/8) bytes and starts on a fresh
        // byte.
        var k = 0;
        var set = ColorValue3.cibu;
        var clear = ColorValue3.cihc;

        for (var y = d; y < d + f; y++)
        {
            for (var x = c; x < c + e; x += 8)
            {
                var m = a[k++];
                // n clamps the last byte of a row. With width 10, the first byte gives 8 pixels,
                // the second gives 2, and its low 6 bits are skipped.
                var n = Math.Min(c + e - x, 8);

                for (var h = 0; h < n; h++)
                {
                    var bit = (m >> (7 - h)) & 1;

                    // A zero bit writes the clear colour and a one bit writes the set colour.
                    p.__n3bca27815d8f12fc3d59203e((hdk)(bit == 0 ? clear : set));
                    b[x + h, y] = p;
                }
            }
        }
    }
}
