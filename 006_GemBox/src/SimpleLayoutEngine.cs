/// <summary>
/// Lays out a marker element that takes no space.
/// </summary>
internal sealed class SimpleLayoutEngine : LayoutEngineBase<MarkerElement, SimpleLayoutResult, SimpleLayoutData>
{
	/// <inheritdoc />
	public override LayoutState CreateStyle()
	{
		// The flow follows the element's inline flag; no other style values are set.
		var style = new LayoutState();
		style.Flow = Element.IsInline ? FlowMode.Inline : FlowMode.Block;
		return style;
	}

	/// <inheritdoc />
	public override void ArrangeContent(LayoutBounds bounds, SimpleLayoutData state)
	{
		var result = new SimpleLayoutResult(Element);
		result.State.Flow = Element.IsInline ? FlowMode.Inline : FlowMode.Block;
		// The box keeps the offered origin but has zero width and height, so the marker holds a
		// position without taking any space in the flow.
		result.State.Bounds = new LayoutRect(bounds.X, bounds.Y, (Length)0d, (Length)0d);
		SetResult(result);
	}

	/// <inheritdoc />
	public override void FinishLayout()
	{
	}
}
