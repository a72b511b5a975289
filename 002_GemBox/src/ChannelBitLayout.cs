/// <summary>
/// Stores the bit count of each red, green, blue and alpha channel and the largest value each count
/// can hold, as a float equal to 2^bits − 1: 5 bits give 31, 8 give 255 and 0 gives 0. The nullable
/// alpha kind is kept alongside.
/// </summary>
internal sealed class ChannelBitLayout<TPixel> : PixelWriterBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    private readonly int redBits;
    private readonly int greenBits;
    private readonly int blueBits;
    private readonly int alphaBits;
    private readonly float redMax;
    private readonly float greenMax;
    private readonly float blueMax;
    private readonly float alphaMax;
    private readonly AlphaDataKind? alphaKind;

    public ChannelBitLayout(AlphaDataKind? alphaKind, ShortQuad bits)
    {
        redBits = bits.First;
        greenBits = bits.Second;
        blueBits = bits.Third;
        alphaBits = bits.Fourth;
        redMax = (1 << redBits) - 1f;
        greenMax = (1 << greenBits) - 1f;
        blueMax = (1 << blueBits) - 1f;
        alphaMax = (1 << alphaBits) - 1f;
        this.alphaKind = alphaKind;
    }
}
