/*
 * Reads one binary worksheet or chartsheet part of an XLSB package into an ExcelWorksheet. The
 * static Read builds a reader, and the base class drives the part through ReadRecords, which may
 * keep extra relationships and then hands the record enumerator to ReadWorksheet. ReadWorksheet
 * sends each top-level record either to a reader that maps it onto worksheet, view, print or
 * protection settings, or into the preserved part so it can be written back. Block readers such as
 * ReadRows, ReadCells and ReadViewOptions take records from the same enumerator until their end
 * record, so the outer loop resumes right after the block. The shared-formula map, the trial
 * counter and the evaluation mode kept on the read context are shared across cell and formula
 * reading.
 */
using GemBox.OpenXml.IO.Packaging;
using GemBox.Spreadsheet.OpenXml;
using GemBox.Spreadsheet.OpenXml.Drawing;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.OpenXml.Validation;
using GemBox.Spreadsheet.Styles;
using GemBox.Spreadsheet.Xlsb.Preservation;
using GemBox.Spreadsheet.Xlsb.Records;
using GemBox.Spreadsheet.Xlsb.Structures;
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CS0618 // To avoid using/implementing tagged obsolete types.

namespace GemBox.Spreadsheet.Xlsb
{
	/// <summary>
	/// Binary counterpart of the worksheet reader; several of its post-processing helpers are
	/// reused from WorksheetReader.
	/// </summary>
	internal class BinaryWorksheetReader : BinaryPartReader
	{
		/// <summary>
		/// Entry point for a single sheet part: builds a reader for it, and ReadPart from the base
		/// class reads the whole part into the worksheet.
		/// </summary>
		public static void Read(string worksheetPartPath, ReadContext packageContext, ExcelWorksheet worksheet)
		{
			var reader = new BinaryWorksheetReader(worksheetPartPath, packageContext, worksheet);
			reader.ReadPart();
		}

		private readonly ExcelWorksheet worksheet;
		/// <summary>
		/// Unsupported records, per-row and per-cell extras, and kept relationships collected
		/// during reading; AttachPreservedPart stores it on the worksheet's Tag.
		/// </summary>
		private readonly Preservation.PreservedBinaryWorksheetPart preservedPart;
		/// <summary>
		/// Shared formulas keyed by the range they cover. An entry is added at the anchor cell and
		/// removed once the bottom-right cell of its range has been read, so only ranges still
		/// being filled stay here.
		/// </summary>
		private IDictionary<CellRange, ParsedFormula> sharedFormulas = new Dictionary<CellRange, ParsedFormula>();
		/// <summary>
		/// Counts down, in trial mode only, the limited cells left until the next cell gets the
		/// trial string instead of its value. It starts at 1, so the first limited cell in trial
		/// mode is replaced.
		/// </summary>
		private int trialVersionCounter = 1;

		public BinaryWorksheetReader(string partPath, ReadContext packageContext, ExcelWorksheet worksheet)
			: base(partPath, packageContext)
		{
			this.worksheet = worksheet;
			// Reuses a preserved part already attached to the worksheet's Tag so records gathered
			// earlier are kept; otherwise it starts an empty one.
			this.preservedPart = worksheet.Tag as Preservation.PreservedBinaryWorksheetPart ?? new Preservation.PreservedBinaryWorksheetPart();
		}

		protected override bool IsSupported => true;

		protected override PreservedPartBase PreservedPartCore =>
			this.preservedPart;

		/// <summary>
		/// Puts the preserved part on the worksheet's Tag, where the constructor of a later reader
		/// for the same worksheet finds it again.
		/// </summary>
		protected override void AttachPreservedPart()
		{
			this.worksheet.Tag = this.preservedPart;
		}

		protected override void ReadRecords(RecordEnumerator records)
		{
			// Relationships are checked only when unsupported features are preserved; in every
			// case the sheet records are then read.
			if (PreserveUnsupportedFeatures)
			{
				// Store only relationships that will not be preserved implicitly through Stream Items.
				foreach (var relationship in this.Relationships)
				{
					// A relationship is kept only if its type matches none of the listed part
					// types; those types are handled by the dedicated readers below.
					if (SpreadsheetPartTypes.Drawings.All(drawings => relationship.Type != drawings.SourceRelationship) &&
						OpenXmlPartTypes.VmlDrawing.All(vmlDrawing => relationship.Type != vmlDrawing.SourceRelationship) &&
						SpreadsheetBinaryPartTypes.Comments.SourceRelationship != relationship.Type &&
						OpenXmlPartTypes.Hyperlink.All(hyperlink => relationship.Type != hyperlink.SourceRelationship) &&
						SpreadsheetPartTypes.ControlProperties.All(pivotTable => relationship.Type != pivotTable.SourceRelationship) &&
						SpreadsheetPartTypes.PrinterSettings.All(printerSettings => relationship.Type != printerSettings.SourceRelationship) &&
						SpreadsheetBinaryPartTypes.BinaryIndex.SourceRelationship != relationship.Type)
					{
						this.preservedPart.AddRelationship(relationship);
					}
				}
			}

			this.ReadWorksheet(records);
		}

