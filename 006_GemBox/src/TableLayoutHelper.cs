/*
 * Converts table and cell preferred widths to points, and rebuilds a table's column grid from its
 * cells' widths. Resolution is mutually recursive: a percentage or auto table width is taken from
 * the parent section's content width, a header/footer's section, or the enclosing cell. A
 * percentage cell width is taken from its table's width, and an auto cell width from column widths
 * or from other rows. NormalizeColumns gathers the distinct cumulative cell edges across all rows
 * and makes one column per gap. It then sets column spans and collapses the vertical merges that
 * are marked in RowSpan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;
using GemBox.Document.Tables;

internal static class TableLayoutHelper
{
	/// <summary>
	/// Gets table preferred width in points.
	/// </summary>
	public static double GetTableWidth(Table table)
	{
		double result = 0.0;
		// Used only when the table has no parent: a 50% table without a parent resolves to 50.
		int defaultWidth = 100;
		TableFormat tableFormat = table.TableFormat;
		TableWidth preferredWidth = tableFormat.PreferredWidth;
		switch (preferredWidth.Unit)
		{
		case TableWidthUnit.Point:
			preferredWidth = tableFormat.PreferredWidth;
			result = preferredWidth.Value;
			break;
		case TableWidthUnit.Percentage:
		{
			preferredWidth = tableFormat.PreferredWidth;
			double value = preferredWidth.Value;
			if (table.Parent != null)
			{
				// For any other parent element type, result stays 0.
				switch (table.Parent.ElementType)
				{
				case ElementType.Section:
					result = GetSectionContentWidth((Section)table.Parent) * value / 100.0;
					break;
				case ElementType.HeaderFooter:
					result = GetSectionContentWidth(((HeaderFooter)table.Parent).Parent) * value / 100.0;
					break;
				case ElementType.TableCell:
					result = GetCellWidth((TableCell)table.Parent) * value / 100.0;
					break;
				}
			}
			else
			{
				result = (double)defaultWidth * value / 100.0;
			}
			break;
		}
		case TableWidthUnit.Auto:
			if (table.Parent != null)
			{
				switch (table.Parent.ElementType)
				{
				case ElementType.Section:
					result = GetSectionContentWidth((Section)table.Parent);
					break;
				case ElementType.HeaderFooter:
					result = GetSectionContentWidth(((HeaderFooter)table.Parent).Parent);
					break;
				case ElementType.TableCell:
					result = GetCellWidth((TableCell)table.Parent);
					break;
				}
			}
			else
			{
				result = defaultWidth;
			}
			break;
		}
		return result;
	}

	private static double GetSectionContentWidth(Section section)
	{
		PageSetup pageSetup = section.PageSetup;
		// Example: a 612 pt page with 72 pt left and right margins gives 468.
		return pageSetup.PageWidth - pageSetup.PageMargins.Left - pageSetup.PageMargins.Right;
	}

	/// <summary>
	/// Gets table cell preferred width in points.
	/// </summary>
	public static double GetCellWidth(TableCell cell)
	{
		double result = 0.0;
		TableCellFormat cellFormat = cell.CellFormat;
		Table parent = cell.Parent.Parent;
		TableWidth preferredWidth = cellFormat.PreferredWidth;
		switch (preferredWidth.Unit)
		{
		case TableWidthUnit.Point:
			result = preferredWidth.Value;
			break;
		case TableWidthUnit.Percentage:
			result = GetTableWidth(parent) * preferredWidth.Value / 100.0;
			break;
		case TableWidthUnit.Auto:
			// The cell's columns exist when the count covers index plus span: a cell at index 2
			// spanning 2 needs at least 4 columns. Otherwise the width is estimated.
			result = (parent.Columns.Count >= cell.GetColumnIndex() + cell.ColumnSpan) ? SumColumnWidths(cell, parent) : EstimateAutoCellWidth(cell, parent);
			break;
		}
		return result;
	}

	private static double SumColumnWidths(TableCell cell, Table table)
	{
		double result = 0.0;
		for (int i = 0; i < cell.ColumnSpan; i++)
		{
			result += table.Columns[cell.GetColumnIndex() + i].PreferredWidth;
		}
		return result;
	}

	private static double EstimateAutoCellWidth(TableCell cell, Table table)
	{
		double result = 0.0;
		int rowIndex = cell.Parent.Index();
		int cellIndex = cell.Parent.Cells.IndexOf(cell);
		TableCell autoCell;
		// First choice is the last earlier row whose cell at the same position has no format or a
		// non-auto width; that cell's width is used.
		if (Enumerable.LastOrDefault(table.Rows, (TableRow row) => row.Index() <= rowIndex - 1 && row.Cells.Count > cellIndex && (row.Cells[cellIndex].CellFormat == null || row.Cells[cellIndex].CellFormat.PreferredWidth.Unit != TableWidthUnit.Auto)) is TableRow sizedRow)
		{
			result = GetCellWidth(sizedRow.Cells[cellIndex]);
		}
		else if (Enumerable.FirstOrDefault(table.Rows, (TableRow row) => row.Cells.Count > cellIndex && row.Cells[cellIndex].CellFormat != null && row.Cells[cellIndex].CellFormat.PreferredWidth.Unit == TableWidthUnit.Auto) is TableRow autoRow && (autoCell = autoRow.Cells[cellIndex]) != cell)
		{
			// Next choice is the first row whose cell at that position is auto, used only if it is
			// a different cell from this one.
			result = GetCellWidth(autoCell);
		}
		else
		{
			// Fallback: span 1, CellCount() 4 and a 400 pt table give 100.
			double share = (double)cell.ColumnSpan / (double)table.CellCount();
			result = GetTableWidth(table) * share;
		}
		return result;
	}

	/// <summary>
	/// Builds table columns from cell edges and resolves horizontally and vertically merged cells.
	/// </summary>
	/// <param name="table">The table.</param>
	public static void NormalizeColumns(Table table)
	{
		ArgumentValidator.IsNull(table, ResourceStrings.GetString(-1865410443));
		// Cumulative right edges of cells. Edges within 0.1 pt of an existing one are treated as
		// the same boundary, so rows with slightly different widths share columns.
		List<double> borders = new List<double>();
		foreach (TableRow current in table.Rows)
		{
			double runningWidth = 0.0;
			foreach (TableCell cell in current.Cells)
			{
				runningWidth += GetCellPreferredWidth(cell);
				if (borders.Exists((double edge) => Math.Abs(runningWidth - edge) < 0.1))
				{
					continue;
				}
				borders.Add(runningWidth);
			}
		}
		// Sorted edges become column widths by difference, rounded to 2 decimals: edges 100, 250,
		// 400 give 100, 150, 150.
		borders.Sort();
		double previousBorder = 0.0;
		foreach (double border in borders)
		{
			table.Columns.Add(new TableColumn(Math.Round(border - previousBorder, 2)));
			previousBorder = border;
		}
		// Per column index, the cell that began the currently open vertical merge.
		TableCell[] openMerges = new TableCell[borders.Count];
		foreach (TableRow row in table.Rows)
		{
			double rowWidth = 0.0;
			int nextColumn = 0;
			List<TableCell> continuedCells = new List<TableCell>();
			foreach (TableCell cell2 in row.Cells)
			{
				int columnIndex = nextColumn;
				rowWidth += GetCellPreferredWidth(cell2);
				// Finds the edge matching this cell's right side. A match past nextColumn sets the
				// span, e.g. nextColumn 1 matching i=3 gives span 3. With no match, nextColumn
				// does not advance.
				for (int i = nextColumn; i < borders.Count; i++)
				{
					if (Math.Abs(rowWidth - borders[i]) < 0.1)
					{
						if (i > nextColumn)
						{
							cell2.ColumnSpan = i - nextColumn + 1;
						}
						nextColumn = i + 1;
						break;
					}
				}
				if (columnIndex < openMerges.Length)
				{
					// Incoming RowSpan acts as a marker: 1 closes any open merge, 2 opens one, and
					// 3 continues one. Cells marked 2, 3, 3 leave the first cell with RowSpan 3
					// and the other two removed.
					switch (cell2.RowSpan)
					{
					case 1:
						if (openMerges[columnIndex] != null)
						{
							openMerges[columnIndex] = null;
						}
						break;
					case 2:
						openMerges[columnIndex] = cell2;
						cell2.RowSpan = 1;
						break;
					case 3:
						if (openMerges[columnIndex] == null)
						{
							// A continuation with no open merge in its column is rejected.
							throw new InvalidOperationException(ResourceStrings.GetString(-1864910462));
						}
						openMerges[columnIndex].RowSpan++;
						cell2.RowSpan = 1;
						continuedCells.Add(cell2);
						break;
					}
				}
				if (cell2.CellFormat.PreferredWidth.Unit == TableWidthUnit.Auto)
				{
					// Auto widths keep their unit but have their value reset to 0.
					cell2.CellFormat.PreferredWidth = new TableWidth(0.0, TableWidthUnit.Auto);
				}
			}
			// Continued cells are removed only after the loop over this row's cells has finished.
			foreach (TableCell mergedCell in continuedCells)
			{
				row.Cells.Remove(mergedCell);
			}
		}
	}

	/// <summary>
	/// Gets cell preferred width in points without resolving automatic widths.
	/// </summary>
	/// <param name="cell">The cell.</param>
	/// <returns>Preferred width of the cell in points.</returns>
	public static double GetCellPreferredWidth(TableCell cell)
	{
		double result = 0.0;
		TableCellFormat cellFormat = cell.CellFormat;
		switch (cellFormat.PreferredWidth.Unit)
		{
		// Auto returns its stored value unresolved, unlike GetCellWidth, so edge positions are
		// computed from raw values.
		case TableWidthUnit.Auto:
		case TableWidthUnit.Point:
			result = cellFormat.PreferredWidth.Value;
			break;
		case TableWidthUnit.Percentage:
		{
			double value = cellFormat.PreferredWidth.Value;
			result = GetTableWidth(cell.Parent.Parent) * value / 100.0;
			break;
		}
		}
		return result;
	}
}
