/*
 * Describes a range location by its worksheet, range, row index and column index.
 */
using System;
using GemBox.Spreadsheet.Charting;

namespace GemBox.Spreadsheet
{
	interface IAbstractRangeInfo
	{
		ExcelWorksheet Worksheet { get; }
		AbstractRange Range { get; }
		int RowIndex { get; }
		int ColumnIndex { get; }
		
	}
}
