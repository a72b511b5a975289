internal sealed partial class ChannelWriter<TPixel> : PlanarDecoderBase<TPixel> where TPixel : unmanaged, IItemKey<TPixel>
{
    /// <summary>
    /// Stores the flag in smr; the constructor does nothing else.
    /// </summary>
    public ChannelWriter(bool enabled) => this.smr = enabled;
}