		/// <summary>
		/// Main dispatch loop. Every record type that can occur at sheet level must have a case,
		/// because the default case throws and reading of the part stops.
		/// </summary>
		private void ReadWorksheet(RecordEnumerator records)
		{
			foreach (Record record in records)
			{
				switch (record)
				{
					case BrtBeginSheet _:
					case BrtEndSheet _:
						// Sheet begin and end markers carry nothing that is read here.
						continue;
					case BrtACBegin _:
						// The block this record opens is skipped up to the record with type id 38
						// and is not preserved at sheet level.
						records.IgnoreUntil(38);
						continue;
					case BrtWsProp brtWsProp:
						this.ReadSheetProperties(brtWsProp);
						continue;
					case BrtWsDim _:
						// The stored sheet dimension is not used; the used range comes from the
						// cells that are actually read.
						continue;
					case BrtBeginWsViews _:
						this.ReadViewOptions(records);
						continue;
					case BrtWsFmtInfo brtWsFmtInfo:
						this.ReadSheetFormatProperties(brtWsFmtInfo);
						continue;
					case BrtBeginColInfos _:
						this.ReadColumnInfos(records);
						continue;
					case BrtBeginSheetData _:
						this.ReadRows(records);
						continue;
					case BrtSheetCalcProp sheetCalcProp:
						// Records without a dedicated reader are stored by name. Blocks are copied
						// with AddUntil up to and including the record with the given type id, so
						// they can be written back whole.
						this.preservedPart.SheetRecords.Add("BrtSheetCalcProp", sheetCalcProp);
						continue;
					case BrtSheetProtectionIso protectionIso:
						this.ReadSheetProtection(protectionIso);
						continue;
					case BrtSheetProtection protection:
						this.ReadSheetProtection(protection);
						continue;
					case BrtRangeProtectionIso protectionIso:
						this.ReadRangeProtection(records, protectionIso);
						continue;
					case BrtRangeProtection protection:
						this.ReadRangeProtection(protection);
						continue;
					case BrtBeginScenMan _:
						this.preservedPart.SheetRecords.AddUntil("SCENMAN", records, 501, recordTypeIdInclude: true);
						continue;
					case BrtBeginAFilter _:
						this.preservedPart.SheetRecords.AddUntil("AUTOFILTER", records, 162, recordTypeIdInclude: true);
						continue;
					case BrtBeginSortState _:
						this.preservedPart.SheetRecords.AddUntil("SORTSTATE", records, 531, recordTypeIdInclude: true);
						continue;
					case BrtBeginDCon _:
						this.preservedPart.SheetRecords.AddUntil("DCON", records, 496, recordTypeIdInclude: true);
						continue;
					case BrtBeginUserShViews _:
						this.preservedPart.SheetRecords.AddUntil("USERSHVIEWS", records, 425, recordTypeIdInclude: true);
						continue;
					case BrtBeginMergeCells _:
						this.ReadMergedRanges(records);
						continue;
					case BrtPhoneticInfo phoneticInfo:
						this.preservedPart.SheetRecords.Add("BrtPhoneticInfo", phoneticInfo);
						continue;
					case BrtBeginConditionalFormatting _:
						this.preservedPart.SheetRecords.AddUntil("CONDITIONALFORMATTING", records, 462, recordTypeIdInclude: true);
						continue;
					case BrtBeginDVals _:
						this.preservedPart.SheetRecords.AddUntil("DVALS", records, 574, recordTypeIdInclude: true);
						continue;
					case BrtHLink link:
						this.ReadHyperlink(link);
						continue;
					case BrtPrintOptions print:
						this.ReadPrintOptions(print);
						continue;
					case BrtMargins margin:
						this.ReadPageMargins(margin);
						continue;
					case BrtPageSetup page:
						this.ReadPageSetup(page);
						continue;
					case BrtBeginHeaderFooter header:
						this.ReadHeaderFooter(header);
						// The record that follows the header-footer begin record is stepped over,
						// since ReadHeaderFooter takes all its content from the begin record.
						records.MoveNext();
						continue;
					case BrtBeginRwBrk _:
						this.ReadPageBreaks(records, true);
						continue;
					case BrtBeginColBrk _:
						this.ReadPageBreaks(records, false);
						continue;
					case BrtBigName brtBigName:
						this.preservedPart.SheetRecords.Add("BrtBigName", brtBigName);
						continue;
					case BrtBeginCellWatches _:
						this.preservedPart.SheetRecords.AddUntil("CELLWATCHES", records, 606, recordTypeIdInclude: true);
						continue;
					case BrtBeginCellIgnoreECs _:
						this.preservedPart.SheetRecords.AddUntil("IGNOREECS", records, 650, recordTypeIdInclude: true);
						continue;
					case BrtBeginSmartTags _:
						this.preservedPart.SheetRecords.AddUntil("SMARTTAGS", records, 595, recordTypeIdInclude: true);
						continue;
					case BrtDrawing brtDrawing:
						this.ReadDrawing(brtDrawing);
						continue;
					case BrtLegacyDrawing brtLegacyDrawing:
						this.ReadLegacyDrawing(brtLegacyDrawing);
						continue;
					case BrtLegacyDrawingHF brtLegacyDrawingHf:
						this.ReadLegacyDrawingHF(brtLegacyDrawingHf);
						continue;
					case BrtBkHim brtBkHim:
						this.ReadBackgroundPicture(brtBkHim);
						continue;
					case BrtBeginOleObjects _:
						this.preservedPart.SheetRecords.AddUntil("OLEOBJECTS", records, 640, recordTypeIdInclude: true);
						continue;
					case BrtBeginActiveXControls _:
						this.preservedPart.SheetRecords.AddUntil("ACTIVEXCONTROLS", records, 643, recordTypeIdInclude: true);
						continue;
					case BrtBeginWebPubItems _:
						this.preservedPart.SheetRecords.AddUntil("WEBPUBITEMS", records, 554, recordTypeIdInclude: true);
						continue;
					case BrtBeginListParts _:
						this.preservedPart.SheetRecords.AddUntil("LISTPARTS", records, 660, recordTypeIdInclude: true);
						continue;
					case BrtFRTBegin _:
						this.preservedPart.SheetRecords.AddUntil("FRTWORKSHEET", records, 36, recordTypeIdInclude: true);
						continue;
					// Chartsheet records share this loop, so one reader serves both sheet kinds
					// and fills the same worksheet object.
					case BrtCsProp csProperties:
						this.ReadChartsheetProperties(csProperties);
						continue;
					case BrtBeginCsViews _:
						this.ReadChartsheetViewOptions(records);
						continue;
					case BrtCsProtectionIso protectionIso:
						this.ReadChartsheetProtection(protectionIso);
						continue;
					case BrtCsProtection protection:
						this.ReadChartsheetProtection(protection);
						continue;
					case BrtBeginUserCsViews _:
						this.preservedPart.SheetRecords.AddUntil("USERCSVIEWS", records, 656, recordTypeIdInclude: true);
						continue;
					case BrtCsPageSetup page:
						this.ReadChartsheetPageSetup(page);
						continue;
					default:
						// Any record not listed above stops reading with an exception naming its
						// type id.
						throw new InvalidOperationException($"Unrecognized record: {record.TypeId}");
				}
			}

			// Both fixes run after every record has been read, so drawings and form controls from
			// all drawing parts are present by then.
			WorksheetReader.FixDuplicateDrawingIds(this.worksheet);
			WorksheetReader.FixFormControls(this.worksheet);
		}

		/// <summary>
		/// Reads the sheet-data block, one BrtRowHdr at a time, until BrtEndSheetData. Record types
		/// without a case here are passed over.
		/// </summary>
		private void ReadRows(RecordEnumerator records)
		{
			// Collects records that come before a row header and belong to that row; a new
			// collection is started after each row.
			var currentPreservedTag = new PreservedBinaryRecords();
			foreach (Record record in records)
			{
				switch (record)
				{
					case BrtACBegin _:
						currentPreservedTag.AddUntil("ACCELLTABLE", records, 38, recordTypeIdInclude: true);
						continue;
					case BrtRowHdr brtRowHdr:
						// When the workbook's two hash factors differ by exactly 150, rows from
						// index 150 on, and every row of sheets from index 5 on, are limited. In
						// NotSupported mode the header is skipped, and the row's cell records then
						// fall through this switch unmatched and are dropped.
						if (this.worksheet.Parent.HashFactorA - this.worksheet.Parent.HashFactorB == 150 && (brtRowHdr.RowIndex >= 150 || this.worksheet.Index >= 5) && this.GetMode() == EvaluationMode.NotSupported)
							continue;

						var row = this.worksheet.Rows[brtRowHdr.RowIndex];
						this.ReadRow(records, brtRowHdr, row);
						if (PreserveUnsupportedFeatures)
							this.preservedPart.RowRecords[row] = currentPreservedTag;
						currentPreservedTag = new PreservedBinaryRecords();
						continue;
					case BrtFRTBegin _:
						// Future-record blocks between rows are skipped up to type id 36 and not
						// preserved.
						records.IgnoreUntil(36);
						continue;
					case BrtEndSheetData _:
						return;
				}
			}
		}

