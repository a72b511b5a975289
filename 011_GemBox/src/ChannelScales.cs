internal sealed partial class ChannelScales<TPixel> : ChannelScalerBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
    #region Constructors and Finalizers

    /// <summary>
    /// Each maximum is the largest raw value that channel's bit count can hold, stored as a float;
    /// 5 bits gives (1 &lt;&lt; 5) - 1 = 31.
    /// </summary>
    public ChannelScales(AlphaMode2? expectedPixelFormat, ChannelDepths bitMaskInfo) {
        redBits = bitMaskInfo.RedBits;
        greenBits = bitMaskInfo.GreenBits;
        blueBits = bitMaskInfo.BlueBits;
        alphaBits = bitMaskInfo.AlphaBits;
        redMax = (1 << redBits) - 1f;
        greenMax = (1 << greenBits) - 1f;
        blueMax = (1 << blueBits) - 1f;
        alphaMax = (1 << alphaBits) - 1f;
        // The nullable alpha mode is stored unchanged.
        alphaMode = expectedPixelFormat;
    }

    #endregion
}
