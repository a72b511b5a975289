/*
 * Copies a workbook model (ExcelFile) into an HSSFWorkbook for XLS output. The static Transfer
 * entry builds a one-shot instance holding the source, the target and the write context, then runs
 * the steps in a fixed order: normal style, sheet list, defined names, per-sheet content, document
 * properties, active sheet and code name. In preservation mode, target sheets loaded earlier are
 * reordered, added or removed to match the source, rather than always created fresh. Defined names
 * are rendered to formula text through a nested ReferenceWriter that writes broken references as
 * #REF!.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Internal;
using External.NPOI.HPSF;
using External.NPOI.HSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.Xls
{
	internal class WorkbookWriteTransformer
	{
		private readonly ExcelFile sourceFile;
		private readonly HSSFWorkbook targetFile;
		private readonly XlsWriteContext writeContext;

		private WorkbookWriteTransformer(ExcelFile sourceFile, HSSFWorkbook poiWorkbook, XlsWriteContext writeContext)
		{
			this.sourceFile = sourceFile;
			this.targetFile = poiWorkbook;
			this.writeContext = writeContext;
		}
		/// <summary>
		/// One shared writer, with no per-call state, used for every defined-name formula in
		/// TransferDefinedNames.
		/// </summary>
		private static readonly ReferenceWriter excelReferenceWriteContext = new ExcelReferenceXlsWriteContext();
		public static void Transfer(ExcelFile sourceFile, HSSFWorkbook targetFile, XlsWriteContext writeContext)
		{
			new WorkbookWriteTransformer(sourceFile, targetFile, writeContext).Transfer();
		}

		/// <summary>
		/// Sheets must exist in the target before defined names and sheet content are written,
		/// because both address target sheets by index.
		/// </summary>
		private void Transfer()
		{
			TransferStyles();
			int sheetsCount = this.sourceFile.Worksheets.Count;
			// With the free limit not reached, not in trial mode and more than five sheets, only
			// the first five are written; for example, 8 sheets gives sheetsCount = 5. Every later
			// step uses this count.
			if (!SpreadsheetInfo.FreeLimitReached && sheetsCount > 5 && !writeContext.IsTrialMode)
				sheetsCount = Math.Min(5, sheetsCount);
			// The visibility check looks only at the sheets that will be written, so a visible
			// sixth sheet does not count when the count is capped at five.
			if (sheetsCount == 0 || !this.sourceFile.Worksheets.Take(sheetsCount).Any(ws => ws.Visibility == SheetVisibility.Visible))
				throw new SpreadsheetException("Excel file must have at least one visible Worksheet.");

			// This renames the source sheets themselves, and it covers all of them, not just those
			// written; a 40-character name keeps its first 31 characters.
			foreach (ExcelWorksheet s in this.sourceFile.Worksheets.Where(s => s.Name.Length > 31))
				s.Name = s.Name.Remove(31);

			if (writeContext.WithPreservation)
				SynchronizeSheets(sheetsCount);
			else
			{
				for (int i = 0; i < sheetsCount; i++)
				{
					ExcelWorksheet excelSheet = this.sourceFile.Worksheets[i];
					if (excelSheet.Type == WorksheetType.Worksheet)
						this.targetFile.CreateSheet(excelSheet.Name);
				}
			}

			TransferDefinedNames(sheetsCount);

			int worksheetIndex;
			for (worksheetIndex = 0; worksheetIndex < sheetsCount; worksheetIndex++)
			{
				ExcelWorksheet excelSheet = this.sourceFile.Worksheets[worksheetIndex];

				if (excelSheet.Type == WorksheetType.Worksheet)
				{
					// The target sheet is looked up by the source index, so it relies on the sheet
					// creation above having produced matching positions.
					var poiSheet = (HSSFSheet)targetFile.GetSheetAt(worksheetIndex);
					WorksheetWriteTransformer.Transfer(excelSheet, poiSheet, writeContext);
				}
			}

			this.TransferDocumentProperties();
			this.TransferActiveWorksheet();
			this.TransferCodeName();
			TransferUse1904DateSystem();
		}

		private void TransferStyles()
		{
			var poiNormalStyle = (HSSFCellStyle)targetFile.GetCellStyleAt(0);
			var normalStyle = sourceFile.Styles.Normal;
			writeContext.StyleTransformer.TransferNormalStyleAttributes(normalStyle.GetInnerStyle(), poiNormalStyle);
		}


		/// <summary>
		/// Makes the preserved target sheet list match the source order. An int in OwnerData is the
		/// sheet's position in the loaded file. The first loop tags each such target sheet with
		/// that position. The second loop walks the source positions. A sheet already there with
		/// the right tag stays. Otherwise the tagged sheet is moved in, or a new sheet is created
		/// for sources with no tag. Example: target [A(0), B(1)], source [B, A]: at 0 the sheet
		/// tagged 1 (B) is moved first, then A already matches at 1.
		/// </summary>
		private void SynchronizeSheets(int sheetsCount)
		{
			int sheetViewIndex;
			object ownerData;

			for (sheetViewIndex = 0; sheetViewIndex < sheetsCount; sheetViewIndex++)
			{
				ownerData = this.sourceFile.Worksheets[sheetViewIndex].OwnerData;
				if (ownerData is int)
				{
					int originalPositionIndex = (int)ownerData;
					((HSSFSheet)targetFile.GetSheetAt(originalPositionIndex)).OriginalPosition = originalPositionIndex;
				}
			}

			sheetViewIndex = 0;
			while (sheetViewIndex < sheetsCount)
			{
				ExcelWorksheet excelSheet = this.sourceFile.Worksheets[sheetViewIndex];

				// The target has run out of sheets, so a new one is appended at this position.
				if (sheetViewIndex >= targetFile.NumberOfSheets)
				{
					this.targetFile.CreateSheet(excelSheet.Name);
				}
				else
				{
					int matchingPosition;
					ownerData = this.sourceFile.Worksheets[sheetViewIndex].OwnerData;
					if (ownerData is int)
					{
						matchingPosition = (int)ownerData;
						if (matchingPosition != OriginalPosition(this.targetFile.GetSheetAt(sheetViewIndex)))
						{
							HSSFSheet poiSheet = this.targetFile.GetSheets().First(sheet => OriginalPosition(sheet) == matchingPosition);
							this.targetFile.SetSheetOrder(poiSheet.SheetName, sheetViewIndex);
						}
					}
					else
					{
						this.targetFile.CreateSheet(excelSheet.Name);
						this.targetFile.SetSheetOrder(excelSheet.Name, sheetViewIndex);
					}
				}

				sheetViewIndex++;
			}

			// Drops trailing target sheets that have no source counterpart, such as deleted sheets
			// or sheets beyond the five-sheet cap.
			while (this.targetFile.NumberOfSheets > sheetViewIndex)
				this.targetFile.RemoveSheetAt(sheetViewIndex);

			// Names are applied last, so renamed sheets get their current source names after all
			// the moves.
			for (int i = 0; i < sheetsCount; i++)
				this.targetFile.SetSheetName(i, this.sourceFile.Worksheets[i].Name);
		}

		private static int OriginalPosition(RowSource sheet)
		{
			return ((HSSFSheet)sheet).OriginalPosition;
		}


		private void TransferDefinedNames(int sheetsCount)
		{
			foreach (DefinedName sourceDefinedName in this.sourceFile.DefinedNames)
			{
				// Names scoped to a sheet index at or beyond sheetsCount are skipped, since that
				// sheet is not written.
				if (sourceDefinedName.LocalSheetIndex < sheetsCount)
				{
					// Remove union of ranges (AreasOfReferenceError).
					if (StringHelper.StartsWith(sourceDefinedName.GetRefersToFormula().Write(excelReferenceWriteContext), '{') &&
						StringHelper.EndsWith(sourceDefinedName.GetRefersToFormula().Write(excelReferenceWriteContext), '}') &&
						StringHelper.Contains(sourceDefinedName.GetRefersToFormula().Write(excelReferenceWriteContext), ','))
						continue;

					// An exception while building one name skips that name only; the loop goes on
					// with the rest.
					try
					{
						var poiDefinedName = this.targetFile.CreateName();
						poiDefinedName.SheetIndex = sourceDefinedName.LocalSheetIndex;
						// Drops the first six characters when the name begins with
						// XlsLexicalAnalyzer.prefixNonaliasedPrefix.
						poiDefinedName.NameName = sourceDefinedName.Name.StartsWith(XlsLexicalAnalyzer.prefixNonaliasedPrefix, StringComparison.Ordinal) ? sourceDefinedName.Name.Substring(6) : sourceDefinedName.Name;
						poiDefinedName.RefersToFormula = sourceDefinedName.GetRefersToFormula().Write(excelReferenceWriteContext);
					}
					catch { }
				}
			}

			// Store original defined names.
			if (writeContext.WithPreservation)
			{
				// Names kept from the loaded file are stored after the ones rebuilt from the
				// model.
				foreach (HSSFName poiDefinedName in writeContext.PreservationData.DefinedNames)
					targetFile.StoreName(poiDefinedName);
			}
		}

		private static void TransferUse1904DateSystem()
		{
		}

		private void TransferDocumentProperties()
		{
			// The property sets are created before TransferBuiltInProperties and
			// TransferCustomProperties fill them.
			this.targetFile.CreateInformationProperties();
			this.TransferBuiltInProperties();
			this.TransferCustomProperties();
		}

		private void TransferBuiltInProperties()
		{
			IDictionary<BuiltInDocumentProperties, string> builtInProperties = this.sourceFile.DocumentProperties.BuiltIn;
			SummaryInformation targetProperties = targetFile.GetSummaryInformation();

			WriteProperty(value => targetProperties.SetTitle(value), builtInProperties, BuiltInDocumentProperties.Title);
			WriteProperty(value => targetProperties.SetAuthor(value), builtInProperties, BuiltInDocumentProperties.Author);
			WriteProperty(value => targetProperties.SetSubject(value), builtInProperties, BuiltInDocumentProperties.Subject);
			WriteProperty(value => targetProperties.SetComments(value), builtInProperties, BuiltInDocumentProperties.Comments);
			WriteProperty(value => targetProperties.SetKeywords(value), builtInProperties, BuiltInDocumentProperties.Keywords);
			WriteProperty(value => targetProperties.SetLastAuthor(value), builtInProperties, BuiltInDocumentProperties.LastSavedBy);
			WriteProperty(value => targetProperties.SetApplicationName(value), builtInProperties, BuiltInDocumentProperties.Application);

			string stringValue;
			DateTime dateTimeValue;
			// Dates are kept as strings and parsed with DateTime.TryParse under the current
			// culture; a missing or unparsable value leaves the target date unset.
			if (builtInProperties.TryGetValue(BuiltInDocumentProperties.DateContentCreated, out stringValue) &&
				DateTime.TryParse(stringValue, out dateTimeValue))
				targetProperties.SetCreateDateTime(dateTimeValue);

			if (builtInProperties.TryGetValue(BuiltInDocumentProperties.DateLastPrinted, out stringValue) &&
				DateTime.TryParse(stringValue, out dateTimeValue))
				targetProperties.SetLastPrinted(dateTimeValue);

			if (builtInProperties.TryGetValue(BuiltInDocumentProperties.DateLastSaved, out stringValue) &&
				DateTime.TryParse(stringValue, out dateTimeValue))
				targetProperties.SetLastSaveDateTime(dateTimeValue);
		}

		/// <summary>
		/// A key missing from the dictionary leaves the target property as it was; a present key is
		/// passed to writeMethod as stored.
		/// </summary>
		private static void WriteProperty(Action<string> writeMethod, IDictionary<BuiltInDocumentProperties, string> dictionary, BuiltInDocumentProperties key)
		{
			string value;
			if (dictionary.TryGetValue(key, out value))
				writeMethod(value);
		}

		private void TransferCustomProperties()
		{
			var targetProperties = new NamedEntryTable();

			foreach (var keyValue in this.sourceFile.DocumentProperties.Custom)
			{
				// A null value has TypeCode.Empty and is skipped. Small integer types widen to
				// Int32. UInt32 goes to Int64, since 4000000000 does not fit an int. UInt64,
				// Single and Decimal become Double. Any other type is written as its ToString
				// text.
				switch (Type.GetTypeCode(keyValue.Value?.GetType()))
				{
					case TypeCode.Boolean: targetProperties.Add(keyValue.Key, (bool)keyValue.Value); break;
					case TypeCode.SByte:
					case TypeCode.Byte:
					case TypeCode.Int16:
					case TypeCode.UInt16:
					case TypeCode.Int32: targetProperties.Add(keyValue.Key, Convert.ToInt32(keyValue.Value, System.Globalization.CultureInfo.InvariantCulture)); break;
					case TypeCode.UInt32:
					case TypeCode.Int64: targetProperties.Add(keyValue.Key, Convert.ToInt64(keyValue.Value, System.Globalization.CultureInfo.InvariantCulture)); break;
					case TypeCode.UInt64:
					case TypeCode.Single:
					case TypeCode.Double:
					case TypeCode.Decimal: targetProperties.Add(keyValue.Key, Convert.ToDouble(keyValue.Value, System.Globalization.CultureInfo.InvariantCulture)); break;
					case TypeCode.DateTime: targetProperties.Add(keyValue.Key, Convert.ToDateTime(keyValue.Value, System.Globalization.CultureInfo.InvariantCulture)); break;
					case TypeCode.Empty:
					case TypeCode.DBNull: break;
					default: targetProperties.Add(keyValue.Key, keyValue.Value.ToString()); break;
				}
			}

			// The whole custom property table on the target is replaced by the one built here.
			this.targetFile.GetDocumentSummaryInformation().SetCustomProperties(targetProperties);
		}

		private void TransferActiveWorksheet()
		{
			// If the active sheet lies beyond the written sheets (index 6 with five written), the
			// target's active sheet is left unchanged.
			int activeIndex = sourceFile.Worksheets.ActiveWorksheet.Index;
			if (activeIndex < targetFile.NumberOfSheets)
				targetFile.SetActiveSheet(activeIndex);
		}

		private void TransferCodeName()
		{
			// A null code name leaves the target's code name untouched; any other value goes
			// through XlsHelpers.TruncateCodeName.
			if (this.sourceFile.CodeName != null)
				this.targetFile.CodeName = XlsHelpers.TruncateCodeName(this.sourceFile.CodeName);
		}

		private sealed class ExcelReferenceXlsWriteContext : ReferenceWriter
		{
			public ExcelReferenceXlsWriteContext() { }

			/// <summary>
			/// A null target gives a bare #REF!. A worksheet target gives its quoted name plus
			/// !#REF! while the sheet is still in its collection, and a bare #REF! once it is gone.
			/// A CellRange is written in A1 form with its sheet name and shift flags. Any other
			/// target is cast to ExcelCell.
			/// </summary>
			public override string WriteAbstractRangeReference(CellRangeReference reference)
			{
				var referenceTarget = reference.Value();
				if (referenceTarget == null) return "#REF!";
				var ws = referenceTarget as ExcelWorksheet;
				if (ws != null) return (ws.GetParentCollection().Contains(ws) ? ExcelWorksheet.AddQuotes(ws.Name, true) + "!" : string.Empty) + "#REF!";
				var range = referenceTarget as CellRange;
				if (range != null) return range.GetReferenceA1WithSheetName(reference.keepFirstRow, reference.shiftRowsDown, reference.keepFirstColumn, reference.shiftColumnsRight, reference.shiftColumnsLeft, true);
				return ((ExcelCell)reference.Value()).GetReferenceA1WithSheetName(reference.keepFirstRow, reference.shiftRowsDown, reference.keepFirstColumn);
			}
		}
	}
}
