internal sealed partial class PixelBufferFactory : ImageFilter
{
    /// <summary>
    /// Set only by the internal constructor; the public one leaves both regions at their default
    /// values.
    /// </summary>
    private Measurement leftRegion;
    private Measurement rightRegion;
    private Anchor source;
    public PixelBufferFactory(Anchor a, Color2 b)
    {
        this.aeqg = b;
        this.source = a;
    }
    internal PixelBufferFactory(Anchor a, Color2 b, Measurement c, Measurement d)
    {
        this.aeqg = b;
        this.leftRegion = c;
        this.rightRegion = d;
        this.source = a;
    }
    /// <summary>
    /// Each call builds a new ivh, passing the settings, this filter, the image and the context.
    /// </summary>
    public FrameProcessor<TPixel> CreateRenderer<TPixel>(ExecutionSettings a, Image<TPixel> b, Context c) where TPixel : unmanaged, IPixel<TPixel>
    {
        return new ivh<TPixel>(a, this, b, c);
    }
    public Anchor GetSource()
    {
        return this.source;
    }
    /// <summary>
    /// Returns the Color2 given to either constructor and stored in aeqg.
    /// </summary>
    public Color2 GetOptions()
    {
        return this.aeqg;
    }
    internal Measurement GetLeftRegion()
    {
        return this.leftRegion;
    }
    internal Measurement GetRightRegion()
    {
        return this.rightRegion;
    }
}
