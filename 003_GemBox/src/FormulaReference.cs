/*
 * Represents a resolved formula reference tied to an ExcelFile, with subclasses supplying its
 * target kind, value, range and text forms. Create turns text into a reference by asking the
 * grammar for a cell reference, then a defined name, then a table reference, and finally a sheet
 * reference; the first non-null result wins. The From helpers wrap an already known range, defined
 * name, table or invalid text directly. A marked flag set by callers works with Owner to detect
 * references that point into a different workbook.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Tables;

internal abstract class FormulaReference
{
	internal readonly ExcelFile File;
	/// <summary>
	/// Starts false; only SetMarked changes it, and IsForeign reads it.
	/// </summary>
	private bool marked;

	internal static readonly ReferenceParser DefaultKind = new ReferenceParser();
	internal static readonly ReferenceWriter DefaultFormat = new ReferenceWriter();

	internal FormulaReference(ExcelFile file)
	{
		File = file;
	}

	public abstract NameKind Target();

	public abstract object Value();

	internal abstract ExcelFile Owner();

	public abstract CellRange Range();

	public abstract string ToStringSaved(IFormulaWriter writer);

	public abstract string Format(IFormulaWriter writer, ExcelCell cell);

	internal bool IsMarked()
	{
		return marked;
	}

	internal void SetMarked(bool value)
	{
		marked = value;
	}

	internal bool IsForeign()
	{
		// Compares by object identity, so an owner that is a different ExcelFile instance counts
		// as foreign, and an unmarked reference is never foreign.
		return IsMarked() && Owner() != null && !ReferenceEquals(Owner(), File);
	}

	public static FormulaReference Create(ExcelFile file, string sheetNameOrStruct, ExcelWorksheet worksheet, CalculationOptions2 grammar, ExcelCell cell, bool lastWorksheet, bool firstWorksheet)
	{
		// A null grammar falls back to the shared default parser, so callers may pass null.
		if (grammar == null)
			grammar = DefaultKind;

		FormulaReference reference;

		if ((reference = grammar.ResolveCellReference(file, sheetNameOrStruct, worksheet, cell, lastWorksheet, firstWorksheet)) != null)
			return reference;
		if ((reference = grammar.ResolveDefinedName(file, sheetNameOrStruct, worksheet)) != null)
			return reference;
		if ((reference = grammar.ResolveTableReference(file, sheetNameOrStruct, worksheet)) != null)
			return reference;

		// Nothing checks this last result, so whatever the sheet resolver returns, null included,
		// is what Create returns.
		return grammar.ResolveSheetReference(file, sheetNameOrStruct, worksheet);
	}

	public static FormulaReference FromRange(ExcelFile file, AbstractRange range)
	{
		return new CellRangeReference(file, (object)range);
	}
	public static FormulaReference FromDefinedName(ExcelFile file, DefinedName definedName)
	{
		return new DefinedNameReference(file, definedName);
	}
	public static TableRefToken FromTable(ExcelFile file, Table table)
	{
		// Only the table's DataRange is passed; the remaining arguments are left null or false.
		return new TableRefToken(file, table, table.DataRange, null, false, null);
	}
	public static FormulaReference FromText(ExcelFile file, string invalidRef)
	{
		return new FormulaCellValue(file, invalidRef);
	}

	public override string ToString()
	{
		return ToStringSaved(DefaultFormat);
	}

	public string Format(ExcelCell cell)
	{
		return Format(DefaultFormat, cell);
	}
}
