/// <summary>
/// Holds a source object and an enable flag from its primary constructor and exposes both. It also
/// builds an fvd processor that receives this instance together with the context, descriptor and
/// placement.
/// </summary>
internal sealed class ImageOperationFactory(rs wicFactory, bool enableInterop) : IEffect
{
    public rs GetSource() => wicFactory;

    public bool IsEnabled() => enableInterop;

    public IRenderScope<TPixel> CreateProcessor<TPixel>(RenderContext context, BufferDescriptor<TPixel> descriptor, Placement placement) where TPixel : unmanaged, IElement<TPixel> =>
        new fvd<TPixel>(context, this, descriptor, placement);
}
