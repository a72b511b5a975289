/*
 * Builds and removes Excel-style subtotal groups in a worksheet range whose first row is a header.
 * The constructor picks a column for the total labels, and may insert a blank column at the left
 * of the range to get one. Create walks the group-by column and inserts a SUBTOTAL row after or
 * before each run of equal values, then adds a grand total row. Remove deletes every row that
 * holds a SUBTOTAL formula and clears the other rows' outline levels. Every row or column insert
 * and delete goes through ResizeRange, which replaces the shared range field so later relative
 * indexes stay correct.
 */
using System;
using System.Linq;

namespace GemBox.Spreadsheet
{
	internal sealed class SubtotalCreator
	{
		private const string SubtotalFormulaPrefix = "=SUBTOTAL";

		/// <summary>
		/// Not readonly, because every row or column insert or delete swaps in a resized range.
		/// </summary>
		private CellRange range;
		private readonly ExcelWorksheet sheet;
		private readonly int groupBy;
		private readonly int[] totals;
		/// <summary>
		/// Column, relative to the range, that receives the bold label text of each subtotal row.
		/// </summary>
		private readonly int groupHeader;
		private readonly string groupHeaderSufix;
		private readonly int functionNumber;
		private readonly bool summaryBelowData;
		private readonly bool pageBreaks;

		public SubtotalCreator(CellRange range, int groupByColumn, ConsolidationFunction function, int[] totalColumns,
			bool pageBreaks, bool summaryBelowData)
		{
			this.range = range;
			sheet = range.Parent;

			groupHeader = GetHeaderColumn(ref groupByColumn, ref totalColumns);
			groupBy = groupByColumn;
			totals = totalColumns;
			groupHeaderSufix = EnumHelper.GetDescription(function);
			functionNumber = (int) function;

			this.pageBreaks = pageBreaks;
			this.summaryBelowData = summaryBelowData;
		}

		/// <summary>
		/// Walks left from the group-by column to the first column that is not a total column.
		/// Example: group-by 1 with totals {0, 1} reaches -1, so a blank column is inserted at the
		/// range start. The header then becomes 0, group-by becomes 2 and totals become {1, 2}.
		/// </summary>
		private int GetHeaderColumn(ref int groupByColumn, ref int[] totalColumns)
		{
			var headerColumn = groupByColumn;
			while (totalColumns.Contains(headerColumn))
				headerColumn--;

			if (headerColumn == -1)
			{
				sheet.Columns.InsertEmpty(range.FirstColumnIndex);
				ResizeRange(true, false);
				headerColumn++;
				groupByColumn++;
				totalColumns = Array.ConvertAll(totalColumns, t => ++t);
			}

			return headerColumn;
		}

		public void Remove()
		{
			// Goes bottom-up so that deleting a row never shifts a row still to be visited.
			for (var row = range.Height - 1; row >= 0; row--)
			{
				var sheetRowIndex = row + range.FirstRowIndex;
				var excelRow = sheet.Rows[sheetRowIndex];

				// A row counts as a subtotal row when any cell within the range has a formula
				// starting with the prefix.
				if (Enumerable.Range(0, range.Width)
					.Select(c => excelRow.Cells[c + range.FirstColumnIndex].Formula)
					.Any(f => !string.IsNullOrEmpty(f) && f.StartsWith(SubtotalFormulaPrefix)))
				{
					// Drops a break that Create may have placed just below this row.
					sheet.HorizontalPageBreaks.Remove(sheetRowIndex + 1);
					sheet.Rows.Remove(sheetRowIndex);
					ResizeRange(false, true);
				}
				else if (excelRow.OutlineLevel != 0)
				{
					excelRow.OutlineLevel = 0;
				}
			}
		}

		public void Create()
		{
			if (!summaryBelowData)
				sheet.ViewOptions.OutlineRowButtonsBelow = false;

			// Row 0 is the header, so data starts at relative row 1.
			var groupStart = 1;
			var firstGroupValue = range[groupStart, groupBy].GetFormattedValue();

			for (var row = groupStart; row < range.Height; row++)
			{
				var cell = range[row, groupBy];
				cell.Row.OutlineLevel = 2;
				var groupEndValue = cell.GetFormattedValue();

				// Empty group-by cells do not end a group; they stay in the current one.
				if (groupEndValue != firstGroupValue && !string.IsNullOrEmpty(groupEndValue))
				{
					InsertSubtotalRow(groupStart, row - 1, firstGroupValue);
					if (pageBreaks)
						sheet.HorizontalPageBreaks.Add(range.FirstRowIndex + row + 1);

					// The insert pushed the current row down to row + 1, where it starts the new
					// group. The loop increment then steps past it, which is harmless because its
					// outline level was set before the insert and its value is the new group
					// value.
					firstGroupValue = groupEndValue;
					groupStart = row = row + 1;
				}
			}

			// Closes the last group, which the loop never ends.
			InsertSubtotalRow(groupStart, range.Height - 1, firstGroupValue);
			InsertGrandtotalRow();

			if (pageBreaks && summaryBelowData)
				sheet.HorizontalPageBreaks.Add(range.FirstRowIndex + range.Height);
		}

