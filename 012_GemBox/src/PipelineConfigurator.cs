/// <summary>
/// Passes a new MetadataHandler and a new ContentLoader, each together with the DefaultProvider
/// instance, and then a new ProcessorMiddleware, to three calls on the context's pipeline.
/// </summary>
internal sealed class PipelineConfigurator : IModelWriter
{
	public void Serialize(RenderContext rsxGeneric)
	{
		rsxGeneric.GetPipeline().yxw(DefaultProvider.GetInstance(), new MetadataHandler());
		rsxGeneric.GetPipeline().yxx(DefaultProvider.GetInstance(), new ContentLoader());
		rsxGeneric.GetPipeline().yxz(new ProcessorMiddleware());
	}
}
