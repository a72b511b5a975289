/*
 * Turns the references found in a formula into Expression objects for the cell being evaluated.
 * These are cbp objects for single cells and fwe objects for areas, each backed by a CellRange2 of
 * SheetCellAccessor objects. The context holds the evaluator, the workbook, the current sheet
 * index and the source cell, and every accessor it creates is handed that source cell. A reference
 * with no workbook name resolves against the local workbook. Otherwise evaluator.CreateForSheet
 * opens the named workbook, and a PackageException is rethrown as ChainException, turned into
 * ErrorValue.umw, or turned into null, depending on the path. Names are looked up locally with
 * FindName, or externally by evaluating a single-token name definition in a fresh context.
 */
using System;
using System.Globalization;

internal sealed class EvalContext
{
	public static readonly IImageMixer DefaultFunction = fvv.bdxx;

	private IWorkbookReferences workbook;

	private int currentSheetIndex;

	private int firstSheetIndex;

	private int lastSheetIndex;

	private ShapeCollector sourceCell;

	private ContentFactory2 evaluator;

	public EvalContext(ContentFactory2 workbookEvaluator, IWorkbookReferences book, int sheetIndex, int firstExternSheetIndex, int lastExternSheetIndex, ShapeCollector srcCell)
	{
		evaluator = workbookEvaluator;
		workbook = book;
		currentSheetIndex = sheetIndex;
		firstSheetIndex = firstExternSheetIndex;
		lastSheetIndex = lastExternSheetIndex;
		sourceCell = srcCell;
	}

	public IWorkbookReferences GetWorkbook()
	{
		return workbook;
	}

	public int GetRowIndex()
	{
		return firstSheetIndex;
	}

	public int GetColumnIndex()
	{
		return lastSheetIndex;
	}

	private CellRange2 GetSheetRange(string workbookName, string sheetName, int sheetNumber)
	{
		ExternalRef externalSheet = workbook.GetExternalSheet(workbookName, sheetName, sheetNumber);
		return GetSheetRange(externalSheet);
	}

	private CellRange2 GetSheetRange(int externSheetIndex)
	{
		ExternalRef externalSheet = workbook.GetExternalBook(externSheetIndex);
		return GetSheetRange(externalSheet);
	}

	/// <summary>
	/// Chooses the target sheet in one of three ways. A null reference means the current sheet. A
	/// reference without a workbook name means a sheet of the local workbook. Otherwise it means a
	/// sheet of an external workbook. A RangeRef adds a last sheet; for example, a first sheet of 2
	/// and a last sheet of 4 build three accessors, for sheets 2, 3 and 4.
	/// </summary>
	private CellRange2 GetSheetRange(ExternalRef externalSheet)
	{
		int firstIndex;
		int lastIndex = -1;
		ContentFactory2 targetEvaluator;
		if (externalSheet == null || externalSheet.afav() == null)
		{
			targetEvaluator = evaluator;
			// The local path has no negative check of its own. A negative index from GetSheetIndex
			// reaches CellRange2, whose constructor throws ArgumentException.
			firstIndex = ((externalSheet == null) ? currentSheetIndex : workbook.GetSheetIndex(externalSheet.afaw()));
			if (externalSheet is RangeRef rangeRef)
			{
				string lastSheetName = rangeRef.beon();
				lastIndex = workbook.GetSheetIndex(lastSheetName);
			}
		}
		else
		{
			string workbookName = externalSheet.afav();
			try
			{
				targetEvaluator = evaluator.CreateForSheet(workbookName);
			}
			catch (PackageException ex)
			{
				// Keeps the package failure as the inner exception, so callers see a
				// ChainException with the same message.
				throw new ChainException(ex.Message, ex);
			}
			firstIndex = targetEvaluator.GetSheetIndex(externalSheet.afaw());
			if (externalSheet is RangeRef rangeRef)
			{
				string lastSheetName = rangeRef.beon();
				lastIndex = targetEvaluator.GetSheetIndex(lastSheetName);
			}
			if (firstIndex < 0)
			{
				throw new Exception(StringTable.GetLabel(-535692137) + externalSheet.afaw() + StringTable.GetLabel(-535692110) + workbookName + StringTable.GetLabel(-535592585));
			}
		}
		// -1 marks that no last sheet was given, which collapses the range to a single sheet.
		if (lastIndex == -1)
		{
			lastIndex = firstIndex;
		}
		SheetCellAccessor[] sheets = new SheetCellAccessor[lastIndex - firstIndex + 1];
		for (int i = 0; i < sheets.Length; i++)
		{
			int sheetIndex = i + firstIndex;
			sheets[i] = new SheetCellAccessor(targetEvaluator, sourceCell, sheetIndex);
		}
		return new CellRange2(firstIndex, lastIndex, sheets);
	}

