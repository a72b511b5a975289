/*
 * Reads the binary workbook part of an XLSB package record by record, building worksheets, defined
 * names, calculation options and external-reference data on an ExcelFile. Records it does not
 * interpret are kept in a preserved part. ReadSheetPaths is the entry point: ReadPart drives
 * ReadRecords, which walks the top-level records and passes grouped records (book views, sheet
 * bundle, externals) to helpers that keep iterating the same enumerator. Defined names depend on
 * earlier records: realSheetMapper from the sheet bundle turns their tab indices into worksheet
 * indices, and the shared reference-reading context supplies links for parsing their formulas.
 */
using GemBox.OpenXml.IO.Packaging;
using GemBox.CalculationEngine.Expressions;
using GemBox.Spreadsheet.CalculationEngine;
using GemBox.Spreadsheet.OpenXml;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.Xlsb.Preservation;
using GemBox.Spreadsheet.Xlsb.Records;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.Xlsb
{
	internal class BinaryWorkbookReader : BinaryPartReader
	{
		private readonly ExcelFile excelFile;
		private readonly List<string> sheetPaths = new List<string>();
		/// <summary>
		/// Holds one entry per BrtBundleSh record, in file order. It is realSheetCount - 1 for
		/// records ReadSheet accepted and int.MaxValue for rejected ones.
		/// </summary>
		private readonly List<int> realSheetMapper = new List<int>();
		private readonly PreservedBinaryWorkbookPart preservedPart;
		/// <summary>
		/// Holds the CurrentTab of the last BrtBookView record; ReadSheetPaths clamps it
		/// afterwards.
		/// </summary>
		private int activeSheet;
		/// <summary>
		/// Created on the first constant-or-formula reference in a defined name and reused for
		/// later names.
		/// </summary>
		private SpreadsheetExpressionContext expressionContext;

		protected override bool IsSupported => true;

		protected override PreservedPartBase PreservedPartCore => preservedPart;

		private XlsbReadContext XlsbReadContext => (XlsbReadContext) PackageContext;

		public BinaryWorkbookReader(string partPath, ReadContext packageContext, ExcelFile excelFile) : base(partPath, packageContext)
		{
			this.excelFile = excelFile;
			preservedPart = new PreservedBinaryWorkbookPart();
		}

		/// <summary>
		/// Puts the preserved part on the workbook's Tag so the kept records stay with the
		/// ExcelFile.
		/// </summary>
		protected override void AttachPreservedPart()
		{
			excelFile.Tag = preservedPart;
		}

		public static string[] ReadSheetPaths(string workbookPartPath, ReadContext packageContext, ExcelFile excelFile, out int activeSheet)
		{
			var workbookReader = new BinaryWorkbookReader(workbookPartPath, packageContext, excelFile);
			workbookReader.ReadPart();

			// Example: a stored tab of 7 with three sheet paths becomes 2, and a negative tab
			// becomes 0. With no sheet paths the result is -1, because the upper clamp runs after
			// the lower one.
			activeSheet = Math.Max(workbookReader.activeSheet, 0);
			if (activeSheet >= workbookReader.sheetPaths.Count)
				activeSheet = workbookReader.sheetPaths.Count - 1;

			return workbookReader.sheetPaths.ToArray();
		}

		protected override void ReadRecords(RecordEnumerator records)
		{
			if (PreserveUnsupportedFeatures)
			{
				foreach (var relationship in Relationships)
				{
					// Preserve relationships for parts we don't read.
					if (SpreadsheetPartTypes.Worksheet.All(worksheet => relationship.Type != worksheet.SourceRelationship) &&
						SpreadsheetPartTypes.Chartsheet.All(chartsheet => relationship.Type != chartsheet.SourceRelationship) &&
						SpreadsheetPartTypes.SharedStringTable.All(sharedStringTable => relationship.Type != sharedStringTable.SourceRelationship) &&
						SpreadsheetPartTypes.Styles.All(styles => relationship.Type != styles.SourceRelationship) &&
						SpreadsheetPartTypes.CalculationChain.All(calculationChain => relationship.Type != calculationChain.SourceRelationship))
					{
						preservedPart.AddRelationship(relationship);
					}
				}
			}

			ReadWorkbook(records);
		}

		/// <summary>
		/// Group-begin records hand the same enumerator to a helper that consumes records through
		/// its group's end, so this loop resumes after the group. Records without a case are
		/// preserved under ENDRECORDS in the order met.
		/// </summary>
		private void ReadWorkbook(RecordEnumerator records)
		{
			foreach (var record in records)
			{
				switch (record)
				{
					case BrtBeginBook _: break;

					case BrtFileVersion _:
						preservedPart.Records.Add("BrtFileVersion", record);
						break;

					// Both file-sharing variants share the FILESHARING key, as do the two
					// book-protection variants below.
					case BrtFileSharing _:
					case BrtFileSharingIso _:
						preservedPart.Records.Add("FILESHARING", record);
						break;

					case BrtWbProp brtWbProp:
						ReadWorkbookProperties(brtWbProp);
						break;

					case BrtACBegin _:
						PreserveAlternateContent(records);
						break;

					case BrtBookProtection _:
					case BrtBookProtectionIso _:
						preservedPart.Records.Add("BOOKPROTECTION", record);
						break;

					case BrtBeginBookViews _:
						ReadWorkbookViews(records);
						break;

					case BrtBeginBundleShs _:
						ReadSheets(records);
						break;

					case BrtBeginFnGroup _:
						preservedPart.Records.Add("FNGROUP", record);
						break;

					case BrtBeginExternals _:
						ReadExternalReferences(records);
						break;

					case BrtName brtName:
						ReadDefinedName(brtName);
						break;

					case BrtCalcProp brtCalcProp:
						ReadCalcPr(brtCalcProp);
						break;

					case BrtEndBook _: break;

					default:
						// Unread part preserved as is.
						preservedPart.Records.Add("ENDRECORDS", record);
						break;
				}
			}
		}

		/// <summary>
		/// Peeks at the record after BrtACBegin without consuming it, only to pick the preservation
		/// key. AddUntil then copies the whole block, end record included, and unrecognised blocks
		/// go under ENDRECORDS.
		/// </summary>
		private void PreserveAlternateContent(RecordEnumerator records)
		{
			var brt = records.PeekFollowingRecord();
			switch (brt)
			{
				case BrtAbsPath15 _:
					preservedPart.Records.AddUntil("ACABSPATH", records, 38, addEndRecord: true);
					break;

				case BrtRevisionPtr _:
					preservedPart.Records.AddUntil("ACREVISIONPTR", records, 38, addEndRecord: true);
					break;

				default:
					preservedPart.Records.AddUntil("ENDRECORDS", records, 38, addEndRecord: true);
					break;
			}
		}

		private void ReadWorkbookProperties(BrtWbProp brtWbProp)
		{
			excelFile.Use1904DateSystem = brtWbProp.Use1904;
			preservedPart.Records.Add("BrtWbProp", brtWbProp);
		}

		/// <summary>
		/// Runs with the enumerator on BrtBeginBookViews, which is preserved first. Every record
		/// through BrtEndBookViews is kept under BOOKVIEWS, and if several BrtBookView records
		/// appear, the last CurrentTab wins.
		/// </summary>
		private void ReadWorkbookViews(RecordEnumerator records)
		{
			preservedPart.Records.Add("BOOKVIEWS", records.Current);

			foreach (var record in records)
			{
				switch (record)
				{
					case BrtBookView brt:
						preservedPart.Records.Add("BOOKVIEWS", brt);
						activeSheet = (int) brt.CurrentTab;
						break;

					case BrtEndBookViews _:
						preservedPart.Records.Add("BOOKVIEWS", record);
						return;

					default:
						preservedPart.Records.Add("BOOKVIEWS", record);
						break;
				}
			}
		}

		/// <summary>
		/// Consumes the sheet bundle up to BrtEndBundleShs; other records inside it are neither
		/// read nor preserved. Example: if the second of three BrtBundleSh records has no
		/// relationship id, realSheetMapper becomes 0, int.MaxValue, 1.
		/// </summary>
		private void ReadSheets(RecordEnumerator records)
		{
			var realSheetCount = 0;

			foreach (var record in records)
			{
				switch (record)
				{
					case BrtBundleSh brtBundleSh:
						var isRealSheet = ReadSheet(brtBundleSh, ref realSheetCount);
						realSheetMapper.Add(isRealSheet ? realSheetCount - 1 : int.MaxValue);
						break;

					case BrtEndBundleShs _:
						return;
				}
			}
		}

		private bool ReadSheet(BrtBundleSh brtBundleSh, ref int realSheetCount)
		{
			// GetMode is reached only once realSheetCount is 5 or more under the first condition,
			// so the limit callback is not raised for earlier sheets. When neither condition
			// holds, no worksheet or path is added, yet the record is still counted and true is
			// returned. In mode 1, an exception is thrown instead.
			if (excelFile.HashFactorA - excelFile.HashFactorB - 5 == 145 && (realSheetCount < 5 || GetMode() == 3) ||
				excelFile.HashFactorA - excelFile.HashFactorB <= 69)
			{
				// These two early returns are the only cases that skip counting and leave
				// int.MaxValue in the mapper.
				if (string.IsNullOrEmpty(brtBundleSh.RelId))
					return false;

				var relationship = Relationships[brtBundleSh.RelId];
				if (!WorkbookReader.TryGetSheetType(relationship.Type, out var sheetType))
					return false;

				var worksheet = excelFile.Worksheets.Add(sheetType, brtBundleSh.Name);

				if (PreserveUnsupportedFeatures)
				{
					// The sheet id from the record is kept on the worksheet's Tag only when
					// unsupported features are preserved.
					worksheet.Tag = new PreservedBinaryWorksheetPart { SheetId = brtBundleSh.Id };
				}

				// State 1 maps to Hidden and 2 to VeryHidden; any other value leaves the
				// visibility the new worksheet already has.
				if (brtBundleSh.SheetState == 1)
					worksheet.Visibility = SheetVisibility.Hidden;
				else if (brtBundleSh.SheetState == 2)
					worksheet.Visibility = SheetVisibility.VeryHidden;

				sheetPaths.Add(relationship.ResolveInternalTarget(PartPath));
			}
			else if (PackageContext.Mode == 1)
			{
				SpreadsheetInfo.ThrowLimitReachedException();
			}

			realSheetCount++;
			return true;
		}

		/// <summary>
		/// Every BrtName is registered in the reference context and preserved before any check, so
		/// a name dropped below is still kept in the preserved part.
		/// </summary>
		private void ReadDefinedName(BrtName brtName)
		{
			XlsbReadContext.ReferenceReadingContext.DefinedNames.Add(brtName);
			preservedPart.PreservedNames.Add(brtName);

			if (!BinaryWorksheetReader.TryParseFormula(brtName.Formula, XlsbReadContext.ReferenceReadingContext, out string formula))
				return;

			// A leading '=' from the parsed text is stripped before the text is split into
			// references.
			if (formula != null && formula.StartsWith("="))
				formula = formula.Substring(1);

			// A tab of uint.MaxValue becomes -1 after the cast and then skips the mapper lookup.
			var sheetIndex = (int)(brtName.Tab == uint.MaxValue ? uint.MaxValue : brtName.Tab);
			// Example: tab 4 with only three bundle records drops the name.
			if (sheetIndex >= realSheetMapper.Count)
				return;

			if (sheetIndex != -1)
				sheetIndex = realSheetMapper[sheetIndex];

			// Also drops names mapped to int.MaxValue (a rejected sheet record) or past the
			// created worksheets.
			if (sheetIndex >= excelFile.Worksheets.Count)
				return;

			var references = ExcelReferenceCollection.Parse(excelFile, formula, null, PackageContext.ExcelReferenceReadContext);

			for (var i = 0; i < references.Count; i++)
			{
				var reference = references[i];
				// Each constant-or-formula reference is reparsed in an expression context anchored
				// at A1 of the first worksheet. If the expression points to another file, the
				// reference is rebuilt from the expression's text.
				if (reference.Type == ExcelReferenceType.ConstantOrFormula)
				{
					expressionContext ??= new SpreadsheetExpressionContext(excelFile.Worksheets[0].Cells["A1"])
					{
						ExcelReferenceReadContext = PackageContext.ExcelReferenceReadContext
					};

					var constantOrFormula = (string)reference.Value;
					Expression expression;
					try
					{
						expression = expressionContext.Parser.Parse("=" + constantOrFormula, expressionContext);
					}
					catch (SpreadsheetParserException)
					{
						expression = null;
					}

					if (ReadContext.ExpressionContainsExternalReferencesToAnotherFile(expression))
						references[i] = ExcelReference.FromConstantOrFormula(reference.excelFile, expression.ToString());
				}
			}

			var definedNameIndex = -1;
			// Under this condition, only names with an index below 5 (including -1) are added,
			// unless the mode is already 3. Mode is read directly here, so the limit callback is
			// not triggered.
			if (excelFile.HashFactorA - excelFile.HashFactorB + 5 == 155)
			{
				if (sheetIndex < 5 || PackageContext.Mode == 3)
				{
					definedNameIndex = excelFile.DefinedNames.AddDefinedName(brtName.Name, null, sheetIndex);
				}
			}
			else
			{
				definedNameIndex = excelFile.DefinedNames.AddDefinedName(brtName.Name, null, sheetIndex);
			}

			// definedNameIndex stays -1 when the name was skipped above, so References and Hidden
			// are set only on a name that was added.
			if (definedNameIndex >= 0)
			{
				var definedName = excelFile.DefinedNames[definedNameIndex];
				definedName.References = references;
				definedName.Hidden = brtName.Hidden;
			}
		}

		/// <summary>
		/// Expects ReadAndPreserveSupportLinks to leave the enumerator on BrtExternSheet; the cast
		/// fails on any other record. The extern sheet goes into the reference context for name
		/// formulas read afterwards, and then the enumerator is advanced one more record.
		/// </summary>
		private void ReadExternalReferences(RecordEnumerator records)
		{
			ReadAndPreserveSupportLinks(records);

			// Read BrtExternSheet.
			var brtExternSheet = (BrtExternSheet) records.Current;

			XlsbReadContext.ReferenceReadingContext.ExternSheet = brtExternSheet;
			preservedPart.PreservedExternSheet = brtExternSheet;

			records.MoveNext();
		}

		/// <summary>
		/// Collects supporting links in order, and each BrtPlaceholderName attaches to the most
		/// recently added link. Running out of records before BrtExternSheet throws.
		/// </summary>
		private void ReadAndPreserveSupportLinks(RecordEnumerator records)
		{
			var supportingLinks = XlsbReadContext.ReferenceReadingContext.SupportingLinks;

			foreach (var record in records)
			{
				switch (record)
				{
					case BrtSupSelf _:
					case BrtSupSame _:
					case BrtSupAddin _:
						supportingLinks.Add(new SupportingLink(record));
						break;

					case BrtSupBookSrc brtSupBookSrc:
						ReadExternalReference(brtSupBookSrc);
						supportingLinks.Add(new SupportingLink(brtSupBookSrc));
						break;

					case BrtPlaceholderName brtPlaceholderName:
						supportingLinks[supportingLinks.Count - 1].PlaceholderNames.Add(brtPlaceholderName);
						break;

					case BrtExternSheet _:
						preservedPart.PreservedSupportLinks = supportingLinks;
						return;
				}
			}

			throw new InvalidOperationException($"{nameof(BrtExternSheet)} was not encountered");
		}

		private void ReadExternalReference(BrtSupBookSrc brtSupBookSrc)
		{
			// A missing relationship or unresolvable target skips the link silently. Otherwise the
			// external workbook part is read now and stored under this record in the reference
			// context.
			var relationship = Relationships[brtSupBookSrc.RelId];
			if (relationship == null)
				return;

			var path = relationship.ResolveInternalTarget(PartPath);
			if (path == null)
				return;

			var externalBookPath = BinaryExternalReferenceReader.Read(path, PackageContext, excelFile);

			XlsbReadContext.ReferenceReadingContext.ExternalReferences[brtSupBookSrc] = externalBookPath;
		}

		private void ReadCalcPr(BrtCalcProp brtCalcProp)
		{
			preservedPart.Records.Add("BrtCalcProp", brtCalcProp);

			excelFile.CalculationOptions.EnableIterativeCalculation = brtCalcProp.Iter;
			excelFile.CalculationOptions.MaximumIterations = (int) brtCalcProp.CalcCount;
			excelFile.CalculationOptions.MaximumChange = brtCalcProp.Delta;
		}

		/// <summary>
		/// Asks the limit callback only while the mode is 0 and stores the answer in
		/// PackageContext.Mode: 3 for continue as trial (with a new Random), 2 for stop, 1 for
		/// throw. Later calls return the stored mode without asking. An action without a case
		/// leaves the mode at 0, so the callback would be asked again on the next call.
		/// </summary>
		private int GetMode()
		{
			if (PackageContext.Mode == 0)
			{
				switch (SpreadsheetInfo.OnLimitReached(excelFile))
				{
					case FreeLimitReachedAction.ContinueAsTrial:
						PackageContext.Mode = 3;
						PackageContext.Rnd = new Random();
						break;
					case FreeLimitReachedAction.Stop:
						PackageContext.Mode = 2;
						break;
					case FreeLimitReachedAction.ThrowException:
						PackageContext.Mode = 1;
						break;
				}
			}

			return PackageContext.Mode;
		}
	}
}
