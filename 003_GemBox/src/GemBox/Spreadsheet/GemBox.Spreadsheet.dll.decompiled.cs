/*
 * Turns parsed formula references back into formula text in A1 and R1C1 notation, handles table
 * references, and holds per-row height and cell data. ExcelReferenceWriteContext checks the
 * reference's Value and branches on worksheet, range or cell. External references get a sheet
 * prefix made of a path with the file name in brackets, looked up first in ExcelFileStore.items
 * and then in the referencing file's cachedExcelFiles. TableReference sends both its A1 and R1C1
 * output through WriteTableReference. ExcelRowData keeps its height as -1 until one is set and
 * clones its cells when copied to another worksheet.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Most members are virtual, so a derived context can override how each kind of reference is
	/// rendered.
	/// </summary>
	internal class ExcelReferenceWriteContext : IExcelReferenceWriteContext
	{
		/// <summary>
		/// A worksheet value with no cell area gives "Sheet!#REF!". For external references, the
		/// file identifier is joined to the sheet name before escaping, so both are quoted as one
		/// token, and displayWorksheet is passed as false because the prefix is already written.
		/// Any other value type gives "#REF!".
		/// </summary>
		public virtual string WriteAbstractRangeReference(AbstractRangeReference reference)
		{
			object value = reference.Value;
			ExcelWorksheet worksheet;
			if ((worksheet = (value as ExcelWorksheet)) != null)
			{
				return string.Format("{0}!{1}", reference.IsExternal ? ExcelWorksheet.EscapeName(GetExternalFileIdentifier(reference) + worksheet.Name) : ExcelWorksheet.EscapeName(worksheet.Name), "#REF!");
			}
			CellRange cellRange;
			if ((cellRange = (value as CellRange)) != null)
			{
				return reference.IsExternal ? string.Format("{0}!{1}", ExcelWorksheet.EscapeName(GetExternalFileIdentifier(reference) + cellRange.Parent.Name), cellRange.GetName(false, reference.firstRowAbsolute, reference.firstColumnAbsolute, reference.lastRowAbsolute, reference.lastColumnAbsolute)) : cellRange.GetName(reference.displayWorksheet, reference.firstRowAbsolute, reference.firstColumnAbsolute, reference.lastRowAbsolute, reference.lastColumnAbsolute);
			}
			ExcelCell cell;
			if ((cell = (value as ExcelCell)) != null)
			{
				return reference.IsExternal ? string.Format("{0}!{1}", ExcelWorksheet.EscapeName(GetExternalFileIdentifier(reference) + cell.Worksheet.Name), cell.GetName(false, reference.firstRowAbsolute, reference.firstColumnAbsolute)) : cell.GetName(reference.displayWorksheet, reference.firstRowAbsolute, reference.firstColumnAbsolute);
			}
			return "#REF!";
		}

		/// <summary>
		/// Follows the same branches as WriteAbstractRangeReference, but relative parts are written
		/// as offsets from callerCell, so callerCell must be non-null for range and cell values.
		/// </summary>
		public string WriteR1C1AbstractRangeReference(AbstractRangeReference reference, ExcelCell callerCell)
		{
			object value = reference.Value;
			ExcelWorksheet worksheet;
			if ((worksheet = (value as ExcelWorksheet)) != null)
			{
				return string.Format("{0}!{1}", reference.IsExternal ? ExcelWorksheet.EscapeName(GetExternalFileIdentifier(reference) + worksheet.Name) : ExcelWorksheet.EscapeName(worksheet.Name), "#REF!");
			}
			CellRange cellRange;
			if ((cellRange = (value as CellRange)) != null)
			{
				return reference.IsExternal ? string.Format("{0}!{1}", ExcelWorksheet.EscapeName(GetExternalFileIdentifier(reference) + cellRange.Parent.Name), GetR1C1Name(cellRange, callerCell, displayWorksheet: false, reference.firstRowAbsolute, reference.firstColumnAbsolute, reference.lastRowAbsolute, reference.lastColumnAbsolute, escapeSheetDigits: false)) : GetR1C1Name(cellRange, callerCell, reference.displayWorksheet, reference.firstRowAbsolute, reference.firstColumnAbsolute, reference.lastRowAbsolute, reference.lastColumnAbsolute, escapeSheetDigits: false);
			}
			ExcelCell cell;
			if ((cell = (value as ExcelCell)) != null)
			{
				return reference.IsExternal ? string.Format("{0}!{1}", ExcelWorksheet.EscapeName(GetExternalFileIdentifier(reference) + cell.Worksheet.Name), GetR1C1Name(cell, callerCell, displayWorksheet: false, reference.firstRowAbsolute, reference.firstColumnAbsolute)) : GetR1C1Name(cell, callerCell, reference.displayWorksheet, reference.firstRowAbsolute, reference.firstColumnAbsolute);
			}
			return "#REF!";
		}

		/// <summary>
		/// A workbook-scoped name is written bare, or after the escaped file identifier alone when
		/// external. A sheet-scoped name gets the escaped sheet name as prefix. Any other scope, or
		/// a missing defined name, gives "#REF!".
		/// </summary>
		public virtual string WriteDefinedNameReference(DefinedNameReference reference)
		{
			if (reference.definedName == null)
			{
				return "#REF!";
			}
			object scope = reference.definedName.Key.Scope;
			ExcelWorksheet worksheet;
			if (!(scope is ExcelFile))
			{
				if ((worksheet = (scope as ExcelWorksheet)) != null)
				{
					return string.Format("{0}!{1}", reference.IsExternal ? ExcelWorksheet.EscapeName(GetExternalFileIdentifier(reference) + worksheet.Name) : ExcelWorksheet.EscapeName(worksheet.Name), reference.definedName.Name);
				}
				return "#REF!";
			}
			return reference.IsExternal ? string.Format("{0}!{1}", ExcelWorksheet.EscapeName(GetExternalFileIdentifier(reference)), reference.definedName.Name) : reference.definedName.Name;
		}

		/// <summary>
		/// When the stored specifier text is non-null it replaces the table name in the output.
		/// </summary>
		public virtual string WriteTableReference(TableReference reference)
		{
			if (reference.Table == null)
			{
				return "#REF!";
			}
			return reference.specifier ?? reference.Table.Name;
		}

		public virtual string WriteConstantOrFormulaReference(ConstantOrFormulaReference reference)
		{
			return reference.value ?? "#REF!";
		}

		/// <summary>
		/// For another file, the path is split so that only the file name is bracketed;
		/// "dir/Book.xlsx" becomes "dir/[Book.xlsx]". Other external references get the fixed
		/// placeholder text.
		/// </summary>
		protected virtual string GetExternalFileIdentifier(ExcelReference reference)
		{
			if (reference.IsExternalReferenceToAnotherFile)
			{
				string externalFileName = GetExternalFileName(reference.excelFile, reference.ReferencedFile);
				string fileName = Path.GetFileName(externalFileName);
				return externalFileName.Substring(0, externalFileName.Length - fileName.Length) + "[" + fileName + "]";
			}
			return "[__LocalExcelFilePath__]";
		}

		/// <summary>
		/// Returns null when neither dictionary holds externalFile.
		/// </summary>
		internal static string GetExternalFileName(ExcelFile excelFile, ExcelFile externalFile)
		{
			return FindFileName(ExcelFileStore.items, externalFile) ?? FindFileName(excelFile.cachedExcelFiles, externalFile);
		}

		/// <summary>
		/// Scans linearly and returns the URI key of the first entry whose value equals excelFile
		/// under ==.
		/// </summary>
		private static string FindFileName(IDictionary<Uri, ExcelFile> dictionary, ExcelFile excelFile)
		{
			foreach (KeyValuePair<Uri, ExcelFile> current in dictionary)
			{
				if (current.Value == excelFile)
				{
					return current.Key.ToString();
				}
			}
			return null;
		}

		/// <summary>
		/// Chooses the form from the size: a 1x1 range is one cell, and a full-width range (16384
		/// columns) that is not full-height is a row span such as "R2:R5". A full-height range
		/// (1048576 rows) that is not full-width is a column span. Anything else, including the
		/// whole sheet, is written corner to corner. Example: A1:B3 with caller C5 and all parts
		/// relative gives R[-4]C[-2]:R[-2]C[-1].
		/// </summary>
		private static string GetR1C1Name(CellRange cellRange, ExcelCell callerCell, bool displayWorksheet, bool firstRowAbsolute, bool firstColumnAbsolute, bool lastRowAbsolute, bool lastColumnAbsolute, bool escapeSheetDigits)
		{
			string sheetName = ExcelWorksheet.EscapeName(cellRange.Parent.Name, escapeSheetDigits);
			int callerRowIndex = callerCell.Row.Index;
			int callerColumnIndex = callerCell.Column.Index;
			if (cellRange.Width == 1 && cellRange.Height == 1)
			{
				return (displayWorksheet ? (sheetName + "!") : string.Empty) + GetR1C1Row(cellRange.FirstRowIndex, callerRowIndex, firstRowAbsolute) + GetR1C1Column(cellRange.FirstColumnIndex, callerColumnIndex, firstColumnAbsolute);
			}
			if (cellRange.Width == 16384 && cellRange.Height != 1048576)
			{
				return (displayWorksheet ? (sheetName + "!") : string.Empty) + GetR1C1Row(cellRange.FirstRowIndex, callerRowIndex, firstRowAbsolute) + ":" + GetR1C1Row(cellRange.LastRowIndex, callerRowIndex, lastRowAbsolute);
			}
			if (cellRange.Width != 16384 && cellRange.Height == 1048576)
			{
				return (displayWorksheet ? (sheetName + "!") : string.Empty) + GetR1C1Column(cellRange.FirstColumnIndex, callerColumnIndex, firstColumnAbsolute) + ":" + GetR1C1Column(cellRange.LastColumnIndex, callerColumnIndex, lastColumnAbsolute);
			}
			return (displayWorksheet ? (sheetName + "!") : string.Empty) + GetR1C1Row(cellRange.FirstRowIndex, callerRowIndex, firstRowAbsolute) + GetR1C1Column(cellRange.FirstColumnIndex, callerColumnIndex, firstColumnAbsolute) + ":" + GetR1C1Row(cellRange.LastRowIndex, callerRowIndex, lastRowAbsolute) + GetR1C1Column(cellRange.LastColumnIndex, callerColumnIndex, lastColumnAbsolute);
		}

		private static string GetR1C1Name(ExcelCell cell, ExcelCell callerCell, bool displayWorksheet, bool rowAbsolute, bool columnAbsolute)
		{
			string sheetName = ExcelWorksheet.EscapeName(cell.Parent.Name);
			int callerRowIndex = callerCell.Row.Index;
			int callerColumnIndex = callerCell.Column.Index;
			return (displayWorksheet ? (sheetName + "!") : string.Empty) + GetR1C1Row(cell.Row.Index, callerRowIndex, rowAbsolute) + GetR1C1Column(cell.Column.Index, callerColumnIndex, columnAbsolute);
		}

		/// <summary>
		/// An absolute row is written 1-based, so index 4 gives "R5". A relative row is the
		/// bracketed offset from the caller, so index 2 from caller 5 gives "R[-3]", and a zero
		/// offset gives "R[0]".
		/// </summary>
		private static string GetR1C1Row(int rowIndex, int callerRowIndex, bool rowAbsolute)
		{
			return "R" + (rowAbsolute ? (rowIndex + 1).ToString() : ("[" + (rowIndex - callerRowIndex) + "]"));
		}

		/// <summary>
		/// Uses the same rule as GetR1C1Row; column index 0 absolute gives "C1", and index 1 from
		/// caller 3 gives "C[-2]".
		/// </summary>
		private static string GetR1C1Column(int columnIndex, int callerColumnIndex, bool columnAbsolute)
		{
			return "C" + (columnAbsolute ? (columnIndex + 1).ToString() : ("[" + (columnIndex - callerColumnIndex) + "]"));
		}
	}
	/// <summary>
	/// Value and ToCellRange both expose Range, and ReferencedFile is always null.
	/// </summary>
	internal sealed class TableReference : ExcelReference
	{
		internal readonly string specifier;

		public GemBox.Spreadsheet.Tables.Table Table { get; }

		public CellRange Range { get; }

		public bool IsRowSpecific { get; }

		internal TableReference(ExcelFile excelFile, GemBox.Spreadsheet.Tables.Table table, CellRange range, string specifier, bool isRowSpecific)
			: base(excelFile)
		{
			Table = table;
			Range = range;
			this.specifier = specifier;
			IsRowSpecific = isRowSpecific;
		}

		public override ExcelReferenceType Type => ExcelReferenceType.Table;

		public override object Value => Range;

		internal override ExcelFile ReferencedFile => null;

		/// <summary>
		/// Replaces each case-insensitive occurrence of tableName, together with any bracketed
		/// specifier right after it, with ErrorReference. For example, "SUM(Table1[Col])" becomes
		/// "SUM(" + ErrorReference + ")". The next search starts 5 characters after the start of
		/// the replacement.
		/// </summary>
		internal static string RemoveFormulaTableReference(string formula, string tableName)
		{
			int i;
			for (i = 0; i < formula.Length && (i = formula.IndexOf(tableName, i, StringComparison.OrdinalIgnoreCase)) >= 0; i += 5)
			{
				int length = tableName.Length + GetSpecifierLength(formula, i + tableName.Length);
				formula = formula.Remove(i, length).Insert(i, ErrorReference);
			}
			return formula;
		}

		/// <summary>
		/// Returns the length of a bracket group starting at specifierStart, counting both
		/// brackets, or 0 if no '[' is there. Nested groups are measured recursively;
		/// "[[#Data],[Col]]" gives 15. If no closing bracket is found, the count runs to the end of
		/// the string.
		/// </summary>
		private static int GetSpecifierLength(string formula, int specifierStart)
		{
			int i = specifierStart;
			if (i >= formula.Length || formula[i] != '[')
			{
				return 0;
			}
			for (i++; i < formula.Length; i++)
			{
				switch (formula[i])
				{
				case '[':
					// Subtracting 1 offsets the loop's i++, so scanning resumes right after the
					// nested group's ']'.
					i += GetSpecifierLength(formula, i) - 1;
					break;
				case ']':
					return i - specifierStart + 1;
				}
			}
			return i - specifierStart;
		}

		/// <summary>
		/// Parses with ExcelReference.defaultReadContext.
		/// </summary>
		public static TableReference ParseTableReference(ExcelFile excelFile, string reference, ExcelWorksheet defaultWorksheet)
		{
			return ParseTableReference(ExcelReference.defaultReadContext, excelFile, reference, defaultWorksheet);
		}

		public static TableReference ParseTableReference(IExcelReferenceReadContext readContext, ExcelFile excelFile, string reference, ExcelWorksheet defaultWorksheet)
		{
			return readContext.ReadTableReference(excelFile, reference, defaultWorksheet);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as TableReference);
		}

		/// <summary>
		/// Two references are equal when they share the same excelFile (compared with ==) and equal
		/// Tables. Range, specifier and IsRowSpecific are ignored, so references to different
		/// columns of one table compare equal; GetHashCode hashes the same two fields.
		/// </summary>
		private bool Equals(TableReference other)
		{
			if (this == other)
			{
				return true;
			}
			if (other != null && excelFile == other.excelFile)
			{
				return object.Equals(Table, other.Table);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(excelFile?.GetHashCode() ?? 0, Table?.GetHashCode() ?? 0);
		}

		public override CellRange ToCellRange()
		{
			return Range;
		}

		public override string ToString(IExcelReferenceWriteContext writeContext)
		{
			return writeContext.WriteTableReference(this);
		}

		/// <summary>
		/// callerCell is not used, so R1C1 output is the same as the A1 text.
		/// </summary>
		public override string ToR1C1String(IExcelReferenceWriteContext writeContext, ExcelCell callerCell)
		{
			return writeContext.WriteTableReference(this);
		}
	}
	internal sealed class ExcelRowData : ExcelColumnRowBaseData
	{
		/// <summary>
		/// -1 marks a row with no height of its own; GetHeight then falls back to the worksheet's
		/// DefaultRowHeight.
		/// </summary>
		private int height = -1;

		private readonly List<ExcelCellData> dataItems = new List<ExcelCellData>();

		private bool customHeightCore;

		internal bool CustomHeight
		{
			get
			{
				return customHeightCore;
			}
			set
			{
				customHeightCore = value;
			}
		}

		internal ExcelRowData()
		{
		}

		/// <summary>
		/// Copies height and the custom-height flag, then clones each cell for the new parent. Null
		/// slots are copied as null, so each item keeps its index from the source.
		/// </summary>
		internal ExcelRowData(ExcelWorksheet parent, ExcelWorksheet sourceParent, ExcelRowData source)
			: base(parent, source)
		{
			height = source.height;
			CustomHeight = source.CustomHeight;
			for (int i = 0; i < source.dataItems.Count; i++)
			{
				ExcelCellData excelCellData = source.dataItems[i];
				dataItems.Add((excelCellData == null) ? null : excelCellData.Clone(parent, sourceParent));
			}
		}

		internal List<ExcelCellData> DataItems => dataItems;

		internal bool IsHeightDefault => height == -1;

		/// <summary>
		/// Example: with height -1 and a DefaultRowHeight of 300, this returns 300; after
		/// SetHeight(450) it returns 450.
		/// </summary>
		public int GetHeight(ExcelWorksheet parent)
		{
			if (height != -1)
			{
				return height;
			}
			return parent.DefaultRowHeight;
		}

		/// <summary>
		/// The value is not checked, and passing -1 restores the default-height state.
		/// </summary>
		public void SetHeight(int value)
		{
			height = value;
		}
	}
}