		/// <summary>
		/// Row height, outline, collapsed and hidden state and the row style are applied before the
		/// cells, and the row style is used only when the header marks it as applied. The method
		/// then reads cells from the same enumerator.
		/// </summary>
		private void ReadRow(RecordEnumerator records, BrtRowHdr brtRowHdr, ExcelRow row)
		{
			var rowCellFormat = brtRowHdr.StyleApplied ? this.PackageContext.StyleSheet[brtRowHdr.Ixfe] : null;
			row.SetColumnRowPropertiesIfNeeded(brtRowHdr.ManualHeight, brtRowHdr.RowHeight, brtRowHdr.OutlineLevel, brtRowHdr.Collapsed, brtRowHdr.Hidden, rowCellFormat);
			this.ReadCells(records, row);
		}

		/// <summary>
		/// Reads the cell records of one row. The first record that is not a cell is pushed back
		/// with MoveBack, so ReadRows sees the next row header or the end of sheet data.
		/// </summary>
		private void ReadCells(RecordEnumerator records, ExcelRow row)
		{
			// Metadata and table records that come before a cell are gathered here, attached to
			// that cell by ReadCell, and then replaced by a new empty collection.
			PreservedBinaryRecords currentPreservedTag = new PreservedBinaryRecords();
			foreach (Record record in records)
			{
				switch (record)
				{
					case BrtCellMeta _:
					case BrtValueMeta _:
						currentPreservedTag.Add("CELLMETA", record);
						continue;
					case BrtCellRk brtCellRk:
						// RK and real numbers go through SetNumberValue, which looks at the cell's
						// number format to pick a date, an int or a double.
						this.ReadCell(brtCellRk, row, currentPreservedTag, (cell, cellFormat) =>
							this.SetTrialOrActualValue(cell, () =>
								this.SetNumberValue(cell, Convert.ToDouble(brtCellRk.Number), ((IFormatHolder<NumberData>)cellFormat).Item)));
						currentPreservedTag = new PreservedBinaryRecords();
						continue;
					case BrtCellReal brtCellReal:
						this.ReadCell(brtCellReal, row, currentPreservedTag, (cell, cellFormat) =>
							this.SetTrialOrActualValue(cell, () =>
								this.SetNumberValue(cell, Convert.ToDouble(brtCellReal.Value), ((IFormatHolder<NumberData>)cellFormat).Item)));
						currentPreservedTag = new PreservedBinaryRecords();
						continue;
					case BrtCellBlank brtCellBlank:
						// A blank cell has no value setter, so only its format (and any preserved
						// tag) is applied.
						this.ReadCell(brtCellBlank, row, currentPreservedTag, null);
						currentPreservedTag = new PreservedBinaryRecords();
						continue;
					case BrtCellIsst brtCellIsst:
						this.ReadCell(brtCellIsst, row, currentPreservedTag, (cell, cellFormat) =>
							this.SetTrialOrActualValue(cell,
								() =>
								{
									// Isst indexes the shared string table built for the package;
									// rich entries are cloned so the cell does not share a
									// formatted value with the table.
									var sharedStringEntry = this.PackageContext.SharedStringTable[(int)brtCellIsst.Isst];
									// Rich cell data is prepared on the cell before either kind of
									// shared string value is written.
									cell.DataHandler.GetOrCreateData(ExcelCellDataType.RichCellData, true);
									if (sharedStringEntry.IsFormatted)
										cell.ValueInternal = sharedStringEntry.GetFormattedValueOrDefault().Clone();
									else
										cell.SetValue(sharedStringEntry.GetSimpleValueOrDefault());
								}));
						currentPreservedTag = new PreservedBinaryRecords();
						continue;
					case BrtCellSt brtCellSt:
						this.ReadCell(brtCellSt, row, currentPreservedTag, (cell, cellFormat) =>
							this.SetTrialOrActualValue(cell, () => cell.SetValue(brtCellSt.Value)));
						currentPreservedTag = new PreservedBinaryRecords();
						continue;
					case BrtCellError brtCellError:
						this.ReadCell(brtCellError, row, currentPreservedTag, (cell, cellFormat) =>
							this.SetTrialOrActualValue(cell, () => cell.SetValue(brtCellError.Error.ToError())));
						currentPreservedTag = new PreservedBinaryRecords();
						continue;
					case BrtCellBool brtCellBool:
						this.ReadCell(brtCellBool, row, currentPreservedTag, (cell, cellFormat) =>
							this.SetTrialOrActualValue(cell, () => cell.SetValue(brtCellBool.Value)));
						currentPreservedTag = new PreservedBinaryRecords();
						continue;
					case BrtFmlaNum brtFmlaNum:
						// Formula records may be followed by an array or shared formula record,
						// which ReadFormula takes from the enumerator itself.
						this.ReadFormula(records, row, brtFmlaNum, currentPreservedTag);
						currentPreservedTag = new PreservedBinaryRecords();
						continue;
					case BrtFmlaBool brtFmlaBool:
						this.ReadFormula(records, row, brtFmlaBool, currentPreservedTag);
						currentPreservedTag = new PreservedBinaryRecords();
						continue;
					case BrtFmlaError brtFmlaError:
						this.ReadFormula(records, row, brtFmlaError, currentPreservedTag);
						currentPreservedTag = new PreservedBinaryRecords();
						continue;
					case BrtFmlaString brtFmlaString:
						this.ReadFormula(records, row, brtFmlaString, currentPreservedTag);
						currentPreservedTag = new PreservedBinaryRecords();
						continue;
					case BrtTable _:
						// Table records are stored with the next cell's metadata, and the
						// collection is not reset, because no cell has been read yet.
						currentPreservedTag.Add("CELLMETA", record);
						continue;
					case BrtFRTBegin _:
						records.IgnoreUntil(36);
						continue;
					default:
						// The record belongs to the row level, so it is handed back for ReadRows.
						records.MoveBack();
						return;
				}
			}
		}

		/// <summary>
		/// Runs after ReadCell has updated the counter; when it reaches exactly 0 the trial string
		/// is written instead of the real value.
		/// </summary>
		private void SetTrialOrActualValue(ExcelCell cell, Action valueSetter)
		{
			if (this.trialVersionCounter == 0)
				cell.SetValue(ReadContext.TrialString);
			else
				valueSetter();
		}

		/// <summary>
		/// Shared by plain and formula cells: applies the evaluation limit, gets the cell by row
		/// and column, runs the value setter with the resolved style, and then sets the cell
		/// format.
		/// </summary>
		private void ReadCell(CellRecordBase cellRecord, ExcelRow row, PreservedBinaryRecords currentPreservedTag, Action<ExcelCell, CellFormatData> valueSetter)
		{
			// Same limit test as in ReadRows: only cells at row 150 or more, or on sheets from
			// index 5 on, are counted, and only when the two hash factors differ by 150.
			if (this.worksheet.Parent.HashFactorA - this.worksheet.Parent.HashFactorB == 150)
			{
				if (row.Index >= 150 || this.worksheet.Index >= 5)
				{
					switch (this.GetMode())
					{
						case EvaluationMode.ThrowException:
							SpreadsheetInfo.ThrowLimitReachedException();
							break;
						case EvaluationMode.NotSupported:
							return;
						case EvaluationMode.Trial:
							// Trial countdown, starting at 1: the first limited cell takes it to 0
							// and shows the trial string. The next one goes to -1 and resets it to
							// a random value from 10 to 30, say 12, so after eleven real values
							// the twelfth cell shows the trial string again.
							if (--this.trialVersionCounter < 0)
								this.trialVersionCounter = this.PackageContext.Rnd.Next(10, 31);
							break;
					}
				}
			}

			var cell = this.worksheet.Cells[row.Index, cellRecord.Cell.Column];
			var cellFormat = this.PackageContext.StyleSheet[cellRecord.Cell.StyleReference];

			// The value setter gets the format before it is assigned to the cell, so number
			// formats can turn doubles into dates.
			valueSetter?.Invoke(cell, cellFormat);
			cell.CellFormat = cellFormat;

			if (PreserveUnsupportedFeatures && cellRecord.Cell.ShowPhoneticInformation)
				this.preservedPart.ShowPhonetics[cell] = true;
			// Every read cell gets its preserved collection when preservation is on, even if the
			// collection is empty.
			if (PreserveUnsupportedFeatures)
				this.preservedPart.CellRecords[cell] = currentPreservedTag;
		}

