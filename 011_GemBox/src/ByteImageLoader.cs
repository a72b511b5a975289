/// <summary>
/// Fills a rectangle of a pixel grid from packed bytes, four per pixel in source order: each byte
/// is scaled to 0..1 by multiplying with 1/255, the result goes through ColorConverter.wku, and the
/// pixel is stored with alpha set to 1.
/// </summary>
internal sealed class ByteImageLoader<TPixel> : BufferBase<TPixel> where TPixel : unmanaged, IValueKey<TPixel> {
	public ByteImageLoader() : base() {
	}

	public override void ConvertBytes(System.ReadOnlySpan<byte> source, PixelGrid<TPixel> target, int left, int top, int width, int height) {
		int offset;
		int y;
		int x;
		ColorValue color;
		TPixel pixel;
		pixel = default(TPixel);
		offset = 0;
		// offset never resets per row, so source rows must be packed with no padding.
		for (y = top; y < top + height; y++) {
			System.Span<TPixel> row = target.bncc(y).Slice(left, width);
			for (x = 0; x < row.Length; x++) {
				ColorRgba rgba = new ColorRgba(
					source[offset] * 0.003921569f,
					source[offset + 1] * 0.003921569f,
					source[offset + 2] * 0.003921569f,
					source[offset + 3] * 0.003921569f);
				color = ColorConverter.wku(in rgba);
				pixel.__nb4f2c0e5ffe6ee6741a751a1(new System.Numerics.Vector4(color.azrv, color.azrw, color.azrx, 1f));
				row[x] = pixel;
				offset += 4;
			}
		}
	}
}
