/*
 * Keeps the red, green and blue bit widths from a ShortQuad, plus each channel's maximum value,
 * 2^bits − 1; for example, 6 bits gives 63.
 */
using System.Numerics;

internal sealed partial class PackedPixelWriter<T> : PixelWriterBase<T> where T : unmanaged, IPixel<T> {
    public PackedPixelWriter(ShortQuad bits) {
        writerRedBits = bits.First;
        writerGreenBits = bits.Second;
        writerBlueBits = bits.Third;
        writerRedScale = (1 << writerRedBits) - 1f;
        writerGreenScale = (1 << writerGreenBits) - 1f;
        writerBlueScale = (1 << writerBlueBits) - 1f;
    }
}