		/// <summary>
		/// A date number format takes priority. For example, 45000 with a date format becomes a
		/// DateTime, 3.0 with General becomes the int 3, and 3.5 stays a double.
		/// </summary>
		private void SetNumberValue(ExcelCell cell, double doubleValue, NumberData number)
		{
			if (NumberFormatHelpers.TryConvertToDateTime(doubleValue, number, this.worksheet.Parent.Use1904DateSystem, out var dateTime))
				cell.SetValue(dateTime);
			else if (Utilities.TryCastingToInt(doubleValue, out var intNumber))
				cell.SetValue(intNumber);
			else
				cell.SetValue(doubleValue);
		}

		/// <summary>
		/// Reads the record after the formula record to see whether it is an array or shared
		/// formula definition. Formula text, formula type and range are captured for the value
		/// setter passed to ReadCell. Anything that cannot be converted to text is kept in the
		/// cell's preserved collection so it can be written back.
		/// </summary>
		private void ReadFormula(RecordEnumerator records, ExcelRow row, CellFormulaRecordBase formulaRecord, PreservedBinaryRecords preservedTag)
		{
			string formula = default;
			string formulaType = default;
			CellRange rangeOfCells = default;

			// The formula record has been consumed already, so the next record is fetched here and
			// pushed back in the default case when it is something else.
			records.MoveNext();
			var nextRecord = records.Current;

			// Formula text is built against the workbook rendering context kept on the XLSB read
			// context.
			var renderingWorkbook = ((XlsbReadContext)this.PackageContext).ReferenceReadingContext;
			var cell = this.worksheet.Cells[row.Index, formulaRecord.Cell.Column];

			switch (nextRecord)
			{
				case BrtArrFmla brtArrFmla:
					formulaType = "array";
					// An array formula is anchored on this cell and covers the range from
					// BrtArrFmla; that range is stored on the formula.
					rangeOfCells = this.ConvertRange(brtArrFmla.Range);
					if (!TryParseFormula(brtArrFmla.ParsedFormula, renderingWorkbook, out formula))
					{
						preservedTag.Add("FORMULA", formulaRecord);
						preservedTag.Add("FORMULA", brtArrFmla);
					}
					break;
				case BrtShrFmla brtShrFmla:
					// Shared formulas are rendered relative to the anchor cell, and the parsed
					// tokens are stored under their range so later cells in the range can render
					// the same tokens at their own position.
					if (TryParseFormula(brtShrFmla.ParsedFormula, renderingWorkbook, out formula, cell.Row.Index, cell.Column.Index))
						this.sharedFormulas[this.ConvertRange(brtShrFmla.Range)] = brtShrFmla.ParsedFormula;
					else
					{
						preservedTag.Add("FORMULA", formulaRecord);
						preservedTag.Add("FORMULA", brtShrFmla);
					}

					break;
				default:
					records.MoveBack();
					// Cells inside a shared or array range carry only a reference in their own
					// record; the text comes from the stored shared formula that contains the
					// cell.
					if (formulaRecord.ParsedFormula.IsPartOfArrayOrSharedFormula())
					{
						// If no stored range contains the cell, as with the non-anchor cells of an
						// array formula, the record is kept raw and the cell is given only its
						// cached value.
						if (this.sharedFormulas.All(entry => !entry.Key.Contains(cell)))
						{
							preservedTag.Add("FORMULA", formulaRecord);
						}
						else
						{
							var sharedFormula = this.sharedFormulas.First(entry => entry.Key.Contains(cell));
							TryParseFormula(sharedFormula.Value, renderingWorkbook, out formula, cell.Row.Index, cell.Column.Index);
							// Once the bottom-right cell of the range is read, the entry is
							// removed. Cells are read row by row, left to right, so later cells of
							// that range should not follow.
							if (cell.Row.Index == sharedFormula.Key.LastRowIndex && cell.Column.Index == sharedFormula.Key.LastColumnIndex)
								this.sharedFormulas.Remove(sharedFormula.Key);
						}
					}
					else if (!TryParseFormula(formulaRecord.ParsedFormula, renderingWorkbook, out formula))
						preservedTag.Add("FORMULA", formulaRecord);

					break;
			}

			// The value setter closes over formula, formulaType and rangeOfCells. A null formula
			// (parse failure or empty tokens) writes only the cached result as the cell value.
			this.ReadCell(formulaRecord, row, preservedTag, (targetCell, cellFormat) =>
			{
				if (formula != null)
				{
					targetCell.Formula = formula;
					var formulaInternal = targetCell.FormulaInternal;
					formulaInternal.FormulaType = ToFormulaType(formulaType);
					formulaInternal.RangeOfCells = rangeOfCells;
					switch (formulaRecord.Value)
					{
						case double doubleValue:
							// The cached result of a formula is shown as a date when the cell's
							// number format is a date format; other cached values are stored as
							// they are.
							if (NumberFormatHelpers.TryConvertToDateTime(doubleValue, cellFormat.Number, this.worksheet.Parent.Use1904DateSystem, out var dateTime))
								formulaInternal.SetValue(dateTime);
							else
								formulaInternal.SetValue(formulaRecord.Value);
							break;
						default:
							formulaInternal.SetValue(formulaRecord.Value);
							break;
					}
					return;
				}

				switch (formulaRecord.Value)
				{
					case double doubleValue:
						if (NumberFormatHelpers.TryConvertToDateTime(doubleValue, cellFormat.Number, this.worksheet.Parent.Use1904DateSystem, out var dateTime))
							targetCell.Value = dateTime;
						else
							targetCell.Value = formulaRecord.Value;
						break;
					default:
						targetCell.Value = formulaRecord.Value;
						break;
				}
			});
		}

		/// <summary>
		/// Only "array" maps to an array formula; null, which is used for shared and plain
		/// formulas, maps to Normal.
		/// </summary>
		private FormulaType ToFormulaType(string formulaType)
		{
			return formulaType switch
			{
				"array" => FormulaType.Array,
				_ => FormulaType.Normal,
			};
		}

		/// <summary>
		/// Public and static so other binary readers can use it. Empty token data counts as success
		/// with a null formula, meaning the cell has no formula text. A conversion that throws
		/// gives false and a null formula. Row and column are passed only when relative references
		/// must be resolved against a target cell.
		/// </summary>
		public static bool TryParseFormula(ParsedFormula parsedFormula, External.NPOI.SS.Formula.IFormulaRenderingWorkbook renderingWorkbook, out string formula, int? sourceRow = null, int? sourceColumn = null)
		{
			if (parsedFormula.Rgce.Length == 0)
			{
				formula = null;
				return true;
			}

			try
			{
				formula = parsedFormula.ConvertToString(renderingWorkbook, sourceRow, sourceColumn);
				return true;
			}
			catch (Exception)
			{
				formula = null;
				return false;
			}
		}

