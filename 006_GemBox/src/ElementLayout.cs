/// <summary>
/// Sizes and draws a layout element: only an element with a frame gets new bounds and a rectangle
/// outline, and any other element renders with the bounds it already has.
/// </summary>
internal sealed class ElementLayout : LayoutNode<LayoutBase> {
	public ElementLayout(LayoutBase element) : base(element) {
	}
	protected override void ArrangeItems(DrawContext2 context, ExtentHolder extent, DrawOptions2 options, Bounds available, bool collapsed) {
	    if (GetElement().HasFrame()) {
		double width, height;
		Bounds bounds = GetBounds();
		if (collapsed) {
		    width = 0d;
		} else if (GetElement().GetFormat().GetWidth() == 0d) {
		    width = available.GetWidth();
		} else {
		    width = bounds.GetWidth();
		}
		// Width is 0 when collapsed, the full available width when the format width is 0, and the
		// current width otherwise; the height gains 5 units.
		height = bounds.GetHeight() + 5d;
		SetBounds(new Bounds(0d, 0d, width, height));
		UpdateExtent();
	    }
	}
	protected override void RenderItems(DrawingContextBase drawingContext, DrawContext2 context, ExtentHolder extent) {
	    if (GetElement().HasFrame()) {
		Bounds bounds = GetBounds();
		// Shrinks the bounds by 2.5 on two edges, which in total takes back the 5 units added to
		// the height during arrangement.
		bounds.Inflate(new BoundingBox6(0d, -2.5, 0d, -2.5));
		Render(drawingContext, new PathBuilder().BeginFigure().AddRectangle(bounds, true, true).Build(), true, true);
		return;
	    }
	    Render(drawingContext, true, true);
	}
}
