namespace External.Svg;

/// <summary>
/// Minimal element interface.
/// </summary>
internal interface ISvgElement
{
	/// <summary>
	/// Owner of this element
	/// </summary>
	SvgElement Parent { get; }

	/// <summary>
	/// Collection of children for this SVG element.
	/// </summary>
	SvgElementCollection Children { get; }

	/// <summary>
	/// The child nodes of this element.
	/// </summary>
	System.Collections.Generic.IList<ISvgNode> Nodes { get; }

	/// <summary>
	/// Render this element to the given renderer.
	/// </summary>
	/// <param name="renderer">Renderer to use for rendering this element</param>
	void Render(ISvgRenderer renderer);
}
