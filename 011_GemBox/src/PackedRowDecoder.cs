/*
 * Decodes a rectangle of tightly packed single-channel samples into grey, opaque pixels, reading
 * bitDepth bits per pixel and scaling each sample by the largest value that depth allows.
 */
using System;
using System.Numerics;

internal sealed partial class PackedRowDecoder<TPixel> : ElementReader<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
    #region Constructors and Finalizers

    public PackedRowDecoder(ChannelDepths colorMaskInfo) {
        bitDepth = colorMaskInfo.RedBits;
        // With 4 bits, maxValue is 15, so sample 15 maps to 1.0.
        maxValue = (1 << bitDepth) - 1f;
    }

    #endregion

    #region Methods

    public override void Decode(ReadOnlySpan<byte> data, ImageBuffer<TPixel> buffer, int left, int top, int width, int height) {
        TPixel pixel = default(TPixel);
        BitReader3 reader = new BitReader3(data);

        for (int y = top; y < top + height; y++) {
            Span<TPixel> row = buffer.GetRowSpan(y).Slice(left, width);

            for (int x = 0; x < row.Length; x++) {
                float value = reader.ReadBits(bitDepth) / maxValue;
                // Red, green and blue get the same normalized value, and alpha is fixed at 1.
                pixel.FromVector4(new Vector4(value, value, value, 1f));
                row[x] = pixel;
            }

            // Each row starts on a byte boundary.
            reader.AlignToByte();
        }
    }

    #endregion
}