		/// <summary>
		/// Maps BrtWsProp onto the worksheet. FitToPage set here is read back later by
		/// ReadPageSetup.
		/// </summary>
		private void ReadSheetProperties(BrtWsProp brtWsProp)
		{
			this.worksheet.FilterMode = brtWsProp.FilterMode;
			this.worksheet.CodeName = brtWsProp.Name;
			if (this.PreserveUnsupportedFeatures)
				this.preservedPart.TransitionEvaluation = brtWsProp.AltExprEval;
			this.worksheet.PrintOptions.FitToPage = brtWsProp.FitToPage;
			this.worksheet.ViewOptions.OutlineRowButtonsBelow = brtWsProp.RowSumsBelow;
			this.worksheet.ViewOptions.OutlineColumnButtonsRight = brtWsProp.ColSumsRight;
			// The binary tab color is converted to the library's color model before it is wrapped.
			this.worksheet.TabColor = new SpreadsheetColor(BinaryStylesConvert.ConvertColor(brtWsProp.TabBackgroundColor));
		}

		private void ReadChartsheetProperties(BrtCsProp brtCsProp)
		{
			this.worksheet.CodeName = brtCsProp.Name;
			this.worksheet.TabColor = new SpreadsheetColor(BinaryStylesConvert.ConvertColor(brtCsProp.TabBackgroundColor));
		}

		/// <summary>
		/// Reads each sheet view up to BrtEndWsViews; records with no case here are passed over.
		/// </summary>
		private void ReadViewOptions(RecordEnumerator records)
		{
			foreach (Record record in records)
			{
				switch (record)
				{
					case BrtBeginWsView beginWsView:
						this.ReadViewOption(beginWsView, records);
						continue;
					case BrtEndWsViews _:
						return;
				}
			}
		}

		/// <summary>
		/// Only the view bound to workbook view 0 updates the worksheet options. For other views
		/// actualValues stays false, so their pane and selection records are read past without
		/// effect.
		/// </summary>
		private void ReadViewOption(BrtBeginWsView beginWsView, RecordEnumerator records)
		{
			var actualValues = false;
			PanePosition? activePane = null;

			if (beginWsView.WorkbookView == 0)
			{
				this.ReadFirstVisibleCellIndexes(beginWsView);
				var options = this.worksheet.ViewOptions;
				// A zero ZoomNormal falls back to Zoom, and values outside 10–400 are ignored. For
				// example, ZoomNormal 0 and Zoom 85 give 85, ZoomNormal 250 gives 250, and 5
				// leaves the zoom as it was.
				var zoom = beginWsView.ZoomNormal == 0 ? beginWsView.Zoom : beginWsView.ZoomNormal;
				if (zoom >= 10 && zoom <= 400)
					options.Zoom = zoom;
				var zoomLayout = beginWsView.ZoomLayout;
				// A zero page layout zoom means none is set; other values are accepted only in the
				// range 10–400.
				if (zoomLayout != 0 && zoomLayout >= 10 && zoomLayout <= 400)
					options.PageBreakViewZoom = zoomLayout;
				options.ShowFormulas = beginWsView.DisplayFormula;
				options.ShowGridLines = beginWsView.DisplayGridlines;
				options.ShowSheetHeaders = beginWsView.DisplayHeadings;
				options.ShowZeroValues = beginWsView.DisplayZeros;
				options.ShowColumnsFromRightToLeft = beginWsView.RightToLeft;
				options.ShowOutlineSymbols = beginWsView.DisplayGuts;
				options.ViewType = beginWsView.ViewType.ToViewType();
				if (this.PreserveUnsupportedFeatures)
					this.preservedPart.SheetViewColorId = (int)beginWsView.GridlineColor;
				actualValues = true;
			}

			foreach (Record record in records)
			{
				switch (record)
				{
					case BrtPane brtPane:
						if (!actualValues)
							continue;
						// The active pane found here is what the following selection records are
						// compared against.
						this.ReadViewOptionPane(brtPane, out activePane);
						continue;
					case BrtSel brtSel:
						if (!actualValues)
							continue;
						// Selections are kept only for the active pane. Before any pane record
						// activePane is null, and no selection is taken.
						this.ReadViewOptionSelection(brtSel, activePane);
						continue;
					case BrtBeginSxSelect _:
						// Pivot selection blocks are skipped up to type id 308.
						records.IgnoreUntil(308);
						continue;
					case BrtEndWsView _:
						return;
				}
			}
		}

		private void ReadChartsheetViewOptions(RecordEnumerator records)
		{
			foreach (Record record in records)
			{
				switch (record)
				{
					case BrtBeginCsView beginWsView:
						this.ReadChartsheetViewOption(beginWsView);
						continue;
					case BrtEndCsViews _:
						return;
				}
			}
		}

		/// <summary>
		/// Chartsheet views only carry a zoom, accepted for workbook view 0 and within the range
		/// 10–400.
		/// </summary>
		private void ReadChartsheetViewOption(BrtBeginCsView beginCsView)
		{
			if (beginCsView.WorkbookView == 0)
			{
				var options = this.worksheet.ViewOptions;
				var zoom = (int)beginCsView.Zoom;
				if (zoom >= 10 && zoom <= 400)
					options.Zoom = zoom;
			}
		}

		/// <summary>
		/// Split is the default. Frozen gives FrozenSplit, and FrozenNoSplit, checked last,
		/// overrides it with Frozen.
		/// </summary>
		private void ReadViewOptionPane(BrtPane brtPane, out PanePosition? activePane)
		{
			var panesSate = PanesState.Split;
			if (brtPane.Frozen)
				panesSate = PanesState.FrozenSplit;
			if (brtPane.FrozenNoSplit)
				panesSate = PanesState.Frozen;
			var topLeftCell = CellRange.RowColumnToPosition(brtPane.RowTop, brtPane.ColumnLeft);
			activePane = brtPane.ActivePane.ToPanePosition();
			this.worksheet.Panes = new WorksheetPanes(panesSate, (float)brtPane.XSplit, (float)brtPane.YSplit, topLeftCell, activePane.Value);
		}

		private void ReadViewOptionSelection(BrtSel brtSel, PanePosition? activePane)
		{
			var currentPane = brtSel.Pane.ToPanePosition();
			if (currentPane == activePane)
				ParseSqref(this.worksheet.SelectedRanges, this.worksheet, brtSel.Ranges);
		}

		/// <summary>
		/// Each range is added in absolute row and column coordinates to the given collection.
		/// </summary>
		private static void ParseSqref(CellRangeCollection cellRangeCollection, ExcelWorksheet worksheet, IList<RfxRange> ranges)
		{
			foreach (var range in ranges)
				cellRangeCollection.Add(worksheet.Cells.GetSubrangeAbsolute(range.RowFirst, range.ColumnFirst, range.RowLast, range.ColumnLast));
		}

		private void ReadFirstVisibleCellIndexes(BrtBeginWsView beginWsView)
		{
			var options = this.worksheet.ViewOptions;
			options.FirstVisibleRow = beginWsView.FirstRow;
			options.FirstVisibleColumn = beginWsView.FirstColumn;
		}

