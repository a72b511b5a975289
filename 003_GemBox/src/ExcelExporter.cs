/*
 * Ranks spreadsheet pictures by the cell their top-left anchor starts from: lower row first, then
 * lower column.
 */
using GemBox.Spreadsheet;
using System;
using System.Linq;

internal sealed class ExcelExporter : ExcelWriterBase, System.IDisposable
{
	private sealed class PicturePositionComparer
	{
		public int Compare(GemBox.Spreadsheet.ExcelPicture first, GemBox.Spreadsheet.ExcelPicture second)
		{
			GemBox.Spreadsheet.AnchorCell firstFrom = first.Position.From;
			GemBox.Spreadsheet.AnchorCell secondFrom = second.Position.From;
			if (firstFrom.Row.Index > secondFrom.Row.Index)
			{
				return 1;
			}
			if (firstFrom.Row.Index < secondFrom.Row.Index)
			{
				return -1;
			}
			// Rows are equal here, so the column difference decides; for columns 5 and 2 this
			// gives 3, which sorts the first picture later.
			return firstFrom.Column.Index - secondFrom.Column.Index;
		}
	}
}
