/*
 * Drawing anchor that moves with cells but keeps its size. It stores a top-left cell anchor plus a
 * width and height in points, and derives the bottom-right corner from them. FromAnchor and
 * ToAnchor keep the cell anchors last set; changing the size drops ToAnchor, while SetEndAnchor
 * sets it again.
 */
using GemBox.Spreadsheet;

internal sealed class MovingAnchor : DrawingAnchorBase
{
	private AnchorCell anchor;
	private double width;
	private double height;

	public MovingAnchor(ExcelWorksheet worksheet, DrawingAnchorBase source) : base(worksheet, source)
	{
		// A null worksheet shares the source's anchors; otherwise they are cloned into the target
		// worksheet.
		anchor = worksheet == null ? source.GetAnchor() : source.GetAnchor().Clone(worksheet);
		width = source.GetWidth();
		height = source.GetHeight();
		FromAnchor = worksheet == null ? source.FromAnchor : source.FromAnchor?.Clone(worksheet);
		ToAnchor = worksheet == null ? source.ToAnchor : source.ToAnchor?.Clone(worksheet);
	}

	public MovingAnchor(ExcelWorksheet worksheet, AnchorCell anchor, double width, double height) : base(worksheet)
	{
		this.anchor = ValidateAnchor(anchor, StringTable.GetLabel(-535513351));
		FromAnchor = anchor;
		this.width = DrawingAnchorBase.ValidateNonNegative(width, StringTable.GetLabel(-535607400));
		this.height = DrawingAnchorBase.ValidateNonNegative(height, StringTable.GetLabel(-535607404));
	}

	public override PositioningMode GetPositioningMode()
	{
		return PositioningMode.Move;
	}

	public override AnchorCell GetAnchor()
	{
		return anchor;
	}

	public override void SetAnchor(AnchorCell value)
	{
		anchor = ValidateAnchor(value, StringTable.GetLabel(-535592758));
		FromAnchor = value;
	}

	public override AnchorCell GetEndAnchor()
	{
		// Example: an anchor 30 points from the left with width 100 gives an end anchor at 130
		// points.
		return CreateAnchor(GetOffsetX() + GetWidth(), GetOffsetY() + GetHeight());
	}

	public override void SetEndAnchor(AnchorCell value)
	{
		SetWidth(DrawingAnchorBase.GetLeftPoints(value) - GetOffsetX());
		SetHeight(DrawingAnchorBase.GetTopPoints(value) - GetOffsetY());
		// Set last, since SetWidth and SetHeight just cleared ToAnchor.
		ToAnchor = value;
	}

	public override double GetOffsetX()
	{
		return DrawingAnchorBase.GetLeftPoints(GetAnchor());
	}

	public override void SetOffsetX(double value)
	{
		// Size is kept, so moving the start also moves the derived end.
		SetAnchor(CreateAnchor(value, GetOffsetY()));
	}

	public override double GetOffsetY()
	{
		return DrawingAnchorBase.GetTopPoints(GetAnchor());
	}

	public override void SetOffsetY(double value)
	{
		SetAnchor(CreateAnchor(GetOffsetX(), value));
	}

	public override double GetWidth()
	{
		return width;
	}

	public override void SetWidth(double value)
	{
		width = DrawingAnchorBase.ValidateNonNegative(value, StringTable.GetLabel(-535592758));
		ToAnchor = null;
	}

	public override double GetHeight()
	{
		return height;
	}

	public override void SetHeight(double value)
	{
		height = DrawingAnchorBase.ValidateNonNegative(value, StringTable.GetLabel(-535592758));
		ToAnchor = null;
	}

	public override DrawingAnchorBase CloneForWorksheet(ExcelWorksheet worksheet)
	{
		// Cloning goes through the copy constructor, so the copy's anchors are cloned into the
		// given worksheet.
		return new MovingAnchor(worksheet, this);
	}
}
