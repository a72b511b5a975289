/*
 * Places a drawing by a start cell and an end cell, each with an EMU offset, so the drawing moves
 * and resizes with those cells. Position is read from the start anchor. Width and height add the
 * visible extents of the columns or rows between the two anchors. Setters turn point coordinates
 * back into anchors through CreateAnchor. Every anchor change passes ValidateAnchor and
 * NormalizeAnchors, and FromAnchor and ToAnchor are kept equal to the start and end fields.
 */
using System;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;

internal sealed class MoveAndSizeAnchor : DrawingAnchorBase
{
	private AnchorCell startAnchor;

	private AnchorCell endAnchor;

	public MoveAndSizeAnchor(ExcelWorksheet worksheet, DrawingAnchorBase source)
		: base(worksheet, source)
	{
		// With a worksheet the anchors are copied onto it; with null the source's anchor objects
		// are reused. FromAnchor and ToAnchor may be null and are then copied as null.
		startAnchor = ((worksheet == null) ? source.GetAnchor() : source.GetAnchor().CopyToWorksheet(worksheet));
		endAnchor = ((worksheet == null) ? source.GetEndAnchor() : source.GetEndAnchor().CopyToWorksheet(worksheet));
		FromAnchor = ((worksheet == null) ? source.FromAnchor : source.FromAnchor?.CopyToWorksheet(worksheet));
		ToAnchor = ((worksheet == null) ? source.ToAnchor : source.ToAnchor?.CopyToWorksheet(worksheet));
	}

	public MoveAndSizeAnchor(ExcelWorksheet worksheet, AnchorCell start, AnchorCell end)
		: base(worksheet)
	{
		// NormalizeAnchors may swap offsets directly on the passed start and end objects, so they
		// are stored already ordered.
		NormalizeAnchors(ValidateAnchor(start, StringTable.GetLabel(-535513351)), ValidateAnchor(end, StringTable.GetLabel(-535511909)));
		startAnchor = start;
		endAnchor = end;
		FromAnchor = start;
		ToAnchor = end;
	}

	[SpecialName]
	public override PositioningMode GetPositioningMode()
	{
		return PositioningMode.MoveAndSize;
	}

	[SpecialName]
	public override AnchorCell GetAnchor()
	{
		return startAnchor;
	}

	[SpecialName]
	public override void SetAnchor(AnchorCell start)
	{
		NormalizeAnchors(ValidateAnchor(start, StringTable.GetLabel(-535592758)), GetEndAnchor());
		startAnchor = start;
		FromAnchor = start;
	}

	[SpecialName]
	public override AnchorCell GetEndAnchor()
	{
		return endAnchor;
	}

	[SpecialName]
	public override void SetEndAnchor(AnchorCell end)
	{
		// The new end is checked against the current start, so an end placed before it throws.
		NormalizeAnchors(GetAnchor(), ValidateAnchor(end, StringTable.GetLabel(-535592758)));
		endAnchor = end;
		ToAnchor = end;
	}

	[SpecialName]
	public override double GetOffsetX()
	{
		return DrawingAnchorBase.GetLeftPoints(GetAnchor());
	}

	[SpecialName]
	public override void SetOffsetX(double left)
	{
		// Only the start anchor moves and the end stays fixed, so changing the left position also
		// changes the width.
		SetAnchor(this.CreateAnchor(left, GetOffsetY()));
	}

	[SpecialName]
	public override double GetOffsetY()
	{
		return GetTopPoints(GetAnchor());
	}

	[SpecialName]
	public override void SetOffsetY(double top)
	{
		SetAnchor(this.CreateAnchor(GetOffsetX(), top));
	}

	[SpecialName]
	public override double GetWidth()
	{
		ExcelRowColumnCollectionBase excelRowColumnCollectionBase = GetAnchor().Column.GetParentCollection();
		// The width is the start column's visible extent right of the start offset, plus every
		// column after it up to the end column, minus the end column's part right of the end
		// offset. Example: start column 100 EMU wide with offset 20, end column 50 wide with
		// offset 10: 80 + 50 - 40 = 90 EMU.
		long extent = Math.Max(GetAnchor().Column.ExtentEmuVisible - GetAnchor().ColumnOffset, 0L);
		for (int i = GetAnchor().Column.Index + 1; i <= GetEndAnchor().Column.Index; i++)
		{
			extent += excelRowColumnCollectionBase.GetItem(i).ExtentEmuVisible;
		}
		extent -= Math.Max(GetEndAnchor().Column.ExtentEmuVisible - GetEndAnchor().ColumnOffset, 0L);
		// The total is clamped so the width is never negative.
		if (extent < 0L)
		{
			extent = 0L;
		}
		return LengthUnitConverter.Convert(extent, LengthUnit.Emu, LengthUnit.Point);
	}

	[SpecialName]
	public override void SetWidth(double width)
	{
		// Keeps the start anchor and rebuilds the end at the left edge plus the new width, at the
		// end anchor's current top.
		SetEndAnchor(this.CreateAnchor(GetOffsetX() + width, GetTopPoints(GetEndAnchor())));
	}

	[SpecialName]
	public override double GetHeight()
	{
		ExcelRowColumnCollectionBase excelRowColumnCollectionBase = GetAnchor().Row.GetParentCollection();
		// Same sum as GetWidth, taken over rows and row offsets.
		long extent = Math.Max(GetAnchor().Row.ExtentEmuVisible - GetAnchor().RowOffset, 0L);
		for (int i = GetAnchor().Row.Index + 1; i <= GetEndAnchor().Row.Index; i++)
		{
			extent += excelRowColumnCollectionBase.GetItem(i).ExtentEmuVisible;
		}
		extent -= Math.Max(GetEndAnchor().Row.ExtentEmuVisible - GetEndAnchor().RowOffset, 0L);
		if (extent < 0L)
		{
			extent = 0L;
		}
		return LengthUnitConverter.Convert(extent, LengthUnit.Emu, LengthUnit.Point);
	}

	[SpecialName]
	public override void SetHeight(double height)
	{
		// Keeps the start anchor and rebuilds the end at the new bottom, at the end anchor's
		// current left.
		SetEndAnchor(this.CreateAnchor(DrawingAnchorBase.GetLeftPoints(GetEndAnchor()), GetOffsetY() + height));
	}

	public override DrawingAnchorBase CloneForWorksheet(ExcelWorksheet worksheet)
	{
		return new MoveAndSizeAnchor(worksheet, this);
	}

	private static void NormalizeAnchors(AnchorCell start, AnchorCell end)
	{
		// An end cell in an earlier column or row than the start is rejected.
		if (start.Column.Index > end.Column.Index || start.Row.Index > end.Row.Index)
		{
			throw new SpreadsheetException(StringTable.GetLabel(-535511924));
		}
		// Within one column or row the offsets are swapped so that the start offset is never
		// larger than the end offset.
		if (start.Column.Index == end.Column.Index && start.ColumnOffset > end.ColumnOffset)
		{
			long columnOffset = start.ColumnOffset;
			start.ColumnOffset = end.ColumnOffset;
			end.ColumnOffset = columnOffset;
		}
		if (start.Row.Index == end.Row.Index && start.RowOffset > end.RowOffset)
		{
			long rowOffset = start.RowOffset;
			start.RowOffset = end.RowOffset;
			end.RowOffset = rowOffset;
		}
	}
}
