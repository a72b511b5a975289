internal sealed partial class BorderSpec<TPixel> : PixelSourceBase<TPixel> where TPixel : unmanaged, IItemKey<TPixel>
{
    /// <summary>
    /// Stores the nullable value in rcx and the flag in rcw, unchanged.
    /// </summary>
    public BorderSpec(System.Nullable<blx> value, bool enabled)
    {
      this.rcx = value;
      this.rcw = enabled;
    }
}
