/*
 * Tracks merged table cells while grid cells are visited one by one. cajk maps each grid column to
 * the cell whose row span is growing there, and cajl holds the cell whose column span is growing.
 * TryMergeCell works at the current gridIndex, and Advance then moves it on by the cell's width.
 * Reset returns to column 0 and drops cajl but keeps cajk, so vertical merges carry on.
 */
using GemBox.Document;
using GemBox.Document.Tables;
using System;
using System.Collections.Generic;

internal sealed partial class TableSpanTracker
{
	private int gridIndex;

	public TableSpanTracker()
	{
		cajk = new Dictionary<int, TableCell>();
	}

	public bool TryMergeCell(CellFormatSource rowGridCell, TableCellFormat definedCellFormat, Func<TableCell> createTableCell)
	{
		// First() drives row spans and Second() drives column spans. Vertical state is left alone
		// for a horizontal continuation. Any value other than Continue or Restart ends the
		// column's vertical merge.
		if (rowGridCell.Second() != NumberingRestart.Continue)
		{
			switch (rowGridCell.First())
			{
				default:
					cajk.Remove(gridIndex);
					break;

				case NumberingRestart.Continue:
					if (cajk.TryGetValue(gridIndex, out TableCell mergedCell))
					{
						// The bottom border is taken from the absorbed cell's format, and the left
						// and right borders are reconciled by MergeBorder.
						mergedCell.RowSpan++;
						if (definedCellFormat != null)
							MergeBorders(mergedCell.CellFormat.Borders, definedCellFormat.Borders, SingleBorderType.Bottom, SingleBorderType.Left, SingleBorderType.Right);
					}
					break;

				case NumberingRestart.Restart:
					cajk[gridIndex] = createTableCell();
					break;
			}
		}

		if (rowGridCell.First() != NumberingRestart.Continue)
		{
			switch (rowGridCell.Second())
			{
				default:
					this.cajl = null;
					break;

				case NumberingRestart.Continue:
					if (cajl != null)
					{
						cajl.ColumnSpan++;
						if (definedCellFormat != null)
							MergeBorders(cajl.CellFormat.Borders, definedCellFormat.Borders, SingleBorderType.Right, SingleBorderType.Top, SingleBorderType.Bottom);
					}
					break;

				case NumberingRestart.Restart:
					cajl = createTableCell();
					break;
			}
		}

		// Take a cell three grid columns wide that continues a horizontal merge whose ColumnSpan
		// is 2. The block above already added 1, making 3, and this adds 2, giving 5. If First()
		// was Continue, that block was skipped, so all 3 are added here, again giving 5.
		if (rowGridCell.Count() > 1)
		{
			if (rowGridCell.Second() == NumberingRestart.Continue && cajl != null)
			{
				// The horizontal block above has already added one column and merged the borders,
				// unless it was skipped for a vertical continuation.
				bool alreadyCounted = rowGridCell.First() != NumberingRestart.Continue;
				cajl.ColumnSpan += alreadyCounted ? rowGridCell.Count() - 1 : rowGridCell.Count();
				if (definedCellFormat != null && !alreadyCounted)
					MergeBorders(cajl.CellFormat.Borders, definedCellFormat.Borders, SingleBorderType.Right, SingleBorderType.Top, SingleBorderType.Bottom);
			}
			else
			{
				createTableCell().ColumnSpan = rowGridCell.Count();
			}
		}

		// True when the grid cell was absorbed into an existing vertical or horizontal merge.
		return (rowGridCell.First() == NumberingRestart.Continue && cajk.ContainsKey(gridIndex))
			|| (rowGridCell.Second() == NumberingRestart.Continue && this.cajl != null);
	}

	public void Advance(CellFormatSource rowGridCell)
	{
		gridIndex += rowGridCell.Count();
	}

	public void Reset()
	{
		this.cajl = null;
		gridIndex = 0;
	}

	private static void MergeBorders(MultipleBorders thisBordersTo, MultipleBorders otherBordersFrom, SingleBorderType resolvableBorderType, SingleBorderType bordersToSetFirst, SingleBorderType bordersToSetSecond)
	{
		thisBordersTo.clsn(resolvableBorderType, otherBordersFrom.clsm(resolvableBorderType));
		MergeBorder(thisBordersTo, otherBordersFrom, bordersToSetFirst);
		MergeBorder(thisBordersTo, otherBordersFrom, bordersToSetSecond);
	}

	private static void MergeBorder(MultipleBorders thisBordersTo, MultipleBorders otherBordersFrom, SingleBorderType bordersToSet)
	{
		SingleBorder? thisBorder = thisBordersTo.clsm(bordersToSet);
		SingleBorder? otherBorder = otherBordersFrom.clsm(bordersToSet);

		if (thisBorder != otherBorder)
		{
			// When the sides differ, a merged side already styled None is kept. Otherwise the
			// other side is copied in if its style is None, and any other mismatch, a null side
			// included, passes null to clsn.
			if (thisBorder?.Style == SingleBorderStyle.None)
				return;

			if (otherBorder?.Style == SingleBorderStyle.None)
				thisBordersTo.clsn(bordersToSet, otherBorder);
			else
				thisBordersTo.clsn(bordersToSet, default(SingleBorder?));
		}
	}
}
