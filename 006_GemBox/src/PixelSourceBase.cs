internal abstract partial class PixelSourceBase<TPixel> where TPixel : unmanaged, IItemKey<TPixel>
{
    /// <summary>
    /// Parameterless protected constructor; derived sources pass no base arguments.
    /// </summary>
    protected PixelSourceBase()
    {
    }
}
