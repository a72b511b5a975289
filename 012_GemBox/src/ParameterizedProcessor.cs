/// <summary>
/// Carries filter options and an enabled flag fixed at construction; CreateProcessor builds a
/// ScenePass for the requested pixel type, passing it this instance along with the context, buffer
/// and placement.
/// </summary>
internal sealed class ParameterizedProcessor : IEffect
{
    private readonly FilterOptions options;
    private readonly bool enabled;



    public ParameterizedProcessor(FilterOptions options, bool enabled)
    {
        this.options = options;
        this.enabled = enabled;
    }



    public FilterOptions GetProvider()
    {
        return options;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public IRenderScope<TPixel> CreateProcessor<TPixel>(RenderContext context, BufferDescriptor<TPixel> buffer, Placement placement) where TPixel : unmanaged, IElement<TPixel>
    {
        return new ScenePass<TPixel>(context, this, buffer, placement);
    }
}
