/*
 * Positions a worksheet picture in one of three ways: as a fixed rectangle, as one anchor cell
 * plus a fixed size, or as two anchor cells. Every variant converts between sheet coordinates in
 * EMU and anchor cells (index plus EMU offset). It does this by walking column widths (256ths of a
 * zero-character width) and row heights (twips), each converted to EMU. CreatePicturePositioning
 * picks the variant from a PositioningMode, and each variant derives whichever of cells or
 * rectangle it does not store from the worksheet's current extents.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;

namespace GemBox.Spreadsheet
{
	internal abstract class PicturePositioning
	{
		public abstract PositioningMode Positioning { get; }
		public abstract AnchorCell GetTopLeftCell(ExcelWorksheet ws);
		public abstract AnchorCell GetBottomRightCell(ExcelWorksheet ws);
		public abstract LongRectangle GetRectangle(ExcelWorksheet ws);

		protected static AnchorCell GetAnchorCell(ExcelWorksheet ws, long x, long y)
		{
			return GetAnchorCell(ws, null, x, y);
		}

		/// <summary>
		/// With a null start, the walk begins at cell 0 with offset 0, so x and y are absolute
		/// sheet coordinates; otherwise they are distances measured from the start cell's position.
		/// </summary>
		protected static AnchorCell GetAnchorCell(ExcelWorksheet ws, AnchorCell start, long x, long y)
		{
			int column;
			int row;
			long columnOffset;
			long rowOffset;

			// 16384 columns and 1048576 rows are the walk limits, so the resulting index never
			// exceeds 16383 or 1048575.
			GetAnchorCellPart(ws.Columns, LengthUnit.ZeroCharacterWidth256thPart, start == null ? 0 : start.Column.Index, start == null ? 0 : start.ColumnOffset, x, 16384, out column, out columnOffset);
			GetAnchorCellPart(ws.Rows, LengthUnit.Twip, start == null ? 0 : start.Row.Index, start == null ? 0 : start.RowOffset, y, 1048576, out row, out rowOffset);

			return new AnchorCell(ws.Columns[column], ws.Rows[row], columnOffset, rowOffset);
		}

		/// <summary>
		/// Subtracts each cell's EMU extent from the remaining length until the remainder would
		/// fall more than half an EMU short of the current cell, and returns that cell with the
		/// rounded remainder as its offset. Example: start at 0 with offset 0, length 100, cells 60
		/// wide: 100-60=40 is kept, then 40-60=-20 stops, giving index 1, offset 40.
		/// </summary>
		private static void GetAnchorCellPart(ExcelRowColumnCollectionBase colRowBase, LengthUnit colRowBaseUnit, int startCellIndex, long startCellOffset, long length, int max, out int endCellIndex, out long endCellOffset)
		{
			double offsetRemainder = length + startCellOffset;
			double colRowBaseLength;

			for (; startCellIndex < max - 1; startCellIndex++)
			{
				colRowBaseLength = LengthUnitConverter.Convert(colRowBase.GetItem(startCellIndex).Extent, colRowBaseUnit, LengthUnit.Emu);

				// The -0.5 tolerance treats a remainder that exactly reaches a cell boundary, up
				// to rounding, as still covering that cell.
				if (offsetRemainder - colRowBaseLength < (-0.5))
					break;

				offsetRemainder -= colRowBaseLength;
			}

			endCellIndex = startCellIndex;
			endCellOffset = (long)Math.Round(offsetRemainder);
		}

		protected static LongRectangle CalculateRectangle(ExcelWorksheet ws, AnchorCell topLeftCell, long width, long height)
		{
			// Passing the top-left cell as the bottom-right of a null-start measurement yields its
			// distance from the sheet origin, so the dummy's width and height are really the
			// picture's x and y.
			var dummyRectangle = CalculateRectangle(ws, null, topLeftCell);
			return new LongRectangle(dummyRectangle.Width, dummyRectangle.Height, width, height);
		}

		protected static LongRectangle CalculateRectangle(ExcelWorksheet ws, AnchorCell topLeftCell, AnchorCell bottomRightCell)
		{
			long x = 0;
			long y = 0;

			if (topLeftCell != null)
			{
				GetXYPart(ws.Columns, LengthUnit.ZeroCharacterWidth256thPart, 0, 0, topLeftCell.Column.Index, topLeftCell.ColumnOffset, out x);
				GetXYPart(ws.Rows, LengthUnit.Twip, 0, 0, topLeftCell.Row.Index, topLeftCell.RowOffset, out y);
			}

			long width;
			GetXYPart(ws.Columns, LengthUnit.ZeroCharacterWidth256thPart, topLeftCell == null ? 0 : topLeftCell.Column.Index, topLeftCell == null ? 0 : topLeftCell.ColumnOffset, bottomRightCell.Column.Index, bottomRightCell.ColumnOffset, out width);

			long height;
			GetXYPart(ws.Rows, LengthUnit.Twip, topLeftCell == null ? 0 : topLeftCell.Row.Index, topLeftCell == null ? 0 : topLeftCell.RowOffset, bottomRightCell.Row.Index, bottomRightCell.RowOffset, out height);

			return new LongRectangle(x, y, width, height);
		}

		/// <summary>
		/// Adds the EMU extents of cells from startCellIndex up to cellIndex (exclusive), subtracts
		/// the start offset and adds the end offset, with each offset capped at its own cell's
		/// extent. Example: cells 60 wide, from (0, 10) to (2, 70): 120-10+60=170.
		/// </summary>
		private static void GetXYPart(ExcelRowColumnCollectionBase colRowBase, LengthUnit colRowBaseUnit, int startCellIndex, long startCellOffset, int cellIndex, long cellOffset, out long length)
		{
			var endCellOutOffset = 0d;

			for (int i = startCellIndex; i < cellIndex; i++)
				endCellOutOffset += GetNextXYPart(colRowBase, colRowBaseUnit, startCellIndex, i, ref startCellOffset);

			// This call is made only to cap cellOffset at the end cell's extent; its returned
			// extent is not part of the sum.
			GetNextXYPart(colRowBase, colRowBaseUnit, cellIndex, cellIndex, ref cellOffset);

			length = (long)Math.Round(endCellOutOffset) - startCellOffset + cellOffset;
		}

		/// <summary>
		/// Hidden cells contribute zero, and their offsets are left uncapped.
		/// </summary>
		private static double GetNextXYPart(ExcelRowColumnCollectionBase colRowBase, LengthUnit colRowBaseUnit, int startCellIndex, int currentIndex, ref long startCellOffset)
		{
			double result = 0;
			ExcelColumnRowBase columnRow = colRowBase.GetItem(currentIndex);

			if (!columnRow.Hidden)
			{
				result = LengthUnitConverter.Convert(columnRow.Extent, colRowBaseUnit, LengthUnit.Emu);

				// Only the first cell of the walk has its offset capped.
				if (startCellIndex == currentIndex)
					startCellOffset = startCellOffset > result ? (long)result : startCellOffset;
			}

			return result;
		}

		public static PicturePositioning CreatePicturePositioning(ExcelWorksheet ws, LongRectangle rectangle, PositioningMode mode)
		{
			switch (mode)
			{
				case PositioningMode.FreeFloating:
					return new AbsolutePicturePositioning(rectangle);
				case PositioningMode.Move:
					return new OneAnchorCellPicturePositioning(ws, rectangle);
				default:
					// Any mode other than FreeFloating or Move, including MoveAndSize, gets two
					// anchor cells.
					return new TwoAnchorCellPicturePositioning(ws, rectangle);
			}
		}
	}

	internal sealed class TwoAnchorCellPicturePositioning : PicturePositioning
	{
		private readonly AnchorCell topLeftCell;
		private readonly AnchorCell bottomRightCell;

		public TwoAnchorCellPicturePositioning(AnchorCell topLeftCell, AnchorCell bottomRightCell)
		{
			this.topLeftCell = topLeftCell;
			this.bottomRightCell = bottomRightCell;
		}

		/// <summary>
		/// The bottom-right cell is found by walking the width and height onward from the top-left
		/// cell, not from the origin.
		/// </summary>
		public TwoAnchorCellPicturePositioning(ExcelWorksheet ws, LongRectangle rectangle)
		{
			this.topLeftCell = PicturePositioning.GetAnchorCell(ws, rectangle.X, rectangle.Y);
			this.bottomRightCell = PicturePositioning.GetAnchorCell(ws, this.topLeftCell, rectangle.Width, rectangle.Height);
		}

		public override PositioningMode Positioning
		{
			get
			{
				return PositioningMode.MoveAndSize;
			}
		}

		public override AnchorCell GetTopLeftCell(ExcelWorksheet ws)
		{
			return this.topLeftCell;
		}

		public override AnchorCell GetBottomRightCell(ExcelWorksheet ws)
		{
			return this.bottomRightCell;
		}

		/// <summary>
		/// Recomputed from current extents on each call, so resizing the spanned rows or columns
		/// changes the rectangle.
		/// </summary>
		public override LongRectangle GetRectangle(ExcelWorksheet ws)
		{
			return PicturePositioning.CalculateRectangle(ws, this.topLeftCell, this.bottomRightCell);
		}
	}

	internal sealed class OneAnchorCellPicturePositioning : PicturePositioning
	{
		private readonly AnchorCell topLeftCell;
		private readonly long height;
		private readonly long width;

		public OneAnchorCellPicturePositioning(AnchorCell topLeftCell, long width, long height)
		{
			this.topLeftCell = topLeftCell;
			this.height = height;
			this.width = width;
		}

		/// <summary>
		/// The size is kept as given; only the position is turned into a cell.
		/// </summary>
		public OneAnchorCellPicturePositioning(ExcelWorksheet ws, LongRectangle rectangle)
		{
			this.topLeftCell = PicturePositioning.GetAnchorCell(ws, rectangle.X, rectangle.Y);
			this.height = rectangle.Height;
			this.width = rectangle.Width;
		}

		public override PositioningMode Positioning
		{
			get
			{
				return PositioningMode.Move;
			}
		}

		public override AnchorCell GetTopLeftCell(ExcelWorksheet ws)
		{
			return this.topLeftCell;
		}

		/// <summary>
		/// Derived on each call from the stored size, so it follows later changes in row and column
		/// sizes.
		/// </summary>
		public override AnchorCell GetBottomRightCell(ExcelWorksheet ws)
		{
			return PicturePositioning.GetAnchorCell(ws, this.topLeftCell, width, height);
		}

		public override LongRectangle GetRectangle(ExcelWorksheet ws)
		{
			return PicturePositioning.CalculateRectangle(ws, this.topLeftCell, this.width, this.height);
		}
	}

	internal sealed class AbsolutePicturePositioning : PicturePositioning
	{
		private readonly LongRectangle rectangle;

		public AbsolutePicturePositioning(LongRectangle rectangle)
		{
			this.rectangle = rectangle;
		}

		public override PositioningMode Positioning
		{
			get
			{
				return PositioningMode.FreeFloating;
			}
		}

		public override AnchorCell GetTopLeftCell(ExcelWorksheet ws)
		{
			return PicturePositioning.GetAnchorCell(ws, rectangle.X, rectangle.Y);
		}

		/// <summary>
		/// Measured from the sheet origin, so the far corner is X+Width and Y+Height.
		/// </summary>
		public override AnchorCell GetBottomRightCell(ExcelWorksheet ws)
		{
			return PicturePositioning.GetAnchorCell(ws, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
		}

		public override LongRectangle GetRectangle(ExcelWorksheet ws)
		{
			return this.rectangle;
		}
	}
}
