/*
 * Adds binary records to the preserved worksheet part, grouped by row, by cell and by sheet, plus
 * a per-cell flag for showing phonetics.
 */
using GemBox.Spreadsheet.OpenXml.Preservation;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.Xlsb.Preservation
{
	internal class PreservedBinaryWorksheetPart : PreservedWorksheetPart
	{
		public IDictionary<ExcelRow, PreservedBinaryRecords> RowRecords { get; set; } = new Dictionary<ExcelRow, PreservedBinaryRecords>();

		public IDictionary<ExcelCell, PreservedBinaryRecords> CellRecords { get; set; } = new Dictionary<ExcelCell, PreservedBinaryRecords>();

		public IDictionary<ExcelCell, bool> ShowPhonetics { get; } = new Dictionary<ExcelCell, bool>();

		public PreservedBinaryRecords SheetRecords { get; set; } = new PreservedBinaryRecords();
	}
}
