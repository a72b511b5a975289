internal sealed partial class FloatVector4Decoder<T0> : PixelReaderBase<T0> where T0 : unmanaged, IPixel<T0> {
    /// <summary>
    /// Decides once, for the life of the decoder, whether each 4-byte float in the source is
    /// big-endian.
    /// </summary>
    public FloatVector4Decoder(bool isBigEndian) {
        bigEndian = isBigEndian;
    }
    public override void Decode(System.ReadOnlySpan<byte> source, ImageBuffer<T0> destination, int x, int y, int width, int height) {
        // This offset runs through the source without resetting at each row, so rows must be
        // packed back to back. Each pixel takes 16 bytes, so a 3×2 region needs 96 bytes.
        int num = 0;
        // One scratch buffer is reused for every float, because BitConverter.ToSingle reads from
        // an array.
        byte[] array = new byte[4];
        T0 val = default(T0);
        val.FromVector4(ColorSpaceSettings.GetDefault());
        for (int i = y; i < y + height; i++) {
            // Only columns x through x+width-1 of row i are written; the rest of the row is left
            // unchanged.
            System.Span<T0> span = destination.GetRowSpan(i).Slice(x, width);
            if (bigEndian) {
                for (int j = 0; j < span.Length; j++) {
                    source.Slice(num, 4).CopyTo((System.Span<byte>)array);
                    // Reversing the four bytes puts big-endian data into the order
                    // BitConverter.ToSingle reads on a little-endian machine.
                    System.Array.Reverse<byte>(array);
                    float num2 = System.BitConverter.ToSingle(array, 0);
                    num += 4;
                    source.Slice(num, 4).CopyTo((System.Span<byte>)array);
                    System.Array.Reverse<byte>(array);
                    float num3 = System.BitConverter.ToSingle(array, 0);
                    num += 4;
                    source.Slice(num, 4).CopyTo((System.Span<byte>)array);
                    System.Array.Reverse<byte>(array);
                    float num4 = System.BitConverter.ToSingle(array, 0);
                    num += 4;
                    source.Slice(num, 4).CopyTo((System.Span<byte>)array);
                    System.Array.Reverse<byte>(array);
                    float num5 = System.BitConverter.ToSingle(array, 0);
                    num += 4;
                    // The four floats go to FromVector4 in stream order as X, Y, Z and W, with no
                    // scaling or clamping here.
                    System.Numerics.Vector4 vector = new System.Numerics.Vector4(num2, num3, num4, num5);
                    val.FromVector4(vector);
                    span[j] = val;
                }
            } else {
                for (int k = 0; k < span.Length; k++) {
                    // Little-endian path: the bytes are read as they are, with no reversal.
                    source.Slice(num, 4).CopyTo((System.Span<byte>)array);
                    float num6 = System.BitConverter.ToSingle(array, 0);
                    num += 4;
                    source.Slice(num, 4).CopyTo((System.Span<byte>)array);
                    float num7 = System.BitConverter.ToSingle(array, 0);
                    num += 4;
                    source.Slice(num, 4).CopyTo((System.Span<byte>)array);
                    float num8 = System.BitConverter.ToSingle(array, 0);
                    num += 4;
                    source.Slice(num, 4).CopyTo((System.Span<byte>)array);
                    float num9 = System.BitConverter.ToSingle(array, 0);
                    num += 4;
                    System.Numerics.Vector4 vector2 = new System.Numerics.Vector4(num6, num7, num8, num9);
                    val.FromVector4(vector2);
                    span[k] = val;
                }
            }
        }
    }
}
