/// <summary>
/// PixelSourceBase variant with no state and no overridden behaviour.
/// </summary>
internal sealed class DefaultSpec<TPixel> : PixelSourceBase<TPixel> where TPixel : unmanaged, IItemKey<TPixel>
{
    public DefaultSpec()
    {
    }
}
