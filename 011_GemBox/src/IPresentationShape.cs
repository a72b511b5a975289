/// <summary>
/// Represents a shape that can be rendered.
/// </summary>
internal interface IPresentationShape : IHasId, ITextContainer, IHasParent, IBlendSource
{
	IObjectWithHandle GetBounds();

	/// <summary>
	/// Gets the drawing.
	/// </summary>
	GemBox.Presentation.Drawing GetDrawing();

	/// <summary>
	/// The value is unsigned, so a z-order is never negative.
	/// </summary>
	uint GetZOrder();
}
