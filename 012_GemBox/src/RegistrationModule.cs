/// <summary>
/// Registers an image stream writer and reader under the same descriptor on the context's pipeline,
/// then adds a format detector.
/// </summary>
internal sealed class RegistrationModule : IModelWriter
{
    public RegistrationModule()
    {
    }

    public void Serialize(RenderContext context)
    {
        context.GetPipeline().AddWriter(DescriptorProvider2.Instance(), new ImageStreamWriter());

        context.GetPipeline().AddReader(DescriptorProvider2.Instance(), new ImageStreamReader());

        context.GetPipeline().AddDetector(new FormatDetector());
    }
}