	/// <summary>
	/// Returns null instead of throwing when the external workbook cannot be opened or the sheet
	/// index is negative. ResolveReference maps that null to ErrorValue.umw. A null sheet name
	/// means the current sheet, but only when there is also no workbook name.
	/// </summary>
	private SheetCellAccessor GetSheetAccessor(string workbookName, string sheetName)
	{
		ContentFactory2 targetEvaluator;
		if (workbookName == null)
		{
			targetEvaluator = evaluator;
		}
		else
		{
			if (sheetName == null)
			{
				throw new ArgumentException(StringTable.GetLabel(-535692124));
			}
			try
			{
				targetEvaluator = evaluator.CreateForSheet(workbookName);
			}
			catch (PackageException)
			{
				return null;
			}
		}
		int sheetIndex = ((sheetName == null) ? currentSheetIndex : targetEvaluator.GetSheetIndex(sheetName));
		if (sheetIndex < 0)
		{
			return null;
		}
		return new SheetCellAccessor(targetEvaluator, sourceCell, sheetIndex);
	}

	public CellRange2 GetCurrentReference()
	{
		SheetCellAccessor sheet = new SheetCellAccessor(evaluator, sourceCell, currentSheetIndex);
		return new CellRange2(currentSheetIndex, sheet);
	}

	/// <summary>
	/// Accepts A1-style text only. The first part is classified first, and a named range there ends
	/// the resolution whatever the second part holds. A single part must be a cell reference. Two
	/// parts must be of the same kind; for example, rows "2" and "5" give rows 1 to 4 across
	/// columns 0 to version.ycp().
	/// </summary>
	public Expression ResolveReference(string workbookName, string sheetName, string refStrPart1, string refStrPart2, bool isA1Style)
	{
		if (!isA1Style)
		{
			throw new Exception(StringTable.GetLabel(-535692063));
		}
		SheetCellAccessor sheet = GetSheetAccessor(workbookName, sheetName);
		if (sheet == null)
		{
			return ErrorValue.umw;
		}
		// The range is keyed by currentSheetIndex, so the accessor chosen above is reached through
		// that index even when it points at another sheet.
		CellRange2 range = new CellRange2(currentSheetIndex, sheet);
		// Assumes the workbook also implements SheetNameResolver; otherwise the cast throws an
		// InvalidCastException.
		SpreadsheetVersion version = ((SheetNameResolver)workbook).GetSpreadsheetVersion();
		ReferenceKind2 part1Kind = ClassifyCellReference(refStrPart1, version);
		switch (part1Kind)
		{
		case ReferenceKind2.BadCellOrNamedRange:
			return ErrorValue.umw;
		case ReferenceKind2.NamedRange:
		{
			DefinedName2 name = ((SheetNameResolver)workbook).FindName(refStrPart1, currentSheetIndex);
			if (!name.IsRange)
			{
				throw new Exception(StringTable.GetLabel(-535696812) + refStrPart1 + StringTable.GetLabel(-535692284));
			}
			return evaluator.EvaluateNameFormula(name.NameDefinition, this);
		}
		}
		// With no second part, only a single cell yields a reference. A lone whole column or whole
		// row gives the error value.
		if (refStrPart2 == null)
		{
			switch (part1Kind)
			{
			case ReferenceKind2.Cell:
			{
				AreaReference cellRef = new AreaReference(refStrPart1);
				return new cbp(cellRef.GetRowIndex(), cellRef.GetColumnIndex(), range);
			}
			case ReferenceKind2.Column:
			case ReferenceKind2.Row:
				return ErrorValue.umw;
			default:
				throw new InvalidOperationException(StringTable.GetLabel(-535692200) + refStrPart1 + StringTable.GetLabel(-535592585));
			}
		}
		ReferenceKind2 part2Kind = ClassifyCellReference(refStrPart2, version);
		switch (part2Kind)
		{
		case ReferenceKind2.BadCellOrNamedRange:
			return ErrorValue.umw;
		case ReferenceKind2.NamedRange:
			throw new Exception(StringTable.GetLabel(-535692169) + refStrPart1 + StringTable.GetLabel(-535691361));
		}
		// Mixed kinds, such as a cell paired with a column, give the error value rather than an
		// area.
		if (part2Kind != part1Kind)
		{
			return ErrorValue.umw;
		}
		int firstRow;
		int firstColumn;
		int lastRow;
		int lastColumn;
		switch (part1Kind)
		{
		case ReferenceKind2.Column:
			// A column range covers every row, from 0 to version.ycn().
			firstRow = 0;
			if (part2Kind.Equals(ReferenceKind2.Column))
			{
				lastRow = version.ycn();
				firstColumn = ParseColumn(refStrPart1);
				lastColumn = ParseColumn(refStrPart2);
			}
			else
			{
				lastRow = version.ycn();
				firstColumn = ParseRow(refStrPart1);
				lastColumn = ParseRow(refStrPart2);
			}
			break;
		case ReferenceKind2.Row:
			// A row range covers every column, from 0 to version.ycp().
			firstColumn = 0;
			if (part2Kind.Equals(ReferenceKind2.Row))
			{
				firstRow = ParseRow(refStrPart1);
				lastRow = ParseRow(refStrPart2);
				lastColumn = version.ycp();
			}
			else
			{
				lastColumn = version.ycp();
				firstRow = ParseColumn(refStrPart1);
				lastRow = ParseColumn(refStrPart2);
			}
			break;
		case ReferenceKind2.Cell:
		{
			AreaReference firstRef = new AreaReference(refStrPart1);
			firstRow = firstRef.GetRowIndex();
			firstColumn = firstRef.GetColumnIndex();
			AreaReference lastRef = new AreaReference(refStrPart2);
			lastRow = lastRef.GetRowIndex();
			lastColumn = lastRef.GetColumnIndex();
			break;
		}
		default:
			throw new InvalidOperationException(StringTable.GetLabel(-535692200) + refStrPart1 + StringTable.GetLabel(-535592585));
		}
		return new fwe(firstRow, firstColumn, lastRow, lastColumn, range);
	}

