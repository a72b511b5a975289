internal sealed partial class RowConverter<T0> : BufferBase<T0> where T0 : unmanaged, IValueKey<T0> {
    public RowConverter(Sampler palette) {
        this.sampler = palette;
    }

    /// <summary>
    /// Each row takes three bytes per pixel from a running offset, with no row padding: width 4 and
    /// height 2 read 12 bytes per row, 24 in total.
    /// </summary>
    public override void UnpackRows(System.ReadOnlySpan<byte> source, PixelGrid<T0> target, int x, int y, int width, int height) {
        int sourceIdx = 0;

        for (int row = y; row < y + height; row++) {
            var targetSpan = target.GetRow(row).Slice(x, width);
            int byteCount = targetSpan.Length * 3;

            PixelOps<T0>.Instance.FromRgb24Bytes(this.sampler, source.Slice(sourceIdx, byteCount), targetSpan, targetSpan.Length);

            sourceIdx += byteCount;
        }
    }
}
