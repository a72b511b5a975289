/// <summary>
/// Adjusts the contrast and brightness of 32-bit BGRA pixels in place and leaves the alpha byte
/// untouched.
/// </summary>
internal sealed class GammaCorrector : PixelConverter2 {
    private readonly double contrast;
    private readonly double brightness;

    public GammaCorrector(double contrast, double brightness)
    {
        double factor = contrast + 1d;
        // A contrast c becomes a slope: below zero it is c + 1 (0.5 for -0.5), and from zero up it
        // is 1 / (1 - c) (2 for 0.5).
        this.contrast = factor < 1d ? factor : 1d / (2d - factor);
        // Brightness becomes an offset in byte units, so 0.2 gives 25.5.
        this.brightness = brightness / 2d * 255d;
    }

    public override PixelFormat3 GetPixelFormat()
    {
        return PixelFormat3.Bgra32;
    }

    protected override int GetBitsPerPixel()
    {
        return 32;
    }

    public override void ApplyToPixels(byte[] pixels, int offset, int width, int height)
    {
        int index = 0;
        int pixelCount = width * height;

        while (index < pixelCount)
        {
            ref byte blue = ref pixels[offset];
            // Each channel is shifted by the offset, scaled about 128, shifted again and rounded
            // by adding 0.5 before truncation.
            blue = (byte)eap.aofn.aofr((int)(contrast * (blue + brightness - 128d) + 128d + brightness + 0.5));
            ref byte green = ref pixels[offset + 1];
            green = (byte)eap.aofn.aofr((int)(contrast * (green + brightness - 128d) + 128d + brightness + 0.5));
            ref byte red = ref pixels[offset + 2];
            red = (byte)eap.aofn.aofr((int)(contrast * (red + brightness - 128d) + 128d + brightness + 0.5));
            index++;
            offset += 4;
        }
    }
}
