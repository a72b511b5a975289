/// <summary>
/// Holds the state of a shape that carries text: a tag, a SectionLayout, a shape style, a
/// visibility flag, content settings and a text format, all behind plain get and set pairs. The
/// visitor overrides each forward to a single IShapeVisitor call with this instance.
/// ComputeMarginFlags reads the layout to decide which of two caller flags to raise. HasLayout also
/// serves as the IsLayoutPresent answer, so a frame without a layout reports none.
/// </summary>
internal abstract class TextFrameBase : ShapeElementBase
{
	private object tag;
	private SectionLayout layout;
	private ShapeStyle shapeStyle;
	private bool isVisible;
	private ContentSettings settings;
	private TextFormat textFormat;

	private protected TextFrameBase()
	{
		// Settings start as a new ContentSettings object. Layout, style, tag and text format start
		// as null, and visibility starts as false.
		this.SetSettings(new ContentSettings());
	}

	public object GetTag()
	{
		return this.tag;
	}

	public void SetTag(object value)
	{
		this.tag = value;
	}

	public SectionLayout GetLayout()
	{
		return this.layout;
	}

	public void SetLayout(SectionLayout value)
	{
		this.layout = value;
	}

	public ShapeStyle GetShapeStyle()
	{
		return this.shapeStyle;
	}

	public void SetShapeStyle(ShapeStyle value)
	{
		this.shapeStyle = value;
	}

	public bool GetIsVisible()
	{
		return this.isVisible;
	}

	public void SetIsVisible(bool value)
	{
		this.isVisible = value;
	}

	public ContentSettings GetSettings()
	{
		return this.settings;
	}

	public void SetSettings(ContentSettings value)
	{
		this.settings = value;
	}

	public TextFormat GetTextFormat()
	{
		return this.textFormat;
	}

	public void SetTextFormat(TextFormat value)
	{
		this.textFormat = value;
	}

	public bool HasLayout()
	{
		return this.GetLayout() != null;
	}

	public bool HasBodyAutoFit()
	{
		// Returns false when sqa is null or busd is not a TextBody.
		TextBody body = this.sqa()?.busd() as TextBody;
		return body != null && body.afhv().bshs();
	}

	public sealed override bool IsLayoutPresent()
	{
		return this.HasLayout();
	}

	public sealed override IShapeVisitor.ShapeVisitResult AcceptVisitor(IShapeVisitor visitor)
	{
		return visitor.tjw(this);
	}

	public sealed override void Visit(IShapeVisitor visitor, ShapeVisitContext context)
	{
		visitor.thz(context, this);
	}

	public sealed override double __nbb4db1931b2776fd746cedf1(IShapeVisitor visitor)
	{
		return visitor.tky(this);
	}

	public sealed override bool __n066a6282efbac362d25064df(ShapeFilter filter)
	{
		return ShapeFilter.oxg(this);
	}

	/// <summary>
	/// The layout must be set, or GetLayout() is null and the calls below throw
	/// NullReferenceException.
	/// </summary>
	public void ComputeMarginFlags(int index, ref bool first, ref bool second)
	{
		MarginKind kind = MarginConverter.beyg(this.GetLayout().bbcx(), index);
		VerticalAlignment alignment = MarginConverter.beyl(this.GetLayout().bbct().ayko(), index);

		// Center counts as both start and end, and Undefined counts as start only. For example,
		// TopMargin with Bottom alignment sets first.
		bool alignedToStart = alignment == VerticalAlignment.Undefined || alignment == VerticalAlignment.Center || alignment == VerticalAlignment.Top;
		bool alignedToEnd = alignment == VerticalAlignment.Center || alignment == VerticalAlignment.Bottom;

		// The flags are only ever set to true, never cleared, so a caller can gather results
		// across several indexes. Any other kind sets nothing.
		switch (kind)
		{
			case MarginKind.Margin:
				if (alignedToStart)
					first = true;
				if (alignedToEnd)
					second = true;
				break;

			case MarginKind.TopMargin:
				if (alignedToEnd)
					first = true;
				break;

			case MarginKind.BottomMargin:
				if (alignedToStart)
					second = true;
				break;
		}
	}
}
