/// <summary>
/// Scales the alpha channel of a BGRA32 buffer in place by a fixed factor, rounding to nearest. It
/// reports Bgra32 and 32 bits per pixel, so every pixel is four bytes.
/// </summary>
internal sealed class AlphaScaler : DecodeHints {
    private readonly double factor;

    public AlphaScaler(double factor) {
        this.factor = factor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override DecodeOptions GetPixelFormat() {
        return DecodeOptions.Bgra32;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override int GetBitsPerPixel() {
        return 32;
    }

    public override void ScaleAlpha(byte[] pixels, int offset, int width, int height) {
        // Alpha is the fourth byte of each pixel, so the index starts at offset+3 and steps by 4.
        // With factor 0.5 and alpha 255, 127.5+0.5 gives 128 before dqd.arwg.arwk.
        offset += 3;
        int i = 0;
        int count = width * height;
        while (i < count) {
            pixels[offset] = (byte)dqd.arwg.arwk((int)(pixels[offset] * factor + 0.5));
            i++;
            offset += 4;
        }
    }
}
