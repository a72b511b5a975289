/// <summary>
/// Decodes packed 4-byte pixels into a rectangle of an image buffer. Each byte is scaled by 1/255,
/// and the four values pass through ColorConverter3 as one color. The result is stored with alpha
/// forced to 1. Source bytes are read contiguously with no row padding, so the region needs width ×
/// height × 4 bytes.
/// </summary>
internal sealed class ByteColorDecoder<T> : PixelReaderBase<T> where T : unmanaged, IPixel<T> {
    public ByteColorDecoder() {
    }
    public override void Decode(System.ReadOnlySpan<byte> source, ImageBuffer<T> destination, int x, int y, int width, int height) {
        int num = 0;
        T val = default(T);
        for (int i = y; i < y + height; i++) {
            System.Span<T> span = destination.GetRowSpan(i).Slice(x, width);
            for (int j = 0; j < span.Length; j++) {
                // A byte of 255 gives 1.0 and a byte of 128 gives about 0.502.
                NormalizedColor color = new NormalizedColor(source[num] * 0.003921569f, source[num + 1] * 0.003921569f, source[num + 2] * 0.003921569f, source[num + 3] * 0.003921569f);
                RenderModePresets rgb = ColorConverter3.Convert(in color);
                val.FromRgbaVector(new System.Numerics.Vector4(rgb.Red, rgb.Green, rgb.Blue, 1f));
                span[j] = val;
                num += 4;
            }
        }
    }
}