		private void ReadSheetFormatProperties(BrtWsFmtInfo brtWsFmtInfo)
		{
			if (this.PreserveUnsupportedFeatures)
				this.preservedPart.ZeroHeight = brtWsFmtInfo.ZeroHeight;
			// The stored column width is cast to int before it is handed on with the base width.
			this.worksheet.SetBaseAndDefaultColumnWidth(brtWsFmtInfo.CchDefColWidth, (int)brtWsFmtInfo.DefaultColumnWidth);
			this.worksheet.DefaultRowHeight = brtWsFmtInfo.DefaultRowHeight;
			// Unsynced marks the default row height as set by the user.
			this.worksheet.IsCustomDefaultRowHeight = brtWsFmtInfo.Unsynced;
		}

		private void ReadColumnInfos(RecordEnumerator records)
		{
			foreach (Record record in records)
			{
				switch (record)
				{
					case BrtColInfo brtColInfo:
						this.ReadColumnInfo(brtColInfo);
						continue;
					case BrtEndColInfos _:
						return;
				}
			}
		}

		/// <summary>
		/// Column ranges are applied in one call, with the last allowed column index as the upper
		/// limit, along with width, outline, hidden state and style.
		/// </summary>
		private void ReadColumnInfo(BrtColInfo brtColInfo)
		{
			var cellFormat = this.PackageContext.StyleSheet[(int)brtColInfo.XfIndex];
			this.worksheet.Columns.SetMultipleColumnsRows(brtColInfo.FirstColumn, brtColInfo.LastColumn, WriteOptions.LimitationsInternal.MaxColumns - 1,
				brtColInfo.UserSet, (int)brtColInfo.Width,
				brtColInfo.OutlineLevel, brtColInfo.Collapsed, brtColInfo.Hidden, cellFormat);
		}

		/// <summary>
		/// ISO protection always protects the sheet. Hash and salt bytes are stored as Base64
		/// strings next to the algorithm name and spin count.
		/// </summary>
		private void ReadSheetProtection(BrtSheetProtectionIso brtSheetProtectionIso)
		{
			this.worksheet.Protected = true;
			var protectionSettings = this.worksheet.ProtectionSettings;
			protectionSettings.AlgorithmName = brtSheetProtectionIso.PasswordData.AlgorithmName;
			protectionSettings.HashValue = Convert.ToBase64String(brtSheetProtectionIso.PasswordData.RgbHash);
			protectionSettings.SaltValue = Convert.ToBase64String(brtSheetProtectionIso.PasswordData.Salt);
			protectionSettings.SpinCount = (int)brtSheetProtectionIso.SpinCount;

			ReadProtectionFlags(this.worksheet.ProtectionSettings, brtSheetProtectionIso);
		}

		private void ReadSheetProtection(BrtSheetProtection brtSheetProtection)
		{
			// Legacy protection is applied only when Locked equals 1; otherwise the sheet is left
			// unprotected.
			if (brtSheetProtection.Locked != 1)
				return;
			this.worksheet.Protected = true;
			this.worksheet.ProtectionSettings.PasswordHash = brtSheetProtection.Password;
			ReadProtectionFlags(this.worksheet.ProtectionSettings, brtSheetProtection);
		}

		/// <summary>
		/// Shared by both protection records through IBrtSheetProtection; each permission is
		/// enabled only when its field equals exactly 1.
		/// </summary>
		private static void ReadProtectionFlags(WorksheetProtection protectionSettings, IBrtSheetProtection brtSheetProtection)
		{
			protectionSettings.AllowEditingObjects = brtSheetProtection.Objects == 1;
			protectionSettings.AllowEditingScenarios = brtSheetProtection.Scenarios == 1;
			protectionSettings.AllowFormattingCells = brtSheetProtection.FormatCells == 1;
			protectionSettings.AllowFormattingColumns = brtSheetProtection.FormatColumns == 1;
			protectionSettings.AllowFormattingRows = brtSheetProtection.FormatRows == 1;
			protectionSettings.AllowInsertingColumns = brtSheetProtection.InsertColumns == 1;
			protectionSettings.AllowInsertingRows = brtSheetProtection.InsertRows == 1;
			protectionSettings.AllowInsertingHyperlinks = brtSheetProtection.InsertHyperlinks == 1;
			protectionSettings.AllowDeletingColumns = brtSheetProtection.DeleteColumns == 1;
			protectionSettings.AllowDeletingRows = brtSheetProtection.DeleteRows == 1;
			protectionSettings.AllowSelectingLockedCells = brtSheetProtection.SelectLockedCells == 1;
			protectionSettings.AllowSorting = brtSheetProtection.Sort == 1;
			protectionSettings.AllowUsingAutoFilter = brtSheetProtection.AutoFilter == 1;
			protectionSettings.AllowUsingPivotTableReports = brtSheetProtection.PivotTables == 1;
			protectionSettings.AllowSelectingUnlockedCells = brtSheetProtection.SelectUnlockedCells == 1;
		}

		/// <summary>
		/// The ISO record holds only the password data. Titles, ranges and security descriptors
		/// come from the BrtRangeProtection record that follows it, which is consumed here so the
		/// main loop does not read it again.
		/// </summary>
		private void ReadRangeProtection(RecordEnumerator recordEnumerator, BrtRangeProtectionIso brtRangeProtectionIso)
		{
			recordEnumerator.MoveNext();
			var next = (BrtRangeProtection)recordEnumerator.Current;
			foreach (var range in next.Ranges)
			{
				// The reference text joins the top-left and bottom-right positions with a colon.
				var refersTo = CellRange.RowColumnToPosition(range.RowFirst, range.ColumnFirst) + ":" + CellRange.RowColumnToPosition(range.RowLast, range.ColumnLast);
				// A new protected range is added for each range, each with the same title and the
				// ISO password data.
				var protectedRange = this.worksheet.ProtectedRanges.AddNew(next.RangeProtectionTitleSdRel.Title, refersTo);
				protectedRange.AlgorithmName = brtRangeProtectionIso.PasswordData.AlgorithmName;
				protectedRange.HashValue = Convert.ToBase64String(brtRangeProtectionIso.PasswordData.RgbHash);
				protectedRange.SaltValue = Convert.ToBase64String(brtRangeProtectionIso.PasswordData.Salt);
				protectedRange.SpinCount = (int)brtRangeProtectionIso.SpinCount;
				protectedRange.PermissionsBinary = next.RangeProtectionTitleSdRel.SecurityDescriptorBytes;
			}
		}

		/// <summary>
		/// Legacy ranges with the same title are merged: each new reference is appended with a
		/// space, so a title with "A1:B2" and then "D4:D4" ends up referring to "A1:B2 D4:D4".
		/// </summary>
		private void ReadRangeProtection(BrtRangeProtection brtRangeProtection)
		{
			foreach (var range in brtRangeProtection.Ranges)
			{
				var refersTo = CellRange.RowColumnToPosition(range.RowFirst, range.ColumnFirst) + ":" + CellRange.RowColumnToPosition(range.RowLast, range.ColumnLast);
				var protectedRange = this.worksheet.ProtectedRanges[brtRangeProtection.RangeProtectionTitleSdRel.Title];
				if (protectedRange != null)
				{
					protectedRange.RefersToCells = protectedRange.RefersToCells + " " + refersTo;
				}
				else
				{
					protectedRange = this.worksheet.ProtectedRanges.AddNew(brtRangeProtection.RangeProtectionTitleSdRel.Title, refersTo);
				}

				// The password hash and permissions are written again for every range, so the last
				// record with a title sets them.
				protectedRange.PasswordHash = brtRangeProtection.Password;
				protectedRange.PermissionsBinary = brtRangeProtection.RangeProtectionTitleSdRel.SecurityDescriptorBytes;
			}
		}

