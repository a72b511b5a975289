/*
 * Builds the workbook part of a binary spreadsheet package as an ordered list of records. The
 * static Write creates a one-use writer, and the base class's WritePart calls the
 * Write(IList<Record>) override. That override lays out the workbook records and adds
 * relationships to the sheet, shared string, styles and theme parts. Record groups kept from a
 * loaded file in excelFile.Tag are placed between newly generated records.
 * CreateDefinedNameRecords is a separate static step: it merges preserved name records with the
 * file's defined names and stores the result on the write context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Collections;
using GemBox.IO.Packaging;
using GemBox.OpenXml;
using GemBox.OpenXml.IO.Packaging;
using GemBox.Spreadsheet.OpenXml;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.Xlsb.Preservation;
using GemBox.Spreadsheet.Xlsb.Records;
using External.NPOI.SS.Formula;

namespace GemBox.Spreadsheet.Xlsb;

internal class BinaryWorkbookWriter : BinaryPartWriter
{
	/// <summary>
	/// rids is indexed by worksheet.Index and holds each sheet's part path, which WriteSheets turns
	/// into a relationship.
	/// </summary>
	public static string Write(WriteContext packageContext, ExcelFile excelFile, string[] rids, IList<BrtName> nameRecords)
	{
		return new BinaryWorkbookWriter(packageContext, excelFile, rids, nameRecords).WritePart();
	}

	private readonly ExcelFile excelFile;
	private readonly string[] rids;
	private readonly IList<BrtName> nameRecords;
	private readonly PreservedBinaryWorkbookPart preservedPart;

	private BinaryWorkbookWriter(WriteContext packageContext, ExcelFile excelFile, string[] rids, IList<BrtName> nameRecords) : base(packageContext)
	{
		this.excelFile = excelFile;
		this.rids = rids;
		this.nameRecords = nameRecords;

		// When the file carries no preserved binary workbook data, an empty preserved part stands
		// in, so every Records lookup below still has an object to read from.
		this.preservedPart = excelFile.Tag as PreservedBinaryWorkbookPart ?? new PreservedBinaryWorkbookPart();
	}

	/// <summary>
	/// The workbook part is written for every file.
	/// </summary>
	protected override bool HasData => true;

	protected override PreservedPartBase PreservedPartCore => this.preservedPart;

	protected override string DesiredPartPath => SpreadsheetBinaryPartTypes.Workbook.GetCommonPath();

	protected override string PartContentType => SpreadsheetBinaryPartTypes.Workbook.ContentType;

	/// <summary>
	/// The shared string relationship is added only when the table has entries, and the styles
	/// relationship is added every time. Theme is looked up by relationship type only, so an
	/// existing theme relationship is kept whatever its target, and no second one is added.
	/// </summary>
	protected override void Write(IList<Record> records)
	{
		this.WriteWorkbook(records);

		if (this.PackageContext.SharedStringTable.Count > 0)
			this.Relationships.GetOrAdd(
				SpreadsheetBinaryPartTypes.SharedStringTable.SourceRelationship,
				PackagePathHelper.GetRelativePath(this.PartPath, SpreadsheetBinaryPartTypes.SharedStringTable.GetCommonPath()));

		this.Relationships.GetOrAdd(
			SpreadsheetBinaryPartTypes.Styles.SourceRelationship,
			PackagePathHelper.GetRelativePath(this.PartPath, SpreadsheetBinaryPartTypes.Styles.GetCommonPath()));

		if (this.Relationships.Find(OpenXmlTransitionalPartTypes.Theme.SourceRelationship) is null)
			this.Relationships.GetOrAdd(
				OpenXmlTransitionalPartTypes.Theme.SourceRelationship,
				PackagePathHelper.GetRelativePath(this.PartPath, OpenXmlTransitionalPartTypes.Theme.GetCommonPath("xl")));
	}

	/// <summary>
	/// Records must follow this fixed order: preserved groups sit between the generated file
	/// version, properties, sheets, external references, names and calculation properties.
	/// </summary>
	private void WriteWorkbook(IList<Record> records)
	{
		records.Add(new BrtBeginBook());
		this.WriteFileVersion(records);
		records.AddRange(this.preservedPart.Records["FILESHARING"]);
		this.WriteWorkbookProperties(records);
		records.AddRange(this.preservedPart.Records["ACABSPATH"]);
		records.AddRange(this.preservedPart.Records["ACREVISIONPTR"]);
		records.AddRange(this.preservedPart.Records["BOOKPROTECTION"]);
		records.AddRange(this.preservedPart.Records["BOOKVIEWS"]);
		this.WriteSheets(records);
		records.AddRange(this.preservedPart.Records["FNGROUP"]);
		this.WriteExternalReferences(records);
		records.AddRange(this.nameRecords.Cast<Record>());
		this.WriteCalcPr(records);
		records.AddRange(this.preservedPart.Records["ENDRECORDS"]);
		records.Add(new BrtEndBook());
	}

	/// <summary>
	/// A preserved file version is copied as it is; only when none exists is a record with these
	/// default values created.
	/// </summary>
	private void WriteFileVersion(IList<Record> records)
	{
		if (this.preservedPart.Records["BrtFileVersion"].Count > 0)
			records.AddRange(this.preservedPart.Records["BrtFileVersion"]);
		else
			records.Add(new BrtFileVersion()
			{
				AppName = "xl",
				LastEdited = "4",
				LowestEdited = "4",
				BuildNumber = "4505",
			});
	}

	private void WriteWorkbookProperties(IList<Record> records)
	{
		// Only the first preserved BrtWbProp is reused, so its other properties carry over and
		// only the 1904 date flag is replaced from the workbook.
		var brtWbProp = (BrtWbProp)this.preservedPart.Records["BrtWbProp"].FirstOrDefault() ?? new BrtWbProp();

		brtWbProp.Use1904 = this.excelFile.Use1904DateSystem;

		records.Add(brtWbProp);
	}

	private void WriteSheets(IList<Record> records)
	{
		records.Add(new BrtBeginBundleShs());

		int[] sheetIds = GetSheetIds(this.excelFile.Worksheets);

		int sheetsCount = this.excelFile.Worksheets.Count;
		if (!SpreadsheetInfo.IsPro
			|| this.excelFile.HashFactorC != this.excelFile.HashFactorA * 47 + this.excelFile.HashFactorB * 59)
			if (sheetsCount > 5 && !this.PackageContext.IsTrialMode)
				sheetsCount = Math.Min(5, sheetsCount);

		// Each sheet gets a relationship from the workbook part to its own part, using the path
		// relative to this part. Chart sheets use the chartsheet relationship type.
		for (int sheetIndex = 0; sheetIndex < sheetsCount; sheetIndex++)
		{
			ExcelWorksheet worksheet = this.excelFile.Worksheets[sheetIndex];
			string worksheetPath = this.rids[worksheet.Index];
			PackagePartType worksheetPartType = worksheet.Type == SheetType.Chart
				? SpreadsheetTransitionalPartTypes.Chartsheet
				: SpreadsheetTransitionalPartTypes.Worksheet;
			string rid = this.Relationships.GetOrAdd(
				worksheetPartType.SourceRelationship, PackagePathHelper.GetRelativePath(
					this.PartPath, worksheetPath));

			var bundleSh = new BrtBundleSh() { Name = worksheet.Name, RelId = rid };

			// sheetIds has one entry per worksheet in collection order, so sheetIndex selects the
			// id for the same sheet.
			bundleSh.Id = sheetIds[sheetIndex];

			// Visible sheets keep the record's default state.
			if (worksheet.Visibility == SheetVisibility.Hidden)
				bundleSh.SheetState = SheetState.Hidden;
			else if (worksheet.Visibility == SheetVisibility.VeryHidden)
				bundleSh.SheetState = SheetState.VeryHidden;

			records.Add(bundleSh);
		}

		records.Add(new BrtEndBundleShs());
	}

	/// <summary>
	/// Keeps each sheet's preserved xlsx sheet id where it is unique and numbers every other sheet
	/// above the largest kept id. For example, preserved ids 3, 3 and none give [3, 4, 5]: the
	/// second 3 is a duplicate and is renumbered.
	/// </summary>
	private static int[] GetSheetIds(ExcelWorksheetCollection sheets)
	{
		int maxSheetId = 0;
		var sheetIds = new int[sheets.Count];

		for (int i = 0; i < sheetIds.Length; i++)
			sheetIds[i] = -1;

		// Only the keys are used; the dictionary records which ids have already been taken.
		var writtenIds = new Dictionary<int, object>();

		for (int i = 0; i < sheetIds.Length; i++)
			if (sheets[i].Tag is PreservedXlsxWorksheetPart part)
			{
				int id = part.SheetId;

				if (!writtenIds.ContainsKey(id))
				{
					sheetIds[i] = id;
					writtenIds.Add(id, null);

					if (id > maxSheetId)
						maxSheetId = id;
				}
			}

		// New ids are handed out in sheet order starting after maxSheetId, so they cannot clash
		// with kept ids.
		for (int i = 0; i < sheetIds.Length; i++)
			if (sheetIds[i] == -1)
				sheetIds[i] = ++maxSheetId;

		return sheetIds;
	}

	/// <summary>
	/// Starts from the preserved name records. A defined name that matches one of them by name and
	/// scope updates that record in place. Otherwise a new record is added, but only when none of
	/// its references is an external DefinedNameReference; such names with no preserved record are
	/// left out.
	/// </summary>
	public static IList<BrtName> CreateDefinedNameRecords(ExcelFile excelFile, XlsbWriteContext writeContext)
	{
		var records = new List<BrtName>(
			(excelFile.Tag as PreservedBinaryWorkbookPart
			 ?? new PreservedBinaryWorkbookPart()).PreservedNames);

		foreach (DefinedName definedName in excelFile.DefinedNames)
		{
			BrtName brtName = records.FirstOrDefault(record => DefinedNamesAreEqual(definedName, record));

			if (brtName is not null)
				WriteDefinedName(
					brtName,
					definedName,
					writeContext,
					true);
			else if (definedName.References.All(
					reference => reference is not DefinedNameReference || !reference.IsExternal))
			{
				var newRecord = new BrtName();

				WriteDefinedName(
					newRecord,
					definedName,
					writeContext,
					false);

				records.Add(newRecord);
			}
		}

		// The merged list is stored on the reference writing context as well as returned.
		writeContext.ReferenceWritingContext.DefinedNames = records;

		return records;
	}

	/// <summary>
	/// Names match ignoring case. Scope must also match: a LocalSheetIndex of -1 means workbook
	/// scope, which the record stores as uint.MaxValue.
	/// </summary>
	private static bool DefinedNamesAreEqual(DefinedName definedName, BrtName brtName)
	{
		if (definedName.Name.Equals(brtName.Name, StringComparison.InvariantCultureIgnoreCase))
		{
			if (definedName.LocalSheetIndex == -1)
				return brtName.Tab == uint.MaxValue;
			else
				return definedName.LocalSheetIndex == brtName.Tab;
		}

		return false;
	}

	private static void WriteDefinedName(BrtName record, DefinedName definedName, XlsbWriteContext writeContext, bool wasPreserved)
	{
		record.Name = definedName.Name;
		// Workbook scope (-1) is written as uint.MaxValue, and any other value is the sheet index.
		record.Tab = definedName.LocalSheetIndex == -1 ? uint.MaxValue : (uint)definedName.LocalSheetIndex;
		record.Hidden = definedName.Hidden || definedName.Name == "_xlnm._FilterDatabase"; // Excel produces such names when AutoFilter is set.

		// If the formula fails to convert for a preserved record, the exception is swallowed and
		// the record keeps its earlier Formula. For a new record the exception propagates.
		try
		{
			record.Formula = FormulaConverter.ConvertToParsedFormula(
				definedName.Value, writeContext.ReferenceWritingContext, FormulaType.NamedRange, -1);
		}
		catch (Exception) when (wasPreserved) { }
	}

	/// <summary>
	/// The whole externals block is left out when no supporting links exist. Otherwise each link's
	/// record is followed by its placeholder names, and then the single ExternSheet record.
	/// </summary>
	private void WriteExternalReferences(IList<Record> records)
	{
		var writeContext = ((XlsbWriteContext)this.PackageContext).ReferenceWritingContext;

		if (writeContext.SupportingLinks.Count == 0)
			return;

		records.Add(new BrtBeginExternals());

		foreach (SupportingLink supportingLink in writeContext.SupportingLinks)
		{
			records.Add(supportingLink.SupRecord);
			records.AddRange(supportingLink.PlaceholderNames.Cast<Record>());
		}

		records.Add(writeContext.ExternSheet);
		records.Add(new BrtEndExternals());
	}

	private void WriteCalcPr(IList<Record> records)
	{
		BrtCalcProp brtCalcProp;

		// A preserved calculation record is reused so its other settings survive. Only the three
		// iteration settings below are replaced from the workbook's calculation options.
		if (this.preservedPart.Records["BrtCalcProp"].Count > 0)
			brtCalcProp = (BrtCalcProp)this.preservedPart.Records["BrtCalcProp"].First();
		else
			brtCalcProp = new BrtCalcProp()
			{
				RecalcId = 162913,
			};

		brtCalcProp.Iter = this.excelFile.CalculationOptions.EnableIterativeCalculation;
		brtCalcProp.CalcCount = (uint)this.excelFile.CalculationOptions.MaximumIterations;
		brtCalcProp.Delta = this.excelFile.CalculationOptions.MaximumChange;

		records.Add(brtCalcProp);
	}
}
