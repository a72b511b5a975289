/*
 * Decodes pixels stored as three 32-bit floats (red, green, blue) into a rectangle of a pixel
 * view, setting alpha to 1 for each pixel.
 */
using System;
using System.Buffers.Binary;
using System.Numerics;
internal sealed class Vector4Decoder<TPixel> : brj<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
    /// <summary>
    /// When true, reads are big-endian; when false, BitConverter reads in the machine's byte order.
    /// </summary>
    private readonly bool bigEndian;
    public Vector4Decoder(bool bigEndian) {
        this.bigEndian = bigEndian;
    }
    public override void ReadVectors(System.ReadOnlySpan<byte> source, PixelMemoryView<TPixel> target, int left, int top, int width, int height) {
        TPixel pixel = default(TPixel);
        pixel.__n59e75d01ba2f6bbc3b76b340(atj.qdf());
        int offset = 0;
        for (int row = top; row < top + height; row++) {
            System.Span<TPixel> pixels = target.kvx(row).Slice(left, width);
            for (int i = 0; i < pixels.Length; i++) {
                float red = ReadSingle(source.Slice(offset, 4));
                float green = ReadSingle(source.Slice(offset + 4, 4));
                float blue = ReadSingle(source.Slice(offset + 8, 4));
                // Each pixel takes 12 bytes, and rows follow each other without padding, so a
                // 2-pixel-wide row uses 24 bytes.
                offset += 12;
                pixel.__n59e75d01ba2f6bbc3b76b340(new System.Numerics.Vector4(red, green, blue, 1f));
                // pixel is a reused local; its value is copied into the span, so reusing it leaves
                // earlier pixels unchanged.
                pixels[i] = pixel;
            }
        }
    }
    private float ReadSingle(System.ReadOnlySpan<byte> bytes) {
        return bigEndian ? BinaryPrimitives.ReadSingleBigEndian(bytes) : System.BitConverter.ToSingle(bytes);
    }
}
