/*
 * Encodes an image one 8 by 8 block at a time into three channel fields. The 64-pixel span and the
 * ftl sample buffer are allocated once in the constructor and reused by every Encode call. Encode
 * copies the block at (x, y) out of the frame, turns its pixels into samples through auxf, then
 * splits the samples into the three channels along one of two paths chosen by gkd.bduq().
 */
using System;
using System.Runtime.InteropServices;

internal ref partial struct BlockEncoder<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    private dsk firstChannel;
    private dsk secondChannel;
    private dsk thirdChannel;
    private dzc converter;
    private Span<TPixel> pixels;
    private Span<ftl> samples;
    private ColorSpace3 imageSize;

    public BlockEncoder(ImageSource4<TPixel> source)
    {
        firstChannel = default;
        secondChannel = default;
        thirdChannel = default;
        pixels = new TPixel[64].AsSpan();
        samples = MemoryMarshal.Cast<byte, ftl>(new byte[192 + gkd.bdur()].AsSpan());
        imageSize = new ColorSpace3(source.acwp(), source.acwr());
        auxf = ConfigurationHelper.xja(source);
        // The converter is left default when gkd.bduq() is true, because Encode then takes the
        // gkd.bduu path and never uses it.
        converter = gkd.bduq() ? default : dzc.anxg();
    }

    private static ColorSpace3 GetBlockSize()
    {
        return new ColorSpace3(8, 8);
    }

    public void Encode(int x, int y, ref fav<TPixel> frame)
    {
        // The block is read with the full image size alongside its 8 by 8 size and its origin (x,
        // y).
        ftw<TPixel>.bacu(frame, pixels, new IntPoint(x, y), GetBlockSize(), imageSize);
        axi<TPixel>.bqmy.__n345cdcb3d38ae47ee21745ae(auxf, pixels, samples);

        if (gkd.bduq())
        {
            gkd.bduu(samples, ref firstChannel, ref secondChannel, ref thirdChannel);
            return;
        }

        converter.anxk(samples, ref firstChannel, ref secondChannel, ref thirdChannel);
    }
}
