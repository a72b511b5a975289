/// <summary>
/// Expands packed 4-bit gray samples into pixels of a target rectangle, two per byte with the high
/// nibble first, multiplying each nibble by 17 so that 0 to 15 becomes 0 to 255. Each row starts on
/// a fresh byte, so an odd width uses a whole byte for the last pixel.
/// </summary>
internal sealed class NibbleUnpacker<T0> : BufferBase<T0> where T0 : unmanaged, IValueKey<T0> {
    public NibbleUnpacker() {

    }

    public override void UnpackRows(System.ReadOnlySpan<byte> source, PixelGrid<T0> target, int x, int y, int width, int height) {
        T0 pixel = default;
        int sourceIdx = 0;
        var gray = new Gray8();

        bool isOdd = (width & 1) == 1;

        for (int row = y; row < y + height; row++) {
            for (int column = x; column < x + width - 1; column += 2) {
                byte packed = source[sourceIdx++];
                // For packed 0xA3, the high nibble 10 becomes 170 and the low nibble 3 becomes 51.
                byte high = (byte)(((packed & 0xF0) >> 4) * 17);

                gray.SetValue(high);
                pixel.FromGray(gray);
                target[column, row] = pixel;

                byte low = (byte)((packed & 0x0F) * 17);

                gray.SetValue(low);
                pixel.FromGray(gray);
                target[column + 1, row] = pixel;
            }

            // On an odd width the last pixel uses only the high nibble, and the low nibble of that
            // byte is skipped.
            if (isOdd) {
                byte last = (byte)(((source[sourceIdx++] & 0xF0) >> 4) * 17);

                gray.SetValue(last);
                pixel.FromGray(gray);
                target[x + width - 1, row] = pixel;
            }
        }
    }
}
