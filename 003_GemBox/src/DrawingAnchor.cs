/*
 * Places a drawing at absolute offsets with a width and height, and can also keep the cell anchors
 * those numbers came from. Setting an offset clears FromAnchor and setting a size clears ToAnchor,
 * so a cached cell anchor is dropped once the numbers it matched change. SetAnchor and
 * SetEndAnchor convert a cell into numbers and cache the cell after doing so.
 */
using GemBox.Spreadsheet;

internal sealed class DrawingAnchor : DrawingAnchorBase
{
	private double offsetX;
	private double offsetY;
	private double width;
	private double height;

	public DrawingAnchor(ExcelWorksheet worksheet, DrawingAnchorBase source) : base(worksheet, source)
	{
		// Copies the source's offsets and size. The cell anchors are cloned onto the new worksheet
		// when one is given, and shared with the source when worksheet is null.
		offsetX = source.GetOffsetX();
		offsetY = source.GetOffsetY();
		width = source.GetWidth();
		height = source.GetHeight();
		FromAnchor = worksheet == null ? source.FromAnchor : source.FromAnchor?.Clone(worksheet);
		ToAnchor = worksheet == null ? source.ToAnchor : source.ToAnchor?.Clone(worksheet);
	}

	public DrawingAnchor(ExcelWorksheet worksheet, double offsetX, double offsetY, double width, double height) : base(worksheet)
	{
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		this.width = ValidateNonNegative(width, StringTable.GetLabel(-535607400));
		this.height = ValidateNonNegative(height, StringTable.GetLabel(-535607404));
	}

	public override PositioningMode GetPositioningMode()
	{
		return PositioningMode.FreeFloating;
	}

	public override AnchorCell GetAnchor()
	{
		return CreateAnchor(GetOffsetX(), GetOffsetY());
	}

	public override void SetAnchor(AnchorCell anchor)
	{
		// The offset setters clear FromAnchor, so the assignment after them is what keeps this
		// anchor cached.
		SetOffsetX(GetLeftPoints(anchor));
		SetOffsetY(GetTopPoints(anchor));
		FromAnchor = anchor;
	}

	public override AnchorCell GetEndAnchor()
	{
		// The end lies at offset plus size: offset 10 with width 100 gives 110.
		return CreateAnchor(GetOffsetX() + GetWidth(), GetOffsetY() + GetHeight());
	}

	public override void SetEndAnchor(AnchorCell anchor)
	{
		// Size is the end's position minus the offset: an anchor at 110 with offset 10 gives width
		// 100. An end before the start yields a negative value, which goes through
		// ValidateNonNegative.
		SetWidth(GetLeftPoints(anchor) - GetOffsetX());
		SetHeight(GetTopPoints(anchor) - GetOffsetY());
		ToAnchor = anchor;
	}

	public override double GetOffsetX()
	{
		return offsetX;
	}

	public override void SetOffsetX(double value)
	{
		offsetX = value;
		FromAnchor = null;
	}

	public override double GetOffsetY()
	{
		return offsetY;
	}

	public override void SetOffsetY(double value)
	{
		offsetY = value;
		FromAnchor = null;
	}

	public override double GetWidth()
	{
		return width;
	}

	public override void SetWidth(double value)
	{
		// The same validation applies as in the constructor, and the cached end anchor no longer
		// matches the new size, so it is cleared.
		width = ValidateNonNegative(value, StringTable.GetLabel(-535592758));
		ToAnchor = null;
	}

	public override double GetHeight()
	{
		return height;
	}

	public override void SetHeight(double value)
	{
		height = ValidateNonNegative(value, StringTable.GetLabel(-535592758));
		ToAnchor = null;
	}

	public override DrawingAnchorBase CloneForWorksheet(ExcelWorksheet worksheet)
	{
		return new DrawingAnchor(worksheet, this);
	}
}
