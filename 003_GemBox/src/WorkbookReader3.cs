/*
 * Loads the workbook part of a record-based spreadsheet package. While reading, it first collects
 * package entries whose content type is in none of the exclusion tables. It then walks the
 * workbook records, applying the date system, calculation options, sheet list, external sheet
 * links and defined names to the ExcelFile, and logs other records into a ResultBuilder when
 * storage is available. The sheet list fills sheetIndexes, which defined names on local sheets are
 * translated through. ReadSheetNames runs a load on a fresh reader and returns the collected sheet
 * paths with a clamped active index; after loading, the ResultBuilder is stored on the ExcelFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;

#region ExcelFileReader

/// <summary>
/// Excel file reader.
/// </summary>
internal sealed class WorkbookReader3 : AssetLoader
{
	#region Fields

	private readonly ExcelFile excelFile;
	private readonly ResultBuilder workbook;
	/// <summary>
	/// Active tab index taken from sheet settings records; it stays 0 if none is read.
	/// </summary>
	private int sheetIndex;
	/// <summary>
	/// Created on the first defined-name reference that needs reparsing, then reused.
	/// </summary>
	private CellEvaluator evaluator;
	/// <summary>
	/// Part paths of created worksheets, in sheet order.
	/// </summary>
	private readonly List<string> sheetNames = new List<string>();
	/// <summary>
	/// One entry per sheet record: the worksheet position for counted sheets, int.MaxValue for
	/// skipped ones.
	/// </summary>
	private readonly List<int> sheetIndexes = new List<int>();

	#endregion

	#region Constructors

	/// <summary>
	/// Excel file reader.
	/// </summary>
	public WorkbookReader3(string name, PackageLoadContext context, ExcelFile excelFile) : base(name, context)
	{
		this.excelFile = excelFile;
		this.workbook = new ResultBuilder();
	}

	#endregion

	#region Properties

	private StreamingSheetReader SheetReader
	{
		get => (StreamingSheetReader)GetStorage();
	}

	protected override bool IsDeferred()
	{
		return true;
	}

	protected override UniqueItemSet GetEntries()
	{
		return workbook;
	}

	protected override void OnLoaded()
	{
		excelFile.pictureSheetMap = workbook;
	}

	#endregion

	#region Methods

	public static string[] ReadSheetNames(string name, PackageLoadContext context, ExcelFile excelFile, out int activeSheetIndex)
	{
		WorkbookReader3 reader = new WorkbookReader3(name, context, excelFile);

		// Load items.
		reader.LoadContent();

		// Example: sheetIndex 4 with three names gives 2, a negative index gives 0, and no names
		// at all gives -1.
		activeSheetIndex = Math.Max(reader.sheetIndex, 0);
		if (activeSheetIndex >= reader.sheetNames.Count)
			activeSheetIndex = reader.sheetNames.Count - 1;

		return reader.sheetNames.ToArray();
	}

	protected override void ReadContent(ContentReader reader)
	{
		if (IsStorageAvailable())
		{
			foreach (ArchiveEntry entry in GetHandle())
			{
				// An entry is kept only when its content type matches no extension in any of the
				// five exclusion tables.
				if (ExcludeLists.PairTable5.All(excluded => entry.GetContentType() != excluded.GetExtension()) &&
					ExcludeLists.PairTable6.All(excluded => entry.GetContentType() != excluded.GetExtension()) &&
					ExcludeLists.PairTable12.All(excluded => entry.GetContentType() != excluded.GetExtension()) &&
					ExcludeLists.PairTable13.All(excluded => entry.GetContentType() != excluded.GetExtension()) &&
					ExcludeLists.PairTable7.All(excluded => entry.GetContentType() != excluded.GetExtension()))
				{
					workbook.AddUnique(entry);
				}
			}
		}

		HandleItems(reader);
	}

	private void HandleItems(ContentReader reader)
	{
		// For group-starting records, the handlers read the records that follow from this same
		// reader.
		foreach (RecordBase4 record in reader)
		{
			if (record is FormatTag)
				continue;
			else if (record is HeaderRecord)
				WriteRecord(StringTable.GetLabel(-535155854), record);
			else if (record is PrefixRecord || record is ExtendedRecord5)
				WriteRecord(StringTable.GetLabel(-535155865), record);
			else if (record is AttributeRecord attribute)
				HandleDateSystem(attribute);
			else if (record is FixedRecordType)
				HandlePanes(reader);
			else if (record is RecordIdProvider || record is ExtendedRecord4)
				WriteRecord(StringTable.GetLabel(-535156087), record);
			else if (record is DefaultRecordPart)
				HandleSheetSettings(reader);
			else if (record is BinaryOperator)
				HandleSheets(reader);
			else if (record is MarkerRecord)
				WriteRecord(StringTable.GetLabel(-535156034), record);
			else if (record is ExternSheetStartRecord)
				HandleExternSheets(reader);
			else if (record is ChartFlagsRecord definedName)
				HandleDefinedName(definedName);
			else if (record is FormatOptionsRecord formatOptions)
				HandleCalculationOptions(formatOptions);
			else if (record is IgnoredRecord)
				continue;
			else
				WriteRecord(StringTable.GetLabel(-535156052), record);
		}
	}

	private void WriteRecord(string label, RecordBase4 record)
	{
		// Records are logged only when storage is available; otherwise they are dropped.
		if (IsStorageAvailable())
			workbook.GetRecordLog().Add(label, record);
	}

	private void WriteRecords(string label, ContentReader reader, int count, bool inclusive)
	{
		if (IsStorageAvailable())
			workbook.GetRecordLog().AddRange(label, reader, count, inclusive);
	}

	private void HandlePanes(ContentReader reader)
	{
		// The record after the group start picks the log label; the same count is logged under it
		// in all three cases.
		RecordBase4 next = reader.GetNext();

		if (next is PaneRecord)
			WriteRecords(StringTable.GetLabel(-535156003), reader, 38, true);
		else if (next is AlternatePaneRecord)
			WriteRecords(StringTable.GetLabel(-535156019), reader, 38, true);
		else
			WriteRecords(StringTable.GetLabel(-535156052), reader, 38, true);
	}

	private void HandleDateSystem(AttributeRecord record)
	{
		excelFile.Use1904DateSystem = record.GetFlag();
		WriteRecord(StringTable.GetLabel(-535155983), record);
	}

	private void HandleSheetSettings(ContentReader reader)
	{
		// The record that started the group is logged before the loop reads further records.
		WriteRecord(StringTable.GetLabel(-535155999), reader.Current);

		foreach (RecordBase4 record in reader)
		{
			WriteRecord(StringTable.GetLabel(-535155999), record);

			// BlankRecord ends the group and is itself logged, since logging precedes this check.
			if (record is BlankRecord)
				return;

			if (record is SheetSettingsRecord settings)
				sheetIndex = (int)settings.GetTabRatio();
		}
	}

	private void HandleSheets(ContentReader reader)
	{
		// Counts sheet records for which TryAddWorksheet returned true, whether or not a worksheet
		// was created.
		int sheetCount = 0;

		foreach (RecordBase4 record in reader)
		{
			if (record is RangeLabelRecord range)
			{
				bool added = TryAddWorksheet(range, ref sheetCount);
				// Example: sheet records A, one with an empty label, then B give 0, int.MaxValue,
				// 1, so a name scoped to the skipped record is later rejected by the worksheet
				// count check.
				sheetIndexes.Add(added ? sheetCount - 1 : int.MaxValue);
			}
			else if (record is SheetListEndRecord)
			{
				return;
			}
		}
	}

	private bool TryAddWorksheet(RangeLabelRecord range, ref int sheetCount)
	{
		// Worksheets are created only when one of two license-state conditions holds; the first
		// also needs fewer than five sheets so far or license mode 3, and asking for the mode may
		// raise the free-limit event.
		if (excelFile.LicenseState - excelFile.LicenseOffset - 5 == 145 && (sheetCount < 5 || GetLicenseMode() == 3) ||
			excelFile.LicenseState - excelFile.LicenseOffset <= 69)
		{
			// An empty label or an unknown sheet content type skips the sheet without counting it.
			if (string.IsNullOrEmpty(range.GetStartLabel()))
				return false;

			ArchiveEntry entry = GetHandle()[range.GetStartLabel()];

			SheetType sheetType;
			if (!WorkbookReader2.TryGetSheetType(entry.GetContentType(), out sheetType))
				return false;

			ExcelWorksheet worksheet = excelFile.Worksheets.Add(sheetType, range.GetEndLabel());

			if (IsStorageAvailable())
			{
				SheetCache cache = new SheetCache();
				cache.SetDepth(range.GetEndRow());
				worksheet.Cache = cache;
			}

			// Start row 1 marks the sheet hidden and 2 very hidden; other values keep the default
			// visibility.
			if (range.GetStartRow() == 1)
				worksheet.Visibility = SheetVisibility.Hidden;
			else if (range.GetStartRow() == 2)
				worksheet.Visibility = SheetVisibility.VeryHidden;

			// The path is null when the entry has no part URI.
			sheetNames.Add(entry.GetPartUri()?.GetPath());
		}
		else if (GetStorage().GetCurrentIndex() == 1)
		{
			// Only mode 1, set by the ThrowException choice, throws; in other modes the sheet is
			// counted but not created.
			SpreadsheetInfo.ThrowFreeLimitReached();
		}

		sheetCount++;
		return true;
	}

	private void HandleDefinedName(ChartFlagsRecord definedName)
	{
		// The name is registered in both workbooks before evaluation, so it stays recorded even
		// when evaluation fails.
		SheetReader.GetWorkbook().GetDefinedNames().Add(definedName);
		workbook.GetDefinedNames().Add(definedName);

		string formula;
		if (!WorksheetLoader.TryEvaluateFormula(definedName.GetProperties(), SheetReader.GetWorkbook(), out formula, null, null))
			return;

		// A leading '=' is removed before the text is parsed into references.
		if (formula != null && StringHelper.StartsWith(formula, '='))
			formula = formula.Substring(1);

		// uint.MaxValue marks a workbook-wide name as -1; other identifiers are sheet-record
		// positions. Example: identifier 2 with sheetIndexes 0, int.MaxValue, 1 maps to worksheet
		// 1, while identifier 1 maps to int.MaxValue and is rejected below.
		int localSheetIndex = definedName.GetIdentifier() == uint.MaxValue ? -1 : (int)definedName.GetIdentifier();
		if (localSheetIndex >= sheetIndexes.Count)
			return;

		if (localSheetIndex != -1)
			localSheetIndex = sheetIndexes[localSheetIndex];

		if (localSheetIndex >= excelFile.Worksheets.Count)
			return;

		CellRow references = CellRow.Parse(excelFile, formula, null, GetStorage().GetContentTypeMap());

		for (int i = 0; i < references.Size(); i++)
		{
			FormulaReference reference = references[i];
			// Only references with target 0 are reparsed; others keep their value.
			if (reference.Target() != 0)
				continue;

			if (evaluator == null)
			{
				// The evaluator is anchored on a cell of the first worksheet, so at least one
				// worksheet must exist here.
				CellEvaluator cellEvaluator = new CellEvaluator(excelFile.Worksheets[0].Cells[StringTable.GetLabel(-535522970)], null);
				cellEvaluator.SetDependencyGraph(GetStorage().GetContentTypeMap());
				evaluator = cellEvaluator;
			}

			Argument argument;
			string text = (string)reference.Value();
			try
			{
				// If parsing fails, argument is null and the reference stays as parsed.
				argument = evaluator.GetOwner().ParseFormula(StringTable.GetLabel(-535704661) + text, evaluator);
			}
			catch (SpreadsheetParserException)
			{
				argument = null;
			}

			if (PackageLoadContext.ContainsPictures(argument))
				references[i] = FormulaReference.FromText(reference.File, argument.ToString());
		}

		int nameIndex = -1;
		if (excelFile.LicenseState - excelFile.LicenseOffset + 5 == 155)
		{
			// In this license state, names scoped at sheet position 5 or above are added only when
			// the storage index is 3; workbook-wide names (-1) pass the first check.
			if (localSheetIndex < 5 || GetStorage().GetCurrentIndex() == 3)
				nameIndex = excelFile.DefinedNames.AddDefinedName(definedName.GetTitle(), null, localSheetIndex);
		}
		else
		{
			nameIndex = excelFile.DefinedNames.AddDefinedName(definedName.GetTitle(), null, localSheetIndex);
		}

		// A skipped or failed add leaves the name without references or hidden state.
		if (nameIndex >= 0)
		{
			DefinedName result = excelFile.DefinedNames[nameIndex];
			result.SetReferences(references);
			result.Hidden = definedName.IsLocked();
		}
	}

	private void HandleExternSheets(ContentReader reader)
	{
		// Reads sheet infos up to the ExternSheetTable, which is then the reader's current record.
		HandleSheetInfos(reader);

		ExternSheetTable externSheets = (ExternSheetTable)reader.Current;
		SheetReader.GetWorkbook().SetExternSheetTable(externSheets);
		workbook.SetExternSheetTable(externSheets);

		// Moves past the table so the main loop does not see it again.
		reader.MoveNext();
	}

	private void HandleSheetInfos(ContentReader reader)
	{
		IList<SheetInfo> sheetInfos = SheetReader.GetWorkbook().GetSheetInfos();

		foreach (RecordBase4 record in reader)
		{
			if (record is SupportingLinkRecord || record is AddInLinkRecord || record is EmptyRecord8)
			{
				sheetInfos.Add(new SheetInfo(record));
			}
			else if (record is ContentRecord content)
			{
				HandleSheetLink(content);
				sheetInfos.Add(new SheetInfo(content));
			}
			else if (record is TextRecord7 text)
			{
				sheetInfos[sheetInfos.Count - 1].GetTextRecords().Add(text);
			}
			else if (record is ExternSheetTable)
			{
				workbook.SetSheetInfos(sheetInfos);
				return;
			}
		}

		// The sheet info group must end with an ExternSheetTable; running out of records throws.
		throw new InvalidOperationException(StringTable.GetLabel(-535156207));
	}

	private void HandleSheetLink(ContentRecord record)
	{
		// A link whose entry or part path is missing gets no entry in the sheet links map.
		ArchiveEntry entry = GetHandle()[record.GetText()];
		if (entry == null)
			return;

		string path = entry.GetPartUri()?.GetPath();
		if (path == null)
			return;

		string link = SheetLinkBuilder.Build(path, GetStorage(), excelFile);
		SheetReader.GetWorkbook().GetSheetLinks()[record] = link;
	}

	private void HandleCalculationOptions(FormatOptionsRecord record)
	{
		WriteRecord(StringTable.GetLabel(-535156182), record);

		excelFile.CalculationOptions.EnableIterativeCalculation = record.GetUnderline();
		excelFile.CalculationOptions.PrecisionAsDisplayed = !record.GetStrikeout();
		excelFile.CalculationOptions.MaximumIterations = (int)record.GetRightMargin();
		excelFile.CalculationOptions.MaximumChange = record.GetScale();

		var options = excelFile.CalculationOptions;
		// Top margin 0 selects manual, 2 automatic except tables, and any other value automatic.
		switch (record.GetTopMargin())
		{
			case 0:
				options.CalculationMode = CalculationMode.Manual;
				break;
			case 2:
				options.CalculationMode = CalculationMode.AutomaticNoTable;
				break;
			default:
				options.CalculationMode = CalculationMode.Automatic;
				break;
		}
	}

	private int GetLicenseMode()
	{
		// The free-limit event is raised only while the index is 0. ContinueAsTrial stores 3 with
		// a new Random, Stop stores 2 and ThrowException stores 1. After one of these choices the
		// event is not raised again; any other result leaves the index at 0.
		if (GetStorage().GetCurrentIndex() == 0)
		{
			switch (SpreadsheetInfo.RaiseFreeLimitReached(excelFile))
			{
				case FreeLimitReachedAction.ContinueAsTrial:
					GetStorage().SetCurrentIndex(3);
					GetStorage().SetRandom(new Random());
					break;
				case FreeLimitReachedAction.Stop:
					GetStorage().SetCurrentIndex(2);
					break;
				case FreeLimitReachedAction.ThrowException:
					GetStorage().SetCurrentIndex(1);
					break;
			}
		}

		return GetStorage().GetCurrentIndex();
	}

	#endregion
}

#endregion
