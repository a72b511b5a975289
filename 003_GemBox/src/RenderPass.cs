internal sealed partial class RenderPass : Operation
{
    private readonly EncoderHost context;
    private readonly IdentityTransform source;
    /// <summary>
    /// May be null, since the constructor's options parameter defaults to null and the value is
    /// stored unchanged.
    /// </summary>
    private readonly Canvas options;
    private readonly BlendMode layout;
    private readonly BlendMode4 bindings;
    private readonly float scale;

    /// <summary>
    /// Stores each argument as given, with no checks; the getters below return these same values.
    /// </summary>
    public RenderPass(
        EncoderHost context,
        IdentityTransform source,
        BlendMode layout,
        BlendMode4 bindings,
        float scale,
        Canvas options = null)
    {
        this.context = context;
        this.source = source;
        this.layout = layout;
        this.bindings = bindings;
        this.scale = scale;
        this.options = options;
    }

    public EncoderHost Context =>
        this.context;

    public IdentityTransform GetSource() =>
        this.source;

    public Canvas Options =>
        this.options;

    public BlendMode GetLayout() =>
        this.layout;

    public BlendMode4 GetBindings() =>
        this.bindings;

    public float GetScale() =>
        this.scale;

    /// <summary>
    /// Builds a PassExecution for this pass and the frame, hands it to CodecExtensions.Register
    /// together with Context, then returns the execution's Result.
    /// </summary>
    public IQuantizer<TPixelBg> Execute<TPixelBg>(
        Configuration configuration,
        ImageFrame<TPixelBg> frame,
        RenderOptions renderOptions)
        where TPixelBg : unmanaged, IPixel<TPixelBg>
    {
        RenderPass.PassExecution<TPixelBg> execution = new RenderPass.PassExecution<TPixelBg>(configuration, this, frame, renderOptions);
        CodecExtensions.Register(this.Context, execution);
        // Result is read only after Register has received the execution, so anything Register does
        // with it happens first.
        return execution.Result;
    }
}