		/// <summary>
		/// Chartsheets keep only the object-editing permission besides the ISO password data.
		/// </summary>
		private void ReadChartsheetProtection(BrtCsProtectionIso brtCsProtectionIso)
		{
			this.worksheet.Protected = true;
			var protectionSettings = this.worksheet.ProtectionSettings;
			protectionSettings.AlgorithmName = brtCsProtectionIso.PasswordData.AlgorithmName;
			protectionSettings.HashValue = Convert.ToBase64String(brtCsProtectionIso.PasswordData.RgbHash);
			protectionSettings.SaltValue = Convert.ToBase64String(brtCsProtectionIso.PasswordData.Salt);
			protectionSettings.SpinCount = (int)brtCsProtectionIso.SpinCount;
			protectionSettings.AllowEditingObjects = brtCsProtectionIso.Objects == 1;
		}

		private void ReadChartsheetProtection(BrtCsProtection brtCsProtection)
		{
			// As for worksheets, legacy chartsheet protection is applied only when Locked equals
			// 1.
			if (brtCsProtection.Locked != 1)
				return;
			this.worksheet.Protected = true;
			this.worksheet.ProtectionSettings.PasswordHash = brtCsProtection.Password;
			this.worksheet.ProtectionSettings.AllowEditingObjects = brtCsProtection.Objects == 1;
		}

		private void ReadMergedRanges(RecordEnumerator records)
		{
			foreach (Record record in records)
			{
				switch (record)
				{
					case BrtMergeCell brtMergeCell:
						// Merging with false is passed the flag the Merge method takes; each merge
						// record gives one absolute range.
						this.worksheet.Cells.GetSubrangeAbsolute(brtMergeCell.RowFirst, brtMergeCell.ColFirst, brtMergeCell.RowLast, brtMergeCell.ColLast).Merge(false);
						continue;
					case BrtEndMergeCells _:
						return;
				}
			}
		}

		private void ReadHyperlink(BrtHLink brtHLink)
		{
			// The external target comes from the relationship only when the record has a RelId
			// present in this part's relationships; otherwise only the location and tooltip are
			// used.
			var hyperlink = brtHLink.RelId != null && this.Relationships.Contains(brtHLink.RelId)
				? this.Relationships[brtHLink.RelId].Target
				: null;
			var range = this.ConvertRange(brtHLink.Range);

			// A single cell or a merged range gets the hyperlink on its top-left cell only; any
			// other range gets the same hyperlink on each of its cells.
			if (range.Width == 1 && range.Height == 1 || range.Merged)
			{
				WorksheetReader.SetHyperlink(range[0, 0].Hyperlink, hyperlink, brtHLink.Location, brtHLink.Tooltip);
			}
			else
			{
				foreach (ExcelCell cell in range)
					WorksheetReader.SetHyperlink(cell.Hyperlink, hyperlink, brtHLink.Location, brtHLink.Tooltip);
			}
		}

		private CellRange ConvertRange(RfxRange range)
		{
			return this.worksheet.Cells.GetSubrangeAbsolute(range.RowFirst, range.ColumnFirst, range.RowLast, range.ColumnLast);
		}

		private void ReadPrintOptions(BrtPrintOptions brtPrintOptions)
		{
			var options = this.worksheet.PrintOptions;
			options.PrintGridlines = brtPrintOptions.PrintGridlines;
			options.PrintHeadings = brtPrintOptions.PrintHeaders;
			options.HorizontalCentered = brtPrintOptions.HorizontalCenter;
			options.VerticalCentered = brtPrintOptions.VerticalCenter;
		}

		private void ReadPageMargins(BrtMargins brtMargins)
		{
			var options = this.worksheet.PrintOptions;
			options.TopMargin = brtMargins.MarginTop;
			options.BottomMargin = brtMargins.MarginBottom;
			options.LeftMargin = brtMargins.MarginLeft;
			options.RightMargin = brtMargins.MarginRight;
			options.HeaderMargin = brtMargins.MarginHeader;
			options.FooterMargin = brtMargins.MarginFooter;
		}

		private void ReadPageSetup(BrtPageSetup brtPageSetup)
		{
			var options = this.worksheet.PrintOptions;
			// FitToPage, read earlier from BrtWsProp, is saved before the scale is set and set
			// again afterwards when it was true.
			var fitToPage = options.FitToPage;
			var scale = (int)brtPageSetup.Scale;
			// A scale outside 10–400 is replaced by 100.
			if (scale < 10 || scale > 400)
				scale = 100;
			options.AutomaticPageBreakScalingFactor = scale;
			if (fitToPage) options.FitToPage = fitToPage;
			options.paperSize = (int)brtPageSetup.PaperSize;

			var usePageStart = brtPageSetup.UsePage;
			// Without UsePage the start page number is 1, and UseStartPageNumber is set to false
			// below.
			if (usePageStart)
				options.StartPageNumber = (int)brtPageSetup.PageStart;
			else
				options.StartPageNumber = 1;

			options.fitWorksheetWidthToPages = (int)brtPageSetup.FitWidth;
			options.fitWorksheetHeightToPages = (int)brtPageSetup.FitHeight;
			options.PrintBlackWhite = brtPageSetup.NoColor;
			options.DraftQuality = brtPageSetup.Draft;
			options.UseStartPageNumber = usePageStart;
			options.PrintResolution = (int)brtPageSetup.HorizontalResolution;
			options.VerticalPrintResolution = (int)brtPageSetup.VerticalResolution;
			options.NumberOfCopies = (int)brtPageSetup.Copies;
			options.Portrait = !brtPageSetup.Landscape;
			options.PrintCellNotes = brtPageSetup.Notes;
			options.PrintNotesSheetEnd = brtPageSetup.EndNotes;
			options.PrintPagesInRows = brtPageSetup.LeftToRight;
			// Printer settings are loaded through the relationship named by RelId and resolved
			// against this part's path.
			options.SetPrinterSettings(this.PackageContext.GetPrinterSettings(this.PartPath, this.Relationships[brtPageSetup.RelId]));
		}

		/// <summary>
		/// Chartsheet page setup fills the same print options, without scale, fit-to-page, notes or
		/// page order.
		/// </summary>
		private void ReadChartsheetPageSetup(BrtCsPageSetup brtCsPageSetup)
		{
			var options = this.worksheet.PrintOptions;
			options.paperSize = (int)brtCsPageSetup.PaperSize;

			var usePageStart = brtCsPageSetup.UsePage;
			if (usePageStart)
				options.StartPageNumber = (int)brtCsPageSetup.PageStart;
			else
				options.StartPageNumber = 1;

			options.PrintBlackWhite = brtCsPageSetup.NoColor;
			options.DraftQuality = brtCsPageSetup.Draft;
			options.UseStartPageNumber = usePageStart;
			options.PrintResolution = (int)brtCsPageSetup.HorizontalResolution;
			options.VerticalPrintResolution = (int)brtCsPageSetup.VerticalResolution;
			options.NumberOfCopies = (int)brtCsPageSetup.Copies;
			options.Portrait = !brtCsPageSetup.Landscape;
			options.SetPrinterSettings(this.PackageContext.GetPrinterSettings(this.PartPath, this.Relationships[brtCsPageSetup.RelId]));
		}

