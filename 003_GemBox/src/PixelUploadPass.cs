internal sealed partial class PixelUploadPass<T0> : CopyPass<T0> where T0 : unmanaged, IPixelFormat<T0> {
    public PixelUploadPass(IRenderContext context) {
        renderContext = context;
    }

    /// <summary>
    /// Copies a packed byte block into the width-by-height rectangle at (x, y), one buffer row at a
    /// time.
    /// </summary>
    public override void UploadRows(System.ReadOnlySpan<byte> source, PixelBuffer<T0> buffer, int x, int y, int width, int height) {
        int offset = 0;

        for (int row = y; row < y + height; row++) {
            System.Span<T0> pixels = buffer.bhfm(row).Slice(x, width);
            // The source holds three bytes per pixel with no row padding, so a width of 4 reads 12
            // bytes per row.
            int byteCount = pixels.Length * 3;
            PixelCopier<T0>.dfdz.cdsu(renderContext, source.Slice(offset, byteCount), pixels, pixels.Length);
            offset += byteCount;
        }
    }
}
