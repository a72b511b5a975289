/// <summary>
/// Swaps one exact color for another in place, across packed 32-bit pixels stored as blue, green,
/// red, alpha bytes. It declares Bgra32 output at 32 bits per pixel.
/// </summary>
internal sealed class PixelColorSwapper : PixelConverter
{
    private readonly PixelColor sourceColor;

    private readonly PixelColor targetColor;

    public PixelColorSwapper(PixelColor sourceColor, PixelColor targetColor) 
    {
        this.sourceColor = sourceColor;
        this.targetColor = targetColor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PixelFormat2 OutputFormat() 
    {
        return PixelFormat2.Bgra32;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override int GetBitsPerPixel() 
    {
        return 32;
    }

    public override void Convert(byte[] pixels, int offset, int width, int height) 
    {
        // The loop visits width times height pixels, stepping 4 bytes from offset with no row
        // padding. Example: width 2 and height 3 covers 6 pixels, or 24 bytes, from offset.
        for (int index = 0, count = width * height; index < count; index++, offset += 4)
        {
            // All four channels must match, so a pixel with the same RGB but a different alpha is
            // left unchanged.
            if (pixels[offset] == sourceColor.B && pixels[offset + 1] == sourceColor.G && pixels[offset + 2] == sourceColor.R && pixels[offset + 3] == sourceColor.A)
            {
                pixels[offset] = targetColor.B;
                pixels[offset + 1] = targetColor.G;
                pixels[offset + 2] = targetColor.R;
                pixels[offset + 3] = targetColor.A;
            }
        }
    }
}
