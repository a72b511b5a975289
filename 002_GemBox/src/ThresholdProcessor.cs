internal sealed partial class ThresholdProcessor : ContentOperator
{
    /// <summary>
    /// Uses Brush2.xxi and Brush2.xsa as the default pair.
    /// </summary>
    public ThresholdProcessor(float threshold, ColorComponent mode) : this(threshold, Brush2.xxi, Brush2.xsa, mode)
	{
	}

    float threshold;

    /// <summary>
    /// Also defaults the mode to Luminance.
    /// </summary>
    public ThresholdProcessor(float threshold) : this(threshold, Brush2.xxi, Brush2.xsa, ColorComponent.Luminance)
	{
	}

    ColorComponent conversionMode;
    public ThresholdProcessor(float threshold, Brush2 upper, Brush2 lower, ColorComponent mode)
    {
        // Rejects any threshold outside 0 to 1 before any field is set.
        Guard2.RequireInRange(threshold, 0f, 1f, ResourceStrings.ResolveString(1898407157));

        this.threshold = threshold;

        // upper is stored in afrd and lower in afre, and GetRedWeights and GetGreenWeights return
        // these fields.
        this.afrd = upper;
        this.afre = lower;
        this.conversionMode = mode;
    }

    public ThresholdProcessor(float threshold, Brush2 upper, Brush2 lower) : this(threshold, upper, lower, ColorComponent.Luminance)
	{
	}

    public float GetThreshold()
    {
        return this.threshold;
    }

    public Brush2 GetRedWeights()
    {
        return this.afrd;
    }

    public Brush2 GetGreenWeights()
    {
        return this.afre;
    }

    public ColorComponent GetConversionMode()
    {
        return this.conversionMode;
    }

    /// <summary>
    /// Builds a new per-frame processor that receives this instance, so the processor reads its
    /// threshold, pair and mode from this instance.
    /// </summary>
    public FrameRenderer2<TPixel> CreateProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options) where TPixel : unmanaged, IPixel<TPixel>
    {
        return new ThresholdImageProcessor<TPixel>(cache, this, frame, options);
    }
}