		/// <summary>
		/// First-page and even-page header-footer objects are created only when their flags are
		/// set. Their text is ignored when the matching flag is off, while the default page text is
		/// always applied when present.
		/// </summary>
		private void ReadHeaderFooter(BrtBeginHeaderFooter brtBeginHeaderFooter)
		{
			var sheetHeaderFooter = this.worksheet.HeadersFooters;
			sheetHeaderFooter.AlignWithMargins = brtBeginHeaderFooter.AlignMargins;
			sheetHeaderFooter.ScaleWithDoc = brtBeginHeaderFooter.ScaleWithDoc;
			var differentFirstPage = brtBeginHeaderFooter.DifferentFirst;
			var differentEvenPages = brtBeginHeaderFooter.DifferentOddEven;
			if (differentFirstPage) sheetHeaderFooter.FirstPage = new HeaderFooterPage();
			if (differentEvenPages) sheetHeaderFooter.EvenPage = new HeaderFooterPage();

			if (brtBeginHeaderFooter.FooterEven != null)
				if (differentEvenPages)
					sheetHeaderFooter.EvenPage.Footer.SetContent(brtBeginHeaderFooter.FooterEven);

			if (brtBeginHeaderFooter.HeaderEven != null)
				if (differentEvenPages)
					sheetHeaderFooter.EvenPage.Header.SetContent(brtBeginHeaderFooter.HeaderEven);

			if (brtBeginHeaderFooter.FooterFirst != null)
				if (differentFirstPage)
					sheetHeaderFooter.FirstPage.Footer.SetContent(brtBeginHeaderFooter.FooterFirst);

			if (brtBeginHeaderFooter.HeaderFirst != null)
				if (differentFirstPage)
					sheetHeaderFooter.FirstPage.Header.SetContent(brtBeginHeaderFooter.HeaderFirst);

			if (brtBeginHeaderFooter.Footer != null)
				sheetHeaderFooter.DefaultPage.Footer.SetContent(brtBeginHeaderFooter.Footer);

			if (brtBeginHeaderFooter.Header != null)
				sheetHeaderFooter.DefaultPage.Header.SetContent(brtBeginHeaderFooter.Header);
		}

		/// <summary>
		/// One loop serves row and column breaks. It stops at either end record, and the flag
		/// chosen by the caller decides the direction.
		/// </summary>
		private void ReadPageBreaks(RecordEnumerator records, bool pageBreakIsHorizontal)
		{
			foreach (Record record in records)
			{
				switch (record)
				{
					case BrtBrk brtBrk:
						this.ReadPageBreak(brtBrk, pageBreakIsHorizontal);
						continue;
					case BrtEndRwBrk _:
					case BrtEndColBrk _:
						return;
				}
			}
		}

		/// <summary>
		/// The break position and its start and end are cast to int and handed to the shared
		/// page-break helper.
		/// </summary>
		private void ReadPageBreak(BrtBrk brtBrk, bool pageBreakIsHorizontal)
		{
			var rowColumn = (int)brtBrk.RowColumn;
			var rowColumnStart = (int)brtBrk.RowColumnStart;
			var rowColumnEnd = (int)brtBrk.RowColumnEnd;
			WorksheetReader.AddPageBreak(this.worksheet, rowColumn, rowColumnStart, rowColumnEnd, pageBreakIsHorizontal);
		}

		/// <summary>
		/// The drawing part path is resolved from the relationship target, relative to this part,
		/// and the drawing reader adds its shapes to this worksheet.
		/// </summary>
		private void ReadDrawing(BrtDrawing brtDrawing)
		{
			var drawingPartPath = GemBox.IO.Packaging.PackagePathHelper.ResolvePartPath(this.PartPath, this.Relationships[brtDrawing.RelId].Target);
			DrawingReader.Read(drawingPartPath, this.PackageContext, this.worksheet);
		}

		/// <summary>
		/// The VML part gives both comment shapes and legacy form controls; the shapes are paired
		/// with the binary comments part, and the controls are added to the worksheet.
		/// </summary>
		private void ReadLegacyDrawing(BrtLegacyDrawing brtLegacyDrawing)
		{
			var (comments, formControls) = VmlDrawingReader.ReadLegacyDrawing(GemBox.IO.Packaging.PackagePathHelper.ResolvePartPath(this.PartPath, this.Relationships[brtLegacyDrawing.RelId].Target), this.PackageContext, this.worksheet);
			this.ReadComments(comments);
			WorksheetReader.AddLegacyFormControls(this.worksheet, formControls);
		}

		/// <summary>
		/// The comments part is found by relationship type, not by a RelId. When there is none, the
		/// VML comment shapes are not used.
		/// </summary>
		private void ReadComments(VmlDrawingReader.VmlShapeCollection comments)
		{
			var commentsRelationship = this.Relationships.Find(SpreadsheetBinaryPartTypes.Comments.SourceRelationship);
			if (commentsRelationship != null)
			{
				var commentsPartPath = GemBox.IO.Packaging.PackagePathHelper.ResolvePartPath(this.PartPath, commentsRelationship.Target);
				BinaryCommentReader.Read(commentsPartPath, this.PackageContext, this.worksheet, comments);
			}
		}

		private void ReadLegacyDrawingHF(BrtLegacyDrawingHF brtLegacyDrawingHf)
		{
			// VML images for headers and footers are read from the part named by the record's
			// relationship.
			VmlDrawingReader.ReadLegacyDrawingHF(GemBox.IO.Packaging.PackagePathHelper.ResolvePartPath(this.PartPath, this.Relationships[brtLegacyDrawingHf.RelId].Target), this.PackageContext, this.worksheet);
		}

		private void ReadBackgroundPicture(BrtBkHim brtBkHim)
		{
			// The picture format is returned through an out parameter together with the stream.
			this.worksheet.BackgroundPictureStream = this.PackageContext.GetPictureStream(this.PartPath, this.Relationships[brtBkHim.RelId], out var pictureFormat);
			this.worksheet.BackgroundPictureFormat = pictureFormat;
		}

		/// <summary>
		/// Stores the result of the limit decision on the shared read context on the first call in
		/// Normal mode. Later calls, from this or other sheet readers, return the stored mode.
		/// ContinueAsTrial also creates the random generator used by the trial countdown in
		/// ReadCell.
		/// </summary>
		private EvaluationMode GetMode()
		{
			if (this.PackageContext.Mode == EvaluationMode.Normal)
			{
				switch (SpreadsheetInfo.OnLimitReached(this.worksheet.Parent))
				{
					case FreeLimitReachedAction.ContinueAsTrial:
						this.PackageContext.Mode = EvaluationMode.Trial;
						this.PackageContext.Rnd = new Random();
						break;
					case FreeLimitReachedAction.Stop:
						this.PackageContext.Mode = EvaluationMode.NotSupported;
						break;
					case FreeLimitReachedAction.ThrowException:
						this.PackageContext.Mode = EvaluationMode.ThrowException;
						break;
				}
			}

			return this.PackageContext.Mode;
		}
	}
}
