/// <summary>
/// Renders by delegation: Render passes the drawing context, the inherited Surface and the stored
/// ExtentHolder to the AnchorEntry's ajfg, while documentContext and logger go to the base
/// constructor.
/// </summary>
internal sealed class ElementProcessor: ElementRendererBase
{
	private readonly AnchorEntry builder;
	private readonly ExtentHolder paginator;

	public ElementProcessor(AnchorEntry builder, ExtentHolder paginator, DrawContext2 documentContext, SizeD logger): base(documentContext, logger)
	{
		this.builder = builder;
		this.paginator = paginator;
	}

	public override void Render(DrawingContextBase location, Bounds baseline)
	{
		this.builder.ajfg(location, this.Surface, this.paginator);
	}
}
