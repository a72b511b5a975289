/// <summary>
/// Registers an encoder and a FallbackCodec under the same ProfileFactory instance, then adds a
/// startup task to the context's pipeline.
/// </summary>
internal sealed class PipelineConfigurator2 : IModelWriter
{
    public PipelineConfigurator2()
    {
    }

    public void Serialize(RenderContext context)
    {
        context.GetPipeline().RegisterEncoder(ProfileFactory.GetInstance(), new EncoderOptions());
        context.GetPipeline().RegisterCodec(ProfileFactory.GetInstance(), new FallbackCodec());
        context.GetPipeline().AddStartupTask(new StartupTask());
    }
}
