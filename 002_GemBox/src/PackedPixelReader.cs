/*
 * Decodes packed RGB pixels of a fixed bit width per channel into a rectangle of an image buffer,
 * one row at a time. Each channel is scaled to 0–1 by its maximum value, and every pixel is fully
 * opaque.
 */
using System;
using System.Numerics;

internal sealed partial class PackedPixelReader<T> : PixelReaderBase<T> where T : unmanaged, IPixel<T> {
    public PackedPixelReader(ShortQuad bits) {
        redBits = bits.First;
        greenBits = bits.Second;
        blueBits = bits.Third;
        // Maximum raw value per channel, 2^bits − 1; for example, 5 bits gives 31, so the raw
        // value 31 becomes 1.0.
        redScale = (1 << redBits) - 1f;
        greenScale = (1 << greenBits) - 1f;
        blueScale = (1 << blueBits) - 1f;
    }

    public override void ReadPixels(ReadOnlySpan<byte> source, ImageBuffer<T> buffer, int x, int y, int width, int height) {
        // A single scratch pixel is filled and then copied into each slot; T is an unmanaged
        // struct, so each assignment copies it.
        T pixel = default(T);
        BitReader reader = new BitReader(source);
        for (int row = y; row < y + height; row++) {
            Span<T> pixels = buffer.GetRowSpan(row).Slice(x, width);
            for (int column = 0; column < pixels.Length; column++) {
                float red = reader.ReadBits(redBits) / redScale;
                float green = reader.ReadBits(greenBits) / greenScale;
                float blue = reader.ReadBits(blueBits) / blueScale;
                pixel.FromVector4(new Vector4(red, green, blue, 1f));
                pixels[column] = pixel;
            }
            // Rows start on byte boundaries. For example, at 5 bits per channel a 3-pixel row uses
            // 45 bits and is padded to 6 bytes.
            reader.AlignToByte();
        }
    }
}
