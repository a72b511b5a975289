/*
 * Exposes spreadsheet operations to COM clients, which pass workbooks, worksheets and options as
 * untyped objects. Each method casts them to the concrete types and forwards the call to the
 * workbook, worksheet or options API. Methods that take a workbook or worksheet as an object check
 * it for null before casting, so a missing argument raises an argument error; an object of the
 * wrong type still fails at the cast.
 */
using System.Runtime.InteropServices;
using System;
using System.ComponentModel;
                
namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Makes the public methods of this class callable through COM.
	/// </summary>
	[ComVisible(true)]
	public class ComHelper
	{
		public void ComSetLicense(string serialKey)
		{
			SpreadsheetInfo.SetLicense(serialKey);
		}

		public bool IsEncrypted(string path)
		{
			return XlsxLoadOptions.IsEncrypted(path);
		}

		public ExcelFile Load(string path)
		{
			return ExcelFile.Load(path);
		}

		public ExcelFile LoadWithOptions(string path, Object options)
		{
			// A null options value passes the cast unchanged; any object that is not load options
			// throws InvalidCastException.
			return ExcelFile.Load(path, (LoadOptions) options);
		}

		public void SaveWithOptions(Object file, string path, Object options)
		{
			// Only the workbook is null-checked; options is cast directly and handed to Save.
			ArgumentGuard.ThrowIfNull(file, StringTable.GetLabel(-535718495));
			((ExcelFile) file).Save(path, (SaveOptions) options);
		}

		public ExcelColumn GetColumn(Object sheet, int index)
		{
			ArgumentGuard.ThrowIfNull(sheet, StringTable.GetLabel(-535717681));
			// No range check is made here; the index goes straight to the worksheet's column
			// collection.
			return ((ExcelWorksheet) sheet).Columns[index];
		}

		public ExcelRow GetRow(Object sheet, int index)
		{
			ArgumentGuard.ThrowIfNull(sheet, StringTable.GetLabel(-535717681));
			return ((ExcelWorksheet) sheet).Rows[index];
		}

		public void RemoveColumn(Object sheet, int index)
		{
			ArgumentGuard.ThrowIfNull(sheet, StringTable.GetLabel(-535717681));
			((ExcelWorksheet) sheet).Columns.Remove(index);
		}

		public void RemoveRow(Object sheet, int index)
		{
			ArgumentGuard.ThrowIfNull(sheet, StringTable.GetLabel(-535717681));
			((ExcelWorksheet) sheet).Rows.Remove(index);
		}

		public void SetFrozenWorksheetPanes(Object sheet, string topLeftCell)
		{
			ArgumentGuard.ThrowIfNull(sheet, StringTable.GetLabel(-535717681));
			// Splits the cell name into row and column numbers for the split position. Note that
			// WorksheetPanes takes the column before the row, and the same cell name also sets the
			// top-left visible cell.
			CellRange.PositionToRowColumn(topLeftCell, out int row, out int column);
			((ExcelWorksheet) sheet).Panes = new WorksheetPanes(PanesState.Frozen, column, row, topLeftCell, PanePosition.BottomRight);
		}

		public void AddPageBreak(Object sheet, int index, bool horizontalBreak)
		{
			ArgumentGuard.ThrowIfNull(sheet, StringTable.GetLabel(-535717681));
			var ws = (ExcelWorksheet) sheet;
			// The flag only chooses which break collection receives the index.
			if (horizontalBreak)
				ws.HorizontalPageBreaks.Add(index);
			else
				ws.VerticalPageBreaks.Add(index);
		}

		#region Obsolete Methods

		[Obsolete(@"This method is not relevant anymore and will be removed in a future version. For more info, see https://docs.example/spreadsheet/help/html/Obsolete_Members.htm#ExcelFileLoadFromDirectory.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ExcelFile LoadXlsxFromDirectory(string path)
		{
			// Reads the directory with the default XLSX load options.
			return ExcelFile.LoadFromDirectory(path, LoadOptions.XlsxDefault);
		}

		[Obsolete(@"This method is not relevant anymore and will be removed in a future version. For more info, see https://docs.example/spreadsheet/help/html/Obsolete_Members.htm#ExcelFileSaveToDirectory.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SaveXlsxToDirectory(object file, string path)
		{
			ArgumentGuard.ThrowIfNull(file, StringTable.GetLabel(-535718495));
			((ExcelFile) file).SaveToDirectory(path, SaveOptions.XlsxDefault);
		}

		[Obsolete("Use 'ComHelper.SaveWithOptions' method instead and provide it the desired PdfSaveOptions object.")]
		public void SaveEntireFileToPdf(object file, string path)
		{
			// Builds PDF options whose selection covers the entire file.
			ArgumentGuard.ThrowIfNull(file, StringTable.GetLabel(-535718495));
			((ExcelFile) file).Save(path, new PdfSaveOptions { SelectionType = SelectionType.EntireFile });
		}
        #endregion
	}
}
