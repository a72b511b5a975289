/*
 * Binds a LayoutSlide to its package part, exposing it as both the animatable slide and the target
 * object. Writing runs the base core output first, then adds header and footer content only when
 * the base allows it.
 */
using GemBox.Presentation;

internal sealed class LayoutSlideAdapter : SlideBinderBase
{
	public LayoutSlideAdapter(PartContext context, PartReference reference, LayoutSlide slide) : base(context, reference)
	{
		this.slide = slide;
	}

	private LayoutSlide GetSlide()
	{
		return this.slide;
	}

	protected override AnimatableSlide GetAnimatableSlide()
	{
		return this.GetSlide();
	}

	public override object GetTargetObject()
	{
		return this.GetSlide();
	}

	protected override void ProcessSlide(RenderContext context)
	{
		base.WriteCore(context);
		if (base.ShouldWriteSlideLayoutHeaderFooters())
		{
			this.WriteHeaderFooters();
		}
	}

	private readonly LayoutSlide slide;
}
