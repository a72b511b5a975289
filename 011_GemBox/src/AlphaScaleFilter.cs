/// <summary>
/// Multiplies the alpha byte of each 32-bit BGRA pixel in a buffer by a fixed factor and rounds the
/// result, leaving the blue, green and red bytes as they are.
/// </summary>
internal sealed class AlphaScaleFilter : Adjustment
{
    private readonly double alphaMultiplier;

    public AlphaScaleFilter(double alphaMultiplier)
    {
        this.alphaMultiplier = alphaMultiplier;
    }

    public override PixelFormat2 PixelFormat
    {
        get
        {
            return PixelFormat2.Bgra32;
        }
    }

    protected override int BitsPerPixel
    {
        get
        {
            return 32;
        }
    }

    public override void ApplyToBuffer(byte[] destBuffer, int destIndex, int width, int height)
    {
        destIndex += 3; // Start with alpha.

        // The loop assumes width * height pixels packed back to back with a 4-byte stride and no
        // row padding.
        for (var x = 0; x < width * height; x++)
        {
            ref var alpha = ref destBuffer[destIndex];
            // Adding 0.5 before truncation rounds to nearest for non-negative products: alpha 100
            // with multiplier 0.5 gives 50.5, which becomes 50, and the result then passes through
            // ClampToByte before the byte cast.
            alpha = (byte)SampleRange.ColorMath.ClampToByte((int)((alpha * this.alphaMultiplier) + 0.5));

            destIndex += 4;
        }
    }
}
