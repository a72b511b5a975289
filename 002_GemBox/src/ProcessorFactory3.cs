/// <summary>
/// Filter settings whose CreateProcessor builds a PixelProcessor2 for a frame, passing the stored
/// size, separable flag and step along with the cache and options.
/// </summary>
internal sealed class ProcessorFactory3 : FilterSettingsBase
{
    public ProcessorFactory3(int size, bool separable, int step) : base(size, separable, step)
    {
    }

    public override FrameRenderer2<TPixel> CreateProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options)
    {
        return new PixelProcessor2<TPixel>(cache, this.GetSize(), this.IsSeparable(), this.GetStep(), frame, options);
    }
}
