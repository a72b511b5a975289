/*
 * Abstract base for a segment defined by start and end anchors, start and end offsets, a fill
 * target and a closed flag, with an optional owner, tag and style. Subclasses produce the drawing
 * through Evaluate. The owner is stored by SetOwner and returned both by GetOwner and, to the base
 * class, through GetOwnerInternal.
 */
using System.Linq.Expressions;

internal abstract partial class PathSegment3 : StyleBase2
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ElementContainer owner;

	private readonly bool isClosed;

	private AnchorOffset startPoint;

	private AnchorOffset endPoint;

	private double startOffset;

	private double endOffset;

	private object tag;

	private DrawingTransform style;

	[System.Runtime.CompilerServices.SpecialName]
	private protected sealed override ItemCollectionBase2 GetOwnerInternal()
	{
		return owner;
	}

	internal void SetOwner(ElementContainer value)
	{
		owner = value;
	}

	/// <summary>
	/// The closed flag is readonly and fill is only assigned here, while anchors, offsets, tag and
	/// style all have setters.
	/// </summary>
	protected PathSegment3(bool canBePartOfChartData, AnchorOffset sourceData, AnchorOffset generatedData, double min, double max, HyperlinkTarget linearFit)
	{
		isClosed = canBePartOfChartData;
		SetStartPoint(sourceData);
		SetEndPoint(generatedData);
		SetStartOffset(min);
		SetEndOffset(max);
		fill = linearFit;
	}

	public bool IsClosed()
	{
		return isClosed;
	}

	public AnchorOffset GetStartPoint()
	{
		return startPoint;
	}

	public void SetStartPoint(AnchorOffset value)
	{
		startPoint = value;
	}

	public AnchorOffset GetEndPoint()
	{
		return endPoint;
	}

	public void SetEndPoint(AnchorOffset value)
	{
		endPoint = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double get_StartOffset()
	{
		return startOffset;
	}

	public void SetStartOffset(double value)
	{
		startOffset = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double get_EndOffset()
	{
		return endOffset;
	}

	public void SetEndOffset(double value)
	{
		endOffset = value;
	}

	public HyperlinkTarget GetFill()
	{
		return fill;
	}

	public object GetTag()
	{
		return tag;
	}

	public void SetTag(object value)
	{
		tag = value;
	}

	public DrawingTransform GetStyle()
	{
		return style;
	}

	public void SetStyle(DrawingTransform value)
	{
		style = value;
	}

	public ElementContainer GetOwner()
	{
		return owner;
	}

	/// <summary>
	/// Subclasses build the painter from the given render options, name registry and image size.
	/// </summary>
	public abstract ShapePainter Evaluate(RenderOptions2 options, NameRegistry names, ImageSize size);
}
