/// <summary>
/// Registers, in the settings' registry, a PngEncoder and a StreamLoader decoder, both keyed by
/// GhaFactory.Instance(), plus a FormatDetector.
/// </summary>
internal sealed class HandlerRegistrar : IDocumentVisitor
{
    public HandlerRegistrar()
    {
    }

    public void Accept(ExecutionSettings services)
    {
        services.GetRegistry().RegisterEncoder(GhaFactory.Instance(), new PngEncoder());
        services.GetRegistry().RegisterDecoder(GhaFactory.Instance(), new StreamLoader());
        services.GetRegistry().RegisterDetector(new FormatDetector());
    }
}