		private void InsertSubtotalRow(int groupStart, int groupEnd, string groupValue)
		{
			// When the total goes above the data, InsertRow moves groupStart and groupEnd down by
			// one, so the formula still spans the data rows.
			var groupSubtotal = InsertRow(ref groupStart, ref groupEnd);
			range[groupSubtotal, 0].Row.OutlineLevel = 1;

			SetSubtotalCells(groupSubtotal, $"{groupValue} {groupHeaderSufix}", groupStart, groupEnd);
		}

		private void InsertGrandtotalRow()
		{
			var groupStart = 1;
			var groupEnd = range.Height - 1;

			var grandTotalRow = InsertRow(ref groupStart, ref groupEnd);
			range[grandTotalRow, 0].Row.OutlineLevel = 0;

			// Example with totals above and one group: the grand total goes to row 1, the group
			// total moves to row 2 and data starts at row 3, hence groupStart + 1. With totals
			// below, groupEnd is the last group total row and groupEnd - 1 is the last data row.
			// Subtotal rows left inside the span are not counted twice, because SUBTOTAL ignores
			// nested SUBTOTAL results.
			var selectiveRangeStart = summaryBelowData ? groupStart : groupStart + 1;
			var selectiveRangeEnd = summaryBelowData ? groupEnd - 1 : groupEnd;

			SetSubtotalCells(grandTotalRow, $"Grand {groupHeaderSufix}", selectiveRangeStart, selectiveRangeEnd);
		}

		private void SetSubtotalCells(int groupSubtotal, string headerText, int groupStart, int groupEnd)
		{
			var cell = range[groupSubtotal, groupHeader];
			cell.Value = headerText;
			cell.Style.Font.Weight = ExcelFont.BoldWeight;

			// Each total column gets a formula such as =SUBTOTAL(n,C2:C5), where n is the
			// consolidation function's number.
			foreach (var total in totals)
				range[groupSubtotal, total].Formula =
					$"{SubtotalFormulaPrefix}({functionNumber},{range[groupStart, total].Name}:{range[groupEnd, total].Name})";
		}

		/// <summary>
		/// Inserts a copy of a neighbouring row, so the new row keeps that row's formatting, then
		/// empties its values, formulas, hyperlinks and comments. Below the data, the new row goes
		/// after groupEnd and copies the group's last row. Above the data, it goes at groupStart
		/// and pushes the group down, so both bounds move by one. The return value is the new row's
		/// index relative to the range.
		/// </summary>
		private int InsertRow(ref int groupStart, ref int groupEnd)
		{
			var rowIndex = range.FirstRowIndex;
			var rows = sheet.Rows;

			if (summaryBelowData)
			{
				rowIndex += groupEnd + 1;
				rows.InsertCopy(rowIndex, rows[rowIndex - 1]);
			}
			else
			{
				rowIndex += groupStart;
				rows.InsertCopy(rowIndex, rows[rowIndex]);

				groupStart++;
				groupEnd++;
				
				if (pageBreaks)
				{
					// A break found just below the inserted row is moved onto it, so the page
					// starts with the subtotal row instead of just under it.
					var pageBreak = sheet.HorizontalPageBreaks.FirstOrDefault(pb => pb.Row == (rowIndex + 1));
					if (pageBreak != null)
						pageBreak.Row = rowIndex;
				}
			}

			ResizeRange(true, true);
			foreach (var cell in rows[rowIndex].AllocatedCells)
			{
				cell.Value = null;
				cell.Formula = null;
				cell.Hyperlink = null;
				cell.Comment = null;
			}

			return rowIndex - range.FirstRowIndex;
		}

		/// <summary>
		/// Keeps the top-left corner fixed and grows or shrinks the last row or the last column by
		/// one.
		/// </summary>
		private void ResizeRange(bool expand, bool byRow)
		{
			var change = expand ? 1 : -1;

			range = sheet.Cells.GetSubrangeAbsolute(
				range.FirstRowIndex, range.FirstColumnIndex,
				range.LastRowIndex + (byRow ? change : 0), range.LastColumnIndex + (!byRow ? change : 0));
		}
	}
}
