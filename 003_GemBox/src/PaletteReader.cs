/*
 * Decodes indexed pixels through a colour table. The table is built once from 16-bit channel
 * arrays sized 2^bitsPerIndex. Then each index of bitsPerIndex bits read from the input is
 * replaced by its table colour.
 */
using System;

internal sealed partial class PaletteReader<TColor> : PixelReaderBase<TColor>
    where TColor : unmanaged, IPixel<TColor>
{
    public PaletteReader(fim a, ushort[] b)
    {
        bitsPerIndex = a.bauy;

        // With 4 bits per index the table has 16 entries, so b must hold at least 48 values.
        var c = 1 << bitsPerIndex;
        palette = BuildPalette(b, c);
    }

    public override void DecodeRows(ReadOnlySpan<byte> a, PixelBuffer2<TColor> b, int c, int d, int e, int f)
    {
        var g = new ByteSpanReader(a);

        for (var h = d; h < d + f; h++)
        {
            var i = b.cfkg(h);
            Span<TColor> j = i.Slice(c, e);

            for (var k = 0; k < j.Length; k++)
            {
                var l = g.anwv(bitsPerIndex);

                j[k] = palette[l];
            }

            // This runs once per row after all of the row's indices have been read.
            g.CommitPending();
        }
    }

    private static TColor[] BuildPalette(ushort[] a, int b)
    {
        var c = new TColor[b];

        var d = b;
        // b holds three consecutive blocks of length b. Entry i takes a[i], a[b+i] and a[2b+i] as
        // the first three vector components.
        var e = b * 2;

        for (var i = 0; i < c.Length; i++)
        {
            // Dividing by 65535 maps 0..65535 to 0..1, so 65535 becomes 1.0. Alpha is always 1.
            var f = a[i] / 65535.0f;
            var g = a[d + i] / 65535.0f;
            var h = a[e + i] / 65535.0f;

            c[i].__n225793bbf12e567a274006f8(new System.Numerics.Vector4(f, g, h, 1.0f));
        }

        return c;
    }
}