	private static int ParseColumn(string text)
	{
		return AreaReference.ParseColumnName(text);
	}

	private static int ParseRow(string text)
	{
		// Converts 1-based row text to a 0-based index, so "5" becomes 4. Text that is not a
		// number makes int.Parse throw a FormatException.
		return int.Parse(text, CultureInfo.InvariantCulture) - 1;
	}

	private static ReferenceKind2 ClassifyCellReference(string text, SpreadsheetVersion version)
	{
		// Empty text is treated as a bad reference without calling the classifier.
		if (text.Length < 1)
		{
			return ReferenceKind2.BadCellOrNamedRange;
		}
		return AreaReference.ClassifyReference(text, version);
	}

	public IImageMixer GetNamedTable(string name)
	{
		return evaluator.FindFunction(name);
	}

	/// <summary>
	/// Always builds on the current sheet. CreateAreaReference does the same for areas.
	/// </summary>
	public Expression CreateCellReference(int rowIndex, int columnIndex)
	{
		CellRange2 range = GetCurrentReference();
		return new cbp(rowIndex, columnIndex, range);
	}

	public Expression CreateReferenceFromRef(CellReferencePtg2 ptg)
	{
		CellRange2 range = GetSheetRange(ptg.ExternSheetIndex());
		return new cbp(ptg.cnhf(), ptg.cngz(), range);
	}

	public Expression CreateReferenceFromRefPxg(NamedRefPtg ptg)
	{
		CellRange2 range = GetSheetRange(ptg.WorkbookName(), ptg.GetName(), ptg.__n3aa137a33bbced9019b65178());
		return new cbp(ptg.cnhf(), ptg.cngz(), range);
	}

	public Expression CreateAreaReference(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		CellRange2 range = GetCurrentReference();
		return new fwe(firstRow, firstColumn, lastRow, lastColumn, range);
	}

	public Expression CreateArea3DReference(External.NPOI.SS.Formula.PTG.Area3DPtg ptg)
	{
		CellRange2 range = GetSheetRange(ptg.__n05a2db0418ec5ff4051cf242());
		return new fwe(ptg.__n9a8fc02c843580cec7832bca(), ptg.__nbc91c3555ca35db398164899(), ptg.__nd00016cf54e27e8b0be804c4(), ptg.__ne177ccfc2cb8b7d9cc3c24c3(), range);
	}

	public Expression CreateAreaXReference(SheetAreaReference ptg)
	{
		CellRange2 range = GetSheetRange(ptg.GetFirstRef(), ptg.GetName(), ptg.__n3aa137a33bbced9019b65178());
		return new fwe(ptg.__n9a8fc02c843580cec7832bca(), ptg.__nbc91c3555ca35db398164899(), ptg.__nd00016cf54e27e8b0be804c4(), ptg.__ne177ccfc2cb8b7d9cc3c24c3(), range);
	}

	/// <summary>
	/// When the external book has no workbook name, the name is resolved in the local workbook.
	/// Otherwise the external name is looked up and evaluated in that workbook.
	/// </summary>
	public Expression ResolveNameXPtg(External.NPOI.SS.Formula.PTG.NameXPtg ptg)
	{
		ExternalRef externalBook = workbook.GetExternalBook(ptg.cnfw());
		if (externalBook == null || externalBook.afav() == null)
		{
			return ResolveLocalName(ptg);
		}
		string workbookName = externalBook.afav();
		LabelInfo3 externalName = workbook.GetExternalName(ptg.cnfw(), ptg.cnfx());
		return GetExternalNameValue(externalName, workbookName);
	}

