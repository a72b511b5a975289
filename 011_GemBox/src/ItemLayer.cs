/*
 * Renders a group of annotation items built from the break-rule elements of the shape, drawing
 * them under the shape's transform and rotation.
 */
#pragma warning disable
using System.Linq;
using System.Numerics;

internal sealed partial class ItemLayer : ShapeRendererBase<ShapeRenderContext>
{
  public ItemLayer(ShapeRenderContext slideBackground) : base(slideBackground, new ImageScaleState()) {}

  /// <summary>
  /// Only elements of type BreakRule become items, each converted by Annotation4.qfp with the same
  /// layout arguments.
  /// </summary>
  protected override void LoadItems(ContentSource canvas, Geometry3 resolution, BoxElement paintArgs, Bounds3 effect, bool fullText) => Items = abwk()
	   .Elements.OfType<BreakRule>().Select<BreakRule, Annotation4>(shape => Annotation4.qfp(shape, canvas, resolution, paintArgs, effect, fullText)).ToList();

  protected override void Draw(RenderTarget context, ContentSource canvas, Geometry3 resolution)
  {
	// Push comes before both transforms, so the matching Pop at the end undoes them for later
	// drawing.
	context.Push();
	Matrix3x2 renderTransform = qfi();
	if (!renderTransform.IsIdentity)
	  context.PrependTransform(renderTransform);
	float renderRotation = qfc().cako();
	context.PrependTransform(Matrix3x2Factory.avnl(renderRotation, qfc().cakq()));
	foreach (Annotation4 bzo in Items)
	  bzo.qfq(context, canvas, resolution);
	context.Pop();
  }
}
