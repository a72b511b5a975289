internal sealed partial class ProcessingPass<TPixel> : ImageOperation<TPixel>
    where TPixel : unmanaged, IPixel<TPixel>
{
    /// <summary>
    /// Reads origin, size and the scaling choice from the config's layout once.
    /// </summary>
    public ProcessingPass(PipelineContext context, ConfigSource config, PixelBuffer<TPixel> buffer, PassOptions options) : base(context, buffer, options)
    {
        origin = config.GetLayout().GetOrigin();
        size = config.GetLayout().GetSize();
        applyScale = config.ShouldScale();
    }

    /// <summary>
    /// Runs the stage over the pixels and disposes it, then applies a unit scale factor only if the
    /// config asked for scaling, then hands off to the base stage.
    /// </summary>
    protected override void ExecuteStage()
    {
        using (Stage<TPixel> stage = new StageRunner<TPixel>(Context, Pixels, GetOptions()))
            stage.Run();

        if (applyScale)
            StageHost.Apply(new ScaleFactor(1f), Context, Pixels, GetOptions());

        base.ExecuteStage();
    }

    /// <summary>
    /// Processes the image with the stored origin and size, disposing the processor afterwards.
    /// </summary>
    protected override void ProcessImage(Image<TPixel> image)
    {
        using var processor = new Processor<TPixel>(Context, in origin, in size, true, Pixels, GetOptions());
        processor.Process(image);
    }
}