	public Expression ResolveNameXPxg(External.NPOI.SS.Formula.PTG.NameXPxg ptg)
	{
		ExternalRef externalSheet = workbook.GetExternalSheet(ptg.__nd93006ed3da27ef838a561c2(), null, ptg.__n3aa137a33bbced9019b65178());
		if (externalSheet == null || externalSheet.afav() == null)
		{
			return ResolveLocalName(ptg);
		}
		string workbookName = externalSheet.afav();
		LabelInfo3 externalName = workbook.GetExternalName(ptg.cnfy(), ptg.__nd93006ed3da27ef838a561c2(), ptg.__n3aa137a33bbced9019b65178());
		return GetExternalNameValue(externalName, workbookName);
	}

	private Expression ResolveLocalName(External.NPOI.SS.Formula.PTG.NameXPxg ptg)
	{
		// -1 is the sheet argument used when the token has no sheet name. The other
		// ResolveLocalName overload passes the same value for a name without a sheet prefix.
		int sheetIndex = -1;
		if (ptg.__nd93006ed3da27ef838a561c2() != null)
		{
			sheetIndex = workbook.GetSheetIndex(ptg.__nd93006ed3da27ef838a561c2());
		}
		string nameText = ptg.cnfy();
		DefinedName2 name = workbook.FindName(nameText, sheetIndex);
		if (name != null)
		{
			return new NamedRangeToken(name);
		}
		return new NamedValue(nameText);
	}

	private Expression ResolveLocalName(External.NPOI.SS.Formula.PTG.NameXPtg ptg)
	{
		string nameText = workbook.GetNameXText(ptg);
		// Splits at the first '!'. For example, "Data!Total" looks up the name "Total" in the
		// scope of sheet "Data".
		int separatorIndex = nameText.IndexOf('!');
		DefinedName2 name = null;
		if (separatorIndex > -1)
		{
			string sheetName = nameText.Substring(0, separatorIndex);
			string localName = nameText.Substring(separatorIndex + 1);
			name = workbook.FindName(localName, workbook.GetSheetIndex(sheetName));
		}
		else
		{
			name = workbook.FindName(nameText, -1);
		}
		// A name that is not found still gives a value: a NamedValue that carries the raw text.
		if (name != null)
		{
			return new NamedRangeToken(name);
		}
		return new NamedValue(nameText);
	}

	private Expression GetExternalNameValue(LabelInfo3 externalName, string workbookName)
	{
		try
		{
			ContentFactory2 externalEvaluator = evaluator.CreateForSheet(workbookName);
			DefinedName2 name = externalEvaluator.ResolveExternalName(externalName.GetName(), externalName.GetHigh() - 1);
			if (name != null && name.HasFormula)
			{
				// Only a name defined by exactly one token can be resolved; a longer definition
				// throws.
				if (name.NameDefinition.Length > 1)
				{
					throw new Exception(StringTable.GetLabel(-535691297));
				}
				// The new context targets the external workbook with all sheet indexes set to -1
				// and shares this source cell. Only the four reference token types below produce a
				// reference; anything else falls through to ErrorValue.umw.
				EvalContext context = new EvalContext(externalEvaluator, externalEvaluator.GetWorkbook(), -1, -1, -1, sourceCell);
				External.NPOI.SS.Formula.PTG.Ptg ptg = name.NameDefinition[0];
				if (ptg is CellReferencePtg2)
				{
					CellReferencePtg2 cellPtg = (CellReferencePtg2)ptg;
					return context.CreateReferenceFromRef(cellPtg);
				}
				if (ptg is NamedRefPtg)
				{
					NamedRefPtg namedPtg = (NamedRefPtg)ptg;
					return context.CreateReferenceFromRefPxg(namedPtg);
				}
				if (ptg is External.NPOI.SS.Formula.PTG.Area3DPtg)
				{
					External.NPOI.SS.Formula.PTG.Area3DPtg areaPtg = (External.NPOI.SS.Formula.PTG.Area3DPtg)ptg;
					return context.CreateArea3DReference(areaPtg);
				}
				if (ptg is SheetAreaReference)
				{
					SheetAreaReference areaRef = (SheetAreaReference)ptg;
					return context.CreateAreaXReference(areaRef);
				}
			}
			return ErrorValue.umw;
		}
		catch (PackageException)
		{
			return ErrorValue.umw;
		}
	}
}
