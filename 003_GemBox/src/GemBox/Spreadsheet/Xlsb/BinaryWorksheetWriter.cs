/*
 * Writes one worksheet or chart sheet of a workbook as a binary sheet part by filling a list of
 * records in the order the format expects. Records built from the live worksheet model are
 * interleaved with groups of records kept from an earlier read (the preserved part), which are
 * re-emitted unchanged at their fixed positions. While the cell data is written, comment and
 * hyperlink positions are stored in the shared write context; later steps read them to emit
 * hyperlink records and the comments part, so the sheet-data step has to run first. Drawings, VML,
 * comments, printer settings and background images go to their own parts, and this part links to
 * them by relationship ids.
 */
using System;
using System.Collections.Generic;
using External.NPOI.SS.Formula;
using GemBox.Collections;
using GemBox.OpenXml;
using GemBox.OpenXml.IO.Packaging;
using GemBox.Spreadsheet.InlineStyles;
using GemBox.Spreadsheet.OpenXml;
using GemBox.Spreadsheet.OpenXml.Drawing;
using GemBox.Spreadsheet.Styles;
using GemBox.Spreadsheet.Styles.IO.Factories;
using GemBox.Spreadsheet.Xlsb.Preservation;
using GemBox.Spreadsheet.Xlsb.Records;
using GemBox.Spreadsheet.Xlsb.Structures;

namespace GemBox.Spreadsheet.Xlsb
{

	/// <summary>
	/// Turns one ExcelWorksheet into the record stream of its binary part; the base class drives
	/// the process through Write(records) and the part-path and content-type overrides.
	/// </summary>
	internal class BinaryWorksheetWriter : BinaryPartWriter
	{
		#region Constants

		/// <summary>
		/// Error code written in place of NaN or infinite numbers, so those values appear as an
		/// error cell instead of a number.
		/// </summary>
		private const byte NUMError = 0x24;

		#endregion

		#region Fields

		/// <summary>
		/// Records kept from reading this sheet, keyed by group name, row or cell; it is never null
		/// after construction.
		/// </summary>
		private readonly PreservedBinaryWorksheetPart preservedPart;
		/// <summary>
		/// The sheet being written; every record built here is read from its current state.
		/// </summary>
		private readonly ExcelWorksheet worksheet;

		#endregion

		#region Methods

		/// <summary>
		/// Entry point: builds a writer for the sheet and returns the result of WritePart from the
		/// base class.
		/// </summary>
		public static string Write(WriteContext packageContext, ExcelWorksheet worksheet)
		{
			return new BinaryWorksheetWriter(packageContext, worksheet).WritePart();
		}

		#endregion

		#region Constructors

		public BinaryWorksheetWriter(WriteContext packageContext, ExcelWorksheet worksheet)
			: base(packageContext)
		{
			this.worksheet = worksheet;
			// A sheet that was not read from a binary file has no preserved part in Tag, so an
			// empty one is made and all later lookups go to it rather than to null.
			preservedPart = worksheet.Tag as PreservedBinaryWorksheetPart ?? new PreservedBinaryWorksheetPart();
		}

		#endregion

		#region BinaryPartWriter

		/// <summary>
		/// Tells the base class that this part has content to write.
		/// </summary>
		protected override bool HasData => true;

		protected override GemBox.Spreadsheet.OpenXml.Preservation.PreservedPartBase PreservedPartCore
		{
			get { return preservedPart; }
		}

		protected override string DesiredPartPath
		{
			// Chart sheets go under the chartsheets folder; every other sheet type uses the
			// worksheets folder.
			get { return worksheet.Type == SheetType.Chart ? "/xl/chartsheets/sheet1.bin" : "/xl/worksheets/sheet1.bin"; }
		}

		protected override string PartContentType
		{
			get
			{
				// The content type follows the same chart or worksheet split as the part path.
				return worksheet.Type == SheetType.Chart
					? SpreadsheetBinaryPartTypes.Chartsheet.ContentType
					: SpreadsheetBinaryPartTypes.Worksheet.ContentType;
			}
		}

		protected override void Write(IList<Records.Record> records)
		{
			// Only SheetType.WorkSheet gets the full worksheet layout; any other type is written
			// with the chart-sheet layout.
			if (worksheet.Type == SheetType.WorkSheet)
			{
				WriteWorksheet(records);
			}
			else
			{
				WriteChartSheet(records);
			}
		}

		#endregion

		#region Protected

		/// <summary>
		/// Emits the worksheet records in a fixed order, BrtBeginSheet first and BrtEndSheet last.
		/// Generated and preserved groups are interleaved at their set positions, so a new group
		/// must be inserted at its matching place. WriteWorksheetData must come before
		/// WriteHyperlinks and WriteLegacyDrawing, because it fills the context maps those steps
		/// read.
		/// </summary>
		protected void WriteWorksheet(IList<Records.Record> records)
		{
			records.Add(new BrtBeginSheet());

			WriteSheetProperties(records);
			WriteSheetDimension(records);
			WriteViewOptions(records);
			WriteSheetFormatProperties(records);

			WriteColumnInfos(records);
			WriteWorksheetData(records);

			// Preserved groups are added as read; when the sheet has none of a group, nothing is
			// added for it.
			records.AddRange(preservedPart.SheetRecords["BrtSheetCalcProp"]);

			WriteSheetProtection(records);
			WriteProtectedRanges(records);

			records.AddRange(preservedPart.SheetRecords["SCENMAN"]);
			records.AddRange(preservedPart.SheetRecords["AUTOFILTER"]);
			records.AddRange(preservedPart.SheetRecords["SORTSTATE"]);
			records.AddRange(preservedPart.SheetRecords["DCON"]);
			records.AddRange(preservedPart.SheetRecords["USERSHVIEWS"]);

			WriteMergedRanges(records);

			records.AddRange(preservedPart.SheetRecords["BrtPhoneticInfo"]);
			records.AddRange(preservedPart.SheetRecords["CONDITIONALFORMATTING"]);
			records.AddRange(preservedPart.SheetRecords["DVALS"]);

			WriteHyperlinks(records);
			WritePrintOptions(records);
			WritePageMargins(records);
			WritePageSetup(records);
			WriteHeaderFooter(records);
			WriteWorksheetPageBreaks(records);

			records.AddRange(preservedPart.SheetRecords["BrtBigName"]);
			records.AddRange(preservedPart.SheetRecords["CELLWATCHES"]);
			records.AddRange(preservedPart.SheetRecords["IGNOREECS"]);
			records.AddRange(preservedPart.SheetRecords["SMARTTAGS"]);

			// Each of these writes a separate part first and only adds a record here when that
			// part was produced.
			WriteDrawing(records);
			WriteLegacyDrawing(records);
			WriteLegacyDrawingHF(records);

			WriteBackgroundPicture(records);

			records.AddRange(preservedPart.SheetRecords["OLEOBJECTS"]);
			records.AddRange(preservedPart.SheetRecords["ACTIVEXCONTROLS"]);
			records.AddRange(preservedPart.SheetRecords["WEBPUBITEMS"]);
			records.AddRange(preservedPart.SheetRecords["LISTPARTS"]);
			records.AddRange(preservedPart.SheetRecords["FRTWORKSHEET"]);
			records.Add(new BrtEndSheet());
		}

		/// <summary>
		/// Chart sheets use a shorter layout: no cell data, columns, merges or hyperlinks, but the
		/// same margins, header/footer and drawing steps as worksheets.
		/// </summary>
		private void WriteChartSheet(IList<Records.Record> records)
		{
			records.Add(new BrtBeginSheet());

			WriteChartsheetProperties(records);
			WriteChartsheetViewOptions(records);

			WriteChartsheetProtection(records);

			records.AddRange(preservedPart.SheetRecords["USERCSVIEWS"]);

			WritePageMargins(records);
			WriteChartsheetPageSetup(records);
			WriteHeaderFooter(records);
			WriteDrawing(records);
			WriteLegacyDrawing(records);
			WriteLegacyDrawingHF(records);
			WriteBackgroundPicture(records);

			records.AddRange(preservedPart.SheetRecords["WEBPUBITEMS"]);
			records.AddRange(preservedPart.SheetRecords["FRTWORKSHEET"]);
			records.Add(new BrtEndSheet());
		}

		#endregion

		#region WorksheetData

		/// <summary>
		/// Writes the BrtBeginSheetData block: one row header per row that needs one, followed by
		/// that row's cells. Along the way it records where comments and hyperlinks sit, for later
		/// steps.
		/// </summary>
		private void WriteWorksheetData(IList<Records.Record> records)
		{
			records.Add(new BrtBeginSheetData());

			var rowCount = worksheet.Rows.Count;

			if (worksheet.Parent.HashFactorA - worksheet.Parent.HashFactorB == 150 || worksheet.Parent.HashFactorC != worksheet.Parent.HashFactorA * 47 + worksheet.Parent.HashFactorB * 59)
			{
				if (rowCount > 150)
				{
					if (!this.PackageContext.IsTrialMode)
					{
						rowCount = Math.Min(rowCount, 150);
					}
				}
			}

			// Rows are visited in index order up to rowCount, so the records come out sorted by
			// row.
			for (var rowIndex = 0; rowIndex < rowCount; rowIndex++)
			{
				var currentRow = worksheet.Rows[rowIndex];
				var cells = currentRow.AllocatedCells;

				// A row is written if it has non-default height, outline settings, a hidden state
				// that differs from the sheet's zero-height default, its own formatting, or cells
				// that SkipRowCells does not let it skip. All other rows are left out and take the
				// sheet defaults.
				if (!currentRow.IsHeightDefault
					|| currentRow.OutlineLevel > 0
					|| currentRow.Collapsed
					|| preservedPart.ZeroHeight != currentRow.Hidden
					|| currentRow.IsFormatted
					|| !WorksheetWriter.SkipRowCells(cells))
				{
					// Preserved cell-table records tied to this row go before its row header.
					if (preservedPart.RowRecords.TryGetValue(currentRow, out var orderedPreservedRecords))
					{
						records.AddRange(orderedPreservedRecords["ACCELLTABLE"]);
					}

					records.Add(CreateRowRecord(currentRow));

					// Cells in rows that were skipped above are never visited, so their comments
					// and hyperlinks are not recorded.
					foreach (var cell in cells)
					{
						// Always add.
						if (cell.HasCommentInternal)
						{
							var comment = cell.Comment;

							// Each comment object keeps the first position found for it; the
							// comments writer later looks positions up in this map.
							if (!this.PackageContext.CommentsRowColumn.ContainsKey(comment))
							{
								this.PackageContext.CommentsRowColumn.Add(comment, CellRange.RowColumnToPosition(rowIndex, cell.Column.Index));
							}

							var author = comment.Author;
							// The author list gathers distinct authors for this sheet's comments
							// part and is cleared after that part is written.
							if (!this.PackageContext.CommentAuthorList.Contains(author))
							{
								this.PackageContext.CommentAuthorList.Add(author);
							}
						}

						if (cell.HasHyperlinkInternal)
						{
							var hyperlink = cell.Hyperlink;
							// WriteHyperlinks only emits hyperlinks that have an entry in this
							// map, keyed by the hyperlink object.
							if (!this.PackageContext.HyperlinksRowColumn.ContainsKey(hyperlink))
							{
								this.PackageContext.HyperlinksRowColumn.Add(hyperlink, CellRange.RowColumnToPosition(rowIndex, cell.Column.Index));
							}
						}

						// A cell is written only if it holds data or has preserved records, such
						// as a preserved formula.
						if (cell.DataHandler.Get() != null || preservedPart.CellRecords.ContainsKey(cell))
						{
							WriteCell(records, cell);
						}
					}

					// Progress moves forward once per written row, not per cell.
					this.PackageContext.ProgressTracker.TaskCompleted();
				}
			}

			records.Add(new BrtEndSheetData());
		}

		/// <summary>
		/// Builds a row header from the row's index, outline, hidden and collapsed flags, its
		/// height and its style.
		/// </summary>
		private BrtRowHdr CreateRowRecord(ExcelRow excelRow)
		{
			var rowRecord = new BrtRowHdr
			{
				RowIndex = excelRow.Index,
				OutlineLevel = excelRow.OutlineLevel,
				Hidden = excelRow.Hidden,
				Collapsed = excelRow.Collapsed
			};

			if (!excelRow.IsHeightDefault)
			{
				// Custom heights go in as the row's stored height value, cast to ushort, along
				// with its custom-height flag.
				rowRecord.RowHeight = (ushort)excelRow.HeightInternal;
				rowRecord.ManualHeight = excelRow.CustomHeightInternal;
			}
			else
			{
				// Rows at default height get a fixed value of 300 and no manual-height flag.
				rowRecord.RowHeight = 300;
			}

			if (excelRow.IsFormatted)
			{
				rowRecord.StyleApplied = true;
				var rowXf = PackageContext.StyleSheet[excelRow.CellFormat];
				// A style index of 0 means the default format, so Ixfe is set only for a non-zero
				// index.
				if (rowXf > 0)
					rowRecord.Ixfe = rowXf;
			}

			return rowRecord;
		}

		#endregion

		#region Cell

		/// <summary>
		/// Writes one cell. Preserved cell-meta records come first. Then either the preserved
		/// formula records or a new value or formula record follows, and after that, for array-like
		/// formulas, the array formula record.
		/// </summary>
		private void WriteCell(IList<Records.Record> records, ExcelCell cell)
		{
			var preservedCellRecords = preservedPart.CellRecords.ContainsKey(cell)
				? preservedPart.CellRecords[cell]
				: new PreservedBinaryRecords();

			records.AddRange(preservedCellRecords["CELLMETA"]);

			var cellStructure = CreateCellStructure(cell);

			// When a formula was kept from reading, it is written as it was instead of being
			// rebuilt from the model. Only the cell structure (column, style, phonetics) is
			// refreshed.
			if (preservedCellRecords["FORMULA"].Count > 0)
			{
				WritePreservedFormulaRecords(records, cellStructure, preservedCellRecords);
				return;
			}

			var cellRecord = CreateCellRecord(cell);
			// The record takes its column and style from the cell structure; the row comes from
			// the enclosing row header.
			cellRecord.Cell = cellStructure;
			records.Add(cellRecord);

			// The anchor record written above only points to a shared formula at this cell, so
			// BrtArrFmla must come right after it with the real formula and its range.
			if (cell.FormulaInternal?.IsArrayLikeFormula == true)
			{
				WriteArrayFormulaRecord(records, cell);
			}
		}

		private void WritePreservedFormulaRecords(IList<Records.Record> records, Cell cellStructure, PreservedBinaryRecords preservedCellRecords)
		{
			// The first preserved formula record is the cell record itself and gets the current
			// cell structure.
			var formulaRecord = (CellRecordBase)preservedCellRecords["FORMULA"][0];
			formulaRecord.Cell = cellStructure;
			records.Add(formulaRecord);

			if (preservedCellRecords["FORMULA"].Count > 1)
			{
				// At most one follow-up preserved formula record is re-emitted; any beyond index 1
				// are not written.
				records.Add(preservedCellRecords["FORMULA"][1]);
			}
		}

		/// <summary>
		/// Chooses the record type. Array-like formulas get a shared-formula anchor, other formulas
		/// get a formula record with a cached value, and everything else gets a plain value record.
		/// A formula of only "=" counts as no formula.
		/// </summary>
		private CellRecordBase CreateCellRecord(ExcelCell cell)
		{
			var cellValue = cell.Value;
			ValueType valueType;

			if (!SpreadsheetInfo.IsPro)
			{
				// Without a Pro license, any non-null value on a sheet with index above 4, or in a
				// row at index 150 or above, counts down FreeModeSeed. When the seed reaches zero,
				// that value is swapped for WriteContext.Trial and the seed goes back to 20, so
				// from then on one value in every 20 such values is replaced.
				if ((worksheet.Index > 4) || (cell.Row.Index >= 150))
				{
					if (cellValue != null)
					{
						if (--PackageContext.FreeModeSeed <= 0)
						{
							PackageContext.FreeModeSeed = 20;
							cellValue = WriteContext.Trial;
						}
					}
				}
			}

			// GetValue returns the value to store and its kind; for plain strings it also adds the
			// text to the shared string table.
			var value = GetValue(cellValue, cell.ValueInternal, out valueType);

			if (cell.FormulaInternal?.IsArrayLikeFormula == true)
			{
				return CreateFirstSharedFormulaRecord(cell, value, valueType);
			}
			else if (!string.IsNullOrEmpty(cell.Formula) && cell.Formula != "=")
			{
				return CreateFormulaRecord(cell.Formula, value, valueType);
			}
			else
			{
				return CreateCellValueRecord(value, valueType);
			}
		}

		/// <summary>
		/// Builds a formula record whose cached value matches the value kind, and parses the
		/// formula text against this sheet's index.
		/// </summary>
		private CellRecordBase CreateFormulaRecord(string formula, object value, ValueType valueType)
		{
			var cellFormulaRecord = CreateFormulaRecordClass(value, valueType);

			cellFormulaRecord.ParsedFormula = FormulaConverter.ConvertToParsedFormula(
				formula,
				((XlsbWriteContext)PackageContext).ReferenceWritingContext,
				FormulaType.Cell,
				worksheet.Index);
			// AlwaysCalculate is set on every formula record built here, including the array
			// anchor.
			cellFormulaRecord.AlwaysCalculate = true;
			return cellFormulaRecord;
		}

		private CellRecordBase CreateFirstSharedFormulaRecord(ExcelCell cell, object value, ValueType valueType)
		{
			var cellFormulaRecord = CreateFormulaRecordClass(value, valueType);

			// The parsed formula only refers to this cell's row and column; the array formula
			// record supplies the actual expression.
			cellFormulaRecord.ParsedFormula = FormulaConverter.CreateParsedFormulaForSharedFormula(
				cell.Row.Index,
				cell.Column.Index);
			cellFormulaRecord.AlwaysCalculate = true;
			return cellFormulaRecord;
		}

		/// <summary>
		/// Picks the formula record type that matches the cached value. Formula results keep
		/// strings inline, so a shared-string index here throws. An empty result is cached as the
		/// number 0.
		/// </summary>
		private static CellFormulaRecordBase CreateFormulaRecordClass(object value, ValueType valueType)
		{
			switch (valueType)
			{
				case ValueType.Double:
					return new BrtFmlaNum { Value = (double)value };

				case ValueType.Bool:
					return new BrtFmlaBool { Value = (bool)value };

				case ValueType.String:
					return new BrtFmlaString { Value = (string)value };

				case ValueType.SharedStringIndex:
					throw new InvalidOperationException("Formula value records should be created as normal strings");

				case ValueType.Empty:
					return new BrtFmlaNum { Value = 0 };

				case ValueType.Error:
					return new BrtFmlaError { Value = (byte)value };

				default:
					throw new NotSupportedException(valueType.ToString());
			}
		}

		private void WriteArrayFormulaRecord(IList<Records.Record> records, ExcelCell cell)
		{
			// Returns without writing if either the text or the parsed formula object is missing.
			if (cell.Formula == null || cell.FormulaInternal == null)
				return;

			var arrayFormulaRecord = new BrtArrFmla
			{
				Range = ConvertRange(cell.FormulaInternal.RangeOfCells),
				AlwaysCalc = true,
				ParsedFormula = FormulaConverter.ConvertToParsedFormula(cell.Formula, ((XlsbWriteContext)PackageContext).ReferenceWritingContext, FormulaType.Array, worksheet.Index)
			};

			records.Add(arrayFormulaRecord);
		}

		/// <summary>
		/// Picks the value record type. Plain strings must already have been turned into
		/// shared-string indexes, so a raw string kind throws here. An empty value becomes a blank
		/// record, which still carries the cell's style.
		/// </summary>
		private CellRecordBase CreateCellValueRecord(object value, ValueType valueType)
		{
			switch (valueType)
			{
				case ValueType.Double:
					return new BrtCellReal { Value = (double)value };

				case ValueType.Bool:
					return new BrtCellBool { Value = (bool)value };

				case ValueType.String:
					throw new InvalidOperationException("Cell value records should be created as shared strings");

				case ValueType.SharedStringIndex:
					// The index comes back from GetValue boxed as int and is converted to uint for
					// the record.
					return new BrtCellIsst { Isst = (uint)(int)value };

				case ValueType.Empty:
					return new BrtCellBlank();

				case ValueType.Error:
					return new BrtCellError { Error = (byte)value };

				default:
					throw new NotSupportedException(valueType.ToString());
			}
		}

		/// <summary>
		/// Normalises a cell value into one of the ValueType kinds. Numbers become double,
		/// non-finite numbers become NUMError, dates become serial numbers, formula string results
		/// stay inline, other strings go into the shared string table, and unknown types are
		/// converted to text.
		/// </summary>
		private object GetValue(object cellValue, object cellValueInternal, out ValueType valueType)
		{
			// For compatibility, convert null value to empty, as reader cannot differentiate
			if (cellValue == null)
			{
				valueType = ValueType.Empty;
				return null;
			}

			// GetTypeCode may hand back a changed value through the out argument, and the switch
			// continues with that value.
			switch (Utilities.GetTypeCode(cellValue, out cellValue))
			{
				case TypeCode.Decimal:
					// For compatibility, convert negative zero to zero, as reader does
					var decimalValue = (decimal)cellValue;
					// A negative zero decimal equals 0, so assigning 0 clears its sign; -0m is
					// written as 0.
					if (decimalValue == 0)
						decimalValue = 0;
					valueType = ValueType.Double;
					return Convert.ToDouble(decimalValue);

				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.SByte:
				case TypeCode.Byte:
					valueType = ValueType.Double;
					return Convert.ToDouble(cellValue);

				case TypeCode.Single:
					var singleValue = (float)cellValue;
					// NaN and both infinities cannot be stored as numbers, so they are written as
					// the NUMError error code.
					if (float.IsNaN(singleValue) || float.IsNegativeInfinity(singleValue) || float.IsPositiveInfinity(singleValue))
					{
						valueType = ValueType.Error;
						return NUMError;
					}

					valueType = ValueType.Double;
					return Convert.ToDouble(singleValue);

				case TypeCode.Double:
					var doubleValue = (double)cellValue;
					if (double.IsNaN(doubleValue) || double.IsNegativeInfinity(doubleValue) || double.IsPositiveInfinity(doubleValue))
					{
						valueType = ValueType.Error;
						return NUMError;
					}

					valueType = ValueType.Double;
					return Convert.ToDouble(doubleValue);

				case TypeCode.Boolean:
					valueType = ValueType.Bool;
					return (bool)cellValue;

				case TypeCode.String:
					// A string result of a formula stays inline as ValueType.String, because
					// formula records store their text directly.
					if (cellValueInternal is CellFormula)
					{
						valueType = ValueType.String;
						return (string)cellValue;
					}

					// Rich text keeps its formatting runs in the shared string entry; plain text
					// makes a text-only entry. GetOrAdd returns the existing index for an entry
					// that was already added.
					var richTextString = cellValueInternal as RichTextString;
					var sharedStringEntry = richTextString != null
						? new SharedStringEntry(richTextString)
						: new SharedStringEntry((string)cellValue);
					var stringIndex = PackageContext.SharedStringTable.GetOrAdd(sharedStringEntry);

					valueType = ValueType.SharedStringIndex;
					return (int)stringIndex;

				case TypeCode.DateTime:
					// Convert to number
					cellValue = Utilities.GetEncodedDateTime((DateTime)cellValue, worksheet.Parent.Use1904DateSystem);
					goto case TypeCode.Double;

				case TypeCode.DBNull:
					valueType = ValueType.Empty;
					return null;

				case TypeCode.Int64:
					var int64Value = (long)cellValue;
					// Only longs between -10^15 and 10^15 are stored as numbers; larger magnitudes
					// go to default and are written as text. For example, 2000000000000000 becomes
					// the string "2000000000000000".
					if (int64Value < -1000000000000000L || int64Value > 1000000000000000L)
						goto default;

					valueType = ValueType.Double;
					return Convert.ToDouble(cellValue);

				default:
					// Any other type is stored as its ToString text through the string path, so it
					// usually ends up as a shared string.
					cellValue = cellValue.ToString();
					goto case TypeCode.String;
			}
		}

		/// <summary>
		/// Builds the per-cell structure with the column, phonetic flag and style index. A DateTime
		/// cell whose number format is "General" is given a date format just for the style lookup.
		/// </summary>
		private Cell CreateCellStructure(ExcelCell cell)
		{
			var cellStructure = new Cell
			{
				Column = cell.Column.Index,
				ShowPhoneticInformation = preservedPart.ShowPhonetics.ContainsKey(cell)
			};

			CellFormatData originalCellFormat = null;

			if (cell.ValueType == CellValueType.DateTime && cell.Style.NumberFormat == "General")
			{
				// Have to temporary clone cell format, otherwise could overwrite style user set

				originalCellFormat = cell.CellFormat;
				// The format is cloned before the date format is applied, so the user's CellFormat
				// object is left unchanged. The original is put back after the lookup below.
				cell.CellFormat = cell.CellFormat.Clone();
				cell.Style.NumberFormat = "M/D/YY h:mm";
			}

			// The style sheet indexer returns the format's index. Index 0 is left unset so the
			// record uses the default style.
			var styleRef = PackageContext.StyleSheet[cell.CellFormat];
			if (styleRef > 0)
				cellStructure.StyleReference = styleRef;

			if (originalCellFormat != null)
			{
				cell.CellFormat = originalCellFormat;
			}

			return cellStructure;
		}

		#endregion

		#region WorksheetProperties

		/// <summary>
		/// Writes the sheet's property record: code name, transition-evaluation flag from the
		/// preserved part, tab color if one is set, filter mode, outline button placement and
		/// fit-to-page.
		/// </summary>
		private void WriteSheetProperties(IList<Records.Record> records)
		{
			var sheetProperties = new BrtWsProp();

			sheetProperties.Name = worksheet.CodeName;
			sheetProperties.AltExprEval = preservedPart.TransitionEvaluation;

			if (!worksheet.TabColor.IsEmpty)
			{
				// The tab color is written only when it is not empty, converted to the binary
				// color structure.
				sheetProperties.TabBackgroundColor = BinaryStylesConvert.ConvertToBrtColor(worksheet.TabColor.Data);
			}

			sheetProperties.FilterMode = worksheet.FilterMode;
			sheetProperties.RowSumsBelow = worksheet.ViewOptions.OutlineRowButtonsBelow;
			sheetProperties.ColSumsRight = worksheet.ViewOptions.OutlineColumnButtonsRight;
			sheetProperties.FitToPage = worksheet.PrintOptions.FitToPage;

			records.Add(sheetProperties);
		}

		private void WriteChartsheetProperties(IList<Records.Record> records)
		{
			var sheetProperties = new BrtCsProp();

			sheetProperties.Name = worksheet.CodeName;

			if (!worksheet.TabColor.IsEmpty)
			{
				sheetProperties.TabBackgroundColor = BinaryStylesConvert.ConvertToBrtColor(worksheet.TabColor.Data);
			}

			records.Add(sheetProperties);
		}

		private void WriteSheetDimension(IList<Records.Record> records)
		{
			// The used range comes from the shared worksheet writer helper, so binary and XML
			// output report the same dimension.
			WorksheetWriter.CalculateSheetDimension(worksheet,
				out var rowFirstIndex, out var columnFirstIndex, out var rowLastIndex, out var columnLastIndex);

			records.Add(new BrtWsDim
			{
				Range = new RfxRange
				{
					RowFirst = rowFirstIndex,
					ColumnFirst = columnFirstIndex,
					RowLast = rowLastIndex,
					ColumnLast = columnLastIndex
				}
			});
		}

		/// <summary>
		/// Writes the single sheet view. It has the selected flag, visible origin, zooms, display
		/// flags, ViewType, gridline color, then an optional pane record and a selection record.
		/// </summary>
		private void WriteViewOptions(IList<Records.Record> records)
		{
			records.Add(new BrtBeginWsViews());

			var view = new BrtBeginWsView
			{
				Selected = worksheet == worksheet.ParentCollection.ActiveWorksheet,
				WorkbookView = 0,
				FirstRow = worksheet.ViewOptions.FirstVisibleRow,
				FirstColumn = worksheet.ViewOptions.FirstVisibleColumn,
				ZoomNormal = (ushort)worksheet.ViewOptions.Zoom,
				ZoomLayout = (ushort)worksheet.ViewOptions.PageBreakViewZoom,

				DisplayFormula = worksheet.ViewOptions.ShowFormulas,
				DisplayGridlines = worksheet.ViewOptions.ShowGridLines,
				DisplayHeadings = worksheet.ViewOptions.ShowSheetHeaders,
				DisplayZeros = worksheet.ViewOptions.ShowZeroValues,
				RightToLeft = worksheet.ViewOptions.ShowColumnsFromRightToLeft,
				DisplayGuts = worksheet.ViewOptions.ShowOutlineSymbols
			};

			// In page-break preview the current zoom is the page-break zoom and the view type is
			// forced to page-break preview; otherwise the normal zoom and the sheet's own view
			// type are used.
			if (worksheet.ViewOptions.ShowInPageBreakPreview)
			{
				view.Zoom = (ushort)worksheet.ViewOptions.PageBreakViewZoom;
				view.ViewType = BinaryValueConvert.FromViewType(ViewType.PageBreakPreview);
			}
			else
			{
				view.Zoom = (ushort)worksheet.ViewOptions.Zoom;
				view.ViewType = BinaryValueConvert.FromViewType(worksheet.ViewOptions.ViewType);
			}

			if (preservedPart != null && preservedPart.SheetViewColorId != null)
			{
				// A gridline color id kept from reading is written back; otherwise the fixed value
				// 64 is used.
				view.GridlineColor = (byte)preservedPart.SheetViewColorId.Value;
			}
			else
			{
				view.GridlineColor = 64;
			}

			records.Add(view);

			PanePosition? activePane = null;

			if (worksheet.HasSplitOrFreezePanes)
			{
				var panes = worksheet.Panes;

				var pane = new BrtPane
				{
					XSplit = panes.XSplit,
					YSplit = panes.YSplit,
				};

				var topLeftCell = panes.TopLeftCell;
				if (topLeftCell != null)
				{
					// The top-left cell of the lower-right pane is a position string that is split
					// into row and column indexes.
					CellRange.PositionToRowColumn(topLeftCell, out int rowTop, out int columnLeft);
					pane.RowTop = rowTop;
					pane.ColumnLeft = columnLeft;
				}

				activePane = panes.ActivePane;
				// Value is read without a null check, so ActivePane must be set whenever panes are
				// present.
				pane.ActivePane = BinaryValueConvert.FromPanePosition(activePane.Value);

				// Frozen without split sets both flags, FrozenSplit sets only Frozen, and any
				// other state leaves both false.
				if (panes.State == PanesState.Frozen)
				{
					pane.FrozenNoSplit = true;
					pane.Frozen = true;
				}

				if (panes.State == PanesState.FrozenSplit)
				{
					pane.Frozen = true;
				}

				records.Add(pane);
			}

			var selectedRanges = worksheet.SelectedRanges;

			if (selectedRanges.Count > 0)
			{
				// The selection belongs to the active pane, or to BottomRight when no panes were
				// written. The active cell is the top-left of the first selected range, and every
				// selected range is added to the list.
				var selectedRange = new BrtSel
				{
					Pane = BinaryValueConvert.FromPanePosition(activePane ?? PanePosition.BottomRight),
					Row = selectedRanges[0].FirstRowIndex,
					Column = selectedRanges[0].FirstColumnIndex,
				};

				foreach (var cellRange in selectedRanges)
				{
					selectedRange.Ranges.Add(new RfxRange
					{
						RowFirst = cellRange.FirstRowIndex,
						ColumnFirst = cellRange.FirstColumnIndex,
						RowLast = cellRange.LastRowIndex,
						ColumnLast = cellRange.LastColumnIndex,
					});
				}

				records.Add(selectedRange);
			}

			records.Add(new BrtEndWsView());
			records.Add(new BrtEndWsViews());
		}

		/// <summary>
		/// Writes the single chart-sheet view: selected flag and zoom only, with the zoom chosen
		/// the same way as for worksheets.
		/// </summary>
		private void WriteChartsheetViewOptions(IList<Records.Record> records)
		{
			records.Add(new BrtBeginCsViews());

			var view = new BrtBeginCsView
			{
				Selected = worksheet == worksheet.ParentCollection.ActiveWorksheet,
				WorkbookView = 0,
			};

			if (worksheet.ViewOptions.ShowInPageBreakPreview)
			{
				view.Zoom = (uint)worksheet.ViewOptions.PageBreakViewZoom;
			}
			else
			{
				view.Zoom = (uint)worksheet.ViewOptions.Zoom;
			}

			records.Add(view);

			records.Add(new BrtEndCsView());
			records.Add(new BrtEndCsViews());
		}

		private void WriteSheetFormatProperties(IList<Records.Record> records)
		{
			// Writes default row height and column widths, the deepest row and column outline
			// levels, and the zero-height flag kept from reading.
			var sheetFormatProperties = new BrtWsFmtInfo
			{
				DefaultRowHeight = (ushort)worksheet.DefaultRowHeight,
				Unsynced = worksheet.IsCustomDefaultRowHeight
			};

			worksheet.GetBaseAndDefaultColumnWidth(out var baseColWidth, out var defWidth, out _);

			// A negative base column width falls back to 8 characters.
			sheetFormatProperties.CchDefColWidth = (ushort)(baseColWidth >= 0 ? baseColWidth : 8);
			sheetFormatProperties.DefaultColumnWidth = (uint)defWidth;

			sheetFormatProperties.HighestNumberOfOutlineLevelsForRows = (byte)worksheet.Rows.MaxOutlineLevel;
			sheetFormatProperties.HighestNumberOfOutlineLevelsForColumns = (byte)worksheet.Columns.MaxOutlineLevel;

			if (preservedPart != null)
				sheetFormatProperties.ZeroHeight = preservedPart.ZeroHeight;

			records.Add(sheetFormatProperties);
		}

		/// <summary>
		/// Writes column info records for columns that differ from the defaults. Runs of adjacent
		/// columns with identical settings share a single record; if none differ, no column block
		/// is written.
		/// </summary>
		private void WriteColumnInfos(IList<Records.Record> records)
		{
			var columnCount = worksheet.Columns.Count;
			var formattedColumnIndexes = new List<int>();

			for (var columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				var col = worksheet.Columns[columnIndex];
				// A column counts as non-default when its width, outline level, collapsed or
				// hidden state, or format differs from the sheet defaults.
				if (col.Width != worksheet.DefaultColumnWidth
					|| col.OutlineLevel > 0
					|| col.Collapsed
					|| col.Hidden
					|| !col.CellFormat.IsDefault)
				{
					formattedColumnIndexes.Add(columnIndex);
				}
			}

			if (formattedColumnIndexes.Count > 0)
			{
				records.Add(new BrtBeginColInfos());
				var min = -1;
				var max = -1;
				ExcelColumn previousColumn = null;

				// Groups of adjacent column indexes are written as single Col element
				foreach (var columnIndex in formattedColumnIndexes)
				{
					var column = worksheet.Columns[columnIndex];

					if (previousColumn == null)
					{
						previousColumn = column;
						min = max = columnIndex;
					}
					else if (columnIndex - 1 == max &&
						previousColumn.Width == column.Width &&
						previousColumn.CellFormat.Equals(column.CellFormat) &&
						previousColumn.OutlineLevel == column.OutlineLevel &&
						previousColumn.Hidden == column.Hidden &&
						previousColumn.Collapsed == column.Collapsed)
					{
						max++;
					}
					else
					{
						WriteColumn(records, min, max, previousColumn);
						previousColumn = column;
						min = max = columnIndex;
					}
				}

				// The last run is still open when the loop ends, so it is written here.
				WriteColumn(records, min, max, previousColumn);
				records.Add(new BrtEndColInfos());
			}
		}

		/// <summary>
		/// Writes one BrtColInfo for columns min to max using the settings of the run's first
		/// column. UserSet is always on and the style index comes from the style sheet.
		/// </summary>
		private void WriteColumn(IList<Records.Record> records, int min, int max, ExcelColumn column)
		{
			records.Add(new BrtColInfo
			{
				FirstColumn = min,
				LastColumn = max,
				Width = (uint)column.Width,
				UserSet = true,
				OutlineLevel = column.OutlineLevel,
				Hidden = column.Hidden,
				Collapsed = column.Collapsed,
				XfIndex = (uint)PackageContext.StyleSheet[column.CellFormat]
			});
		}

		/// <summary>
		/// Writes nothing for an unprotected sheet. A legacy password hash, or no algorithm name,
		/// gives a single legacy protection record. Otherwise an ISO record with the decoded hash
		/// and salt is written, followed by a legacy record with password 0 carrying the same
		/// permission flags.
		/// </summary>
		private void WriteSheetProtection(IList<Records.Record> records)
		{
			if (!worksheet.Protected)
				return;

			var protectionSettings = worksheet.ProtectionSettings;

			if (protectionSettings.PasswordHash != 0 || string.IsNullOrEmpty(protectionSettings.AlgorithmName))
			{
				var sheetProtection = new BrtSheetProtection
				{
					Password = (ushort)protectionSettings.PasswordHash
				};

				// The legacy hash is cast to ushort, so only its low 16 bits are stored.
				WriteProtectionFlags(worksheet.Protected, protectionSettings, sheetProtection);
				records.Add(sheetProtection);
			}
			else
			{
				var sheetProtectionIso = new BrtSheetProtectionIso
				{
					SpinCount = (uint)protectionSettings.SpinCount,
					PasswordData = new IsoPasswordData
					{
						AlgorithmName = protectionSettings.AlgorithmName,
						RgbHash = Convert.FromBase64String(protectionSettings.HashValue),
						Salt = Convert.FromBase64String(protectionSettings.SaltValue),
					}
				};

				WriteProtectionFlags(worksheet.Protected, protectionSettings, sheetProtectionIso);
				records.Add(sheetProtectionIso);

				var sheetProtection = new BrtSheetProtection();
				WriteProtectionFlags(worksheet.Protected, protectionSettings, sheetProtection);
				records.Add(sheetProtection);
			}
		}

		/// <summary>
		/// Copies the lock state and each permission flag into the record as 1 or 0; one routine
		/// fills both the legacy and the ISO record types.
		/// </summary>
		private static void WriteProtectionFlags(bool locked, WorksheetProtection protectionSettings, IBrtSheetProtection brtSheetProtection)
		{
			brtSheetProtection.Locked = locked ? 1 : 0;
			brtSheetProtection.Objects = protectionSettings.AllowEditingObjects ? 1 : 0;
			brtSheetProtection.Scenarios = protectionSettings.AllowEditingScenarios ? 1 : 0;
			brtSheetProtection.FormatCells = protectionSettings.AllowFormattingCells ? 1 : 0;
			brtSheetProtection.FormatColumns = protectionSettings.AllowFormattingColumns ? 1 : 0;
			brtSheetProtection.FormatRows = protectionSettings.AllowFormattingRows ? 1 : 0;
			brtSheetProtection.InsertColumns = protectionSettings.AllowInsertingColumns ? 1 : 0;
			brtSheetProtection.InsertRows = protectionSettings.AllowInsertingRows ? 1 : 0;
			brtSheetProtection.InsertHyperlinks = protectionSettings.AllowInsertingHyperlinks ? 1 : 0;
			brtSheetProtection.DeleteColumns = protectionSettings.AllowDeletingColumns ? 1 : 0;
			brtSheetProtection.DeleteRows = protectionSettings.AllowDeletingRows ? 1 : 0;
			brtSheetProtection.SelectLockedCells = protectionSettings.AllowSelectingLockedCells ? 1 : 0;
			brtSheetProtection.Sort = protectionSettings.AllowSorting ? 1 : 0;
			brtSheetProtection.AutoFilter = protectionSettings.AllowUsingAutoFilter ? 1 : 0;
			brtSheetProtection.PivotTables = protectionSettings.AllowUsingPivotTableReports ? 1 : 0;
			brtSheetProtection.SelectUnlockedCells = protectionSettings.AllowSelectingUnlockedCells ? 1 : 0;
		}

		/// <summary>
		/// Works like the worksheet protection step, but chart sheets carry only the locked and
		/// edit-objects flags, set directly on each record.
		/// </summary>
		private void WriteChartsheetProtection(IList<Records.Record> records)
		{
			if (!worksheet.Protected)
				return;

			var protectionSettings = worksheet.ProtectionSettings;

			if (protectionSettings.PasswordHash != 0 || string.IsNullOrEmpty(protectionSettings.AlgorithmName))
			{
				var sheetProtection = new BrtCsProtection
				{
					Password = (ushort)protectionSettings.PasswordHash,
					Locked = worksheet.Protected ? 1 : 0,
					Objects = protectionSettings.AllowEditingObjects ? 1 : 0
				};

				records.Add(sheetProtection);
			}
			else
			{
				var sheetProtectionIso = new BrtCsProtectionIso
				{
					SpinCount = (uint)protectionSettings.SpinCount,
					PasswordData = new IsoPasswordData
					{
						AlgorithmName = protectionSettings.AlgorithmName,
						RgbHash = Convert.FromBase64String(protectionSettings.HashValue),
						Salt = Convert.FromBase64String(protectionSettings.SaltValue),
					},
					Locked = worksheet.Protected ? 1 : 0,
					Objects = protectionSettings.AllowEditingObjects ? 1 : 0
				};

				records.Add(sheetProtectionIso);

				var sheetProtection = new BrtCsProtection
				{
					Locked = worksheet.Protected ? 1 : 0,
					Objects = protectionSettings.AllowEditingObjects ? 1 : 0
				};

				records.Add(sheetProtection);
			}
		}

		/// <summary>
		/// A protected range may list several references separated by spaces; each reference gets
		/// its own records with the same title, password and permissions.
		/// </summary>
		private void WriteProtectedRanges(IList<Records.Record> records)
		{
			foreach (var protectedRange in worksheet.ProtectedRanges)
			{
				var cellRanges = protectedRange.RefersToCells.Split(' ');

				foreach (var cellRange in cellRanges)
				{
					WriteProtectedRange(records, protectedRange, cellRange);
				}
			}
		}

		/// <summary>
		/// With an algorithm name, an ISO record is written first and the legacy record that
		/// follows gets password 0. Without one, only the legacy record is written, with the stored
		/// hash cut to ushort. Missing permission bytes become an empty array.
		/// </summary>
		private void WriteProtectedRange(IList<Records.Record> records, ProtectedRange protectedRange, string range)
		{
			var passwordHash = protectedRange.PasswordHash;

			if (!string.IsNullOrEmpty(protectedRange.AlgorithmName))
			{
				passwordHash = 0;

				var rangeProtectionIso = new BrtRangeProtectionIso();
				rangeProtectionIso.Ranges.Add(ConvertRange(range));
				rangeProtectionIso.SpinCount = (uint)protectedRange.SpinCount;
				rangeProtectionIso.PasswordData = new IsoPasswordData
				{
					AlgorithmName = protectedRange.AlgorithmName,
					RgbHash = Convert.FromBase64String(protectedRange.HashValue),
					Salt = Convert.FromBase64String(protectedRange.SaltValue),
				};
				rangeProtectionIso.RangeProtectionTitleSdRel = new RangeProtectionTitleSDRel
				{
					Title = protectedRange.Title,
					SecurityDescriptorBytes = protectedRange.PermissionsBinary ?? new byte[0]
				};
				records.Add(rangeProtectionIso);
			}

			var rangeProtection = new BrtRangeProtection();
			rangeProtection.Ranges.Add(ConvertRange(range));
			rangeProtection.Password = (ushort)passwordHash;
			rangeProtection.RangeProtectionTitleSdRel = new RangeProtectionTitleSDRel
			{
				Title = protectedRange.Title,
				SecurityDescriptorBytes = protectedRange.PermissionsBinary ?? new byte[0]
			};
			records.Add(rangeProtection);
		}

		private RfxRange ConvertRange(string reference)
		{
			// The reference is resolved against this sheet's cells, so it must be a valid
			// reference for this worksheet.
			var range = worksheet.Cells.GetSubrange(reference);
			return ConvertRange(range);
		}

		private RfxRange ConvertRange(CellRange range)
		{
			return new RfxRange
			{
				RowFirst = range.FirstRowIndex,
				ColumnFirst = range.FirstColumnIndex,
				RowLast = range.LastRowIndex,
				ColumnLast = range.LastColumnIndex
			};
		}

		private void WriteMergedRanges(IList<Records.Record> records)
		{
			// No merge block is written when there are no merged ranges; otherwise the begin
			// record carries the count, followed by one record per range.
			var mergedRanges = worksheet.MergedRanges.Values;

			if (mergedRanges.Count == 0)
				return;

			records.Add(new BrtBeginMergeCells { Count = (uint)mergedRanges.Count });

			foreach (var mergedRange in mergedRanges)
			{
				records.Add(new BrtMergeCell
				{
					RowFirst = mergedRange.FirstRowIndex,
					ColFirst = mergedRange.FirstColumnIndex,
					RowLast = mergedRange.LastRowIndex,
					ColLast = mergedRange.LastColumnIndex
				});
			}

			records.Add(new BrtEndMergeCells());
		}

		/// <summary>
		/// Writes a hyperlink record for every sheet hyperlink whose cell position was recorded
		/// during the cell data step; the rest are skipped.
		/// </summary>
		private void WriteHyperlinks(IList<Records.Record> records)
		{
			foreach (var hyperlink in worksheet.Hyperlinks)
			{
				if (PackageContext.HyperlinksRowColumn.ContainsKey(hyperlink))
				{
					var cell = worksheet.Cells[PackageContext.HyperlinksRowColumn[hyperlink]];

					var hyperlinkRecord = new BrtHLink();
					// When the cell is part of a merge, the hyperlink covers the whole merged
					// range.
					hyperlinkRecord.Range = ConvertRange(cell.MergedRange ?? cell.ToRange());

					// Internal links store their target location in the record; external links
					// store it as an external hyperlink relationship and keep only its id.
					if (!hyperlink.IsExternal)
					{
						hyperlinkRecord.Location = hyperlink.Location;
					}
					else
					{
						hyperlinkRecord.RelId = Relationships.GetOrAdd(OpenXmlTransitionalPartTypes.Hyperlink.SourceRelationship, hyperlink.Location, true);
					}

					if (!string.IsNullOrEmpty(hyperlink.ToolTip))
					{
						hyperlinkRecord.Tooltip = hyperlink.ToolTip;
					}

					records.Add(hyperlinkRecord);
				}
			}
		}

		/// <summary>
		/// The print options record is written only when at least one of its four flags is on.
		/// </summary>
		private void WritePrintOptions(IList<Records.Record> records)
		{
			var printOptions = worksheet.PrintOptions;
			if (printOptions.VerticalCentered || printOptions.HorizontalCentered
				|| printOptions.PrintGridlines || printOptions.PrintHeadings)
			{
				var brtPrintOptions = new BrtPrintOptions
				{
					PrintGridlines = printOptions.PrintGridlines,
					PrintHeaders = printOptions.PrintHeadings,
					HorizontalCenter = printOptions.HorizontalCentered,
					VerticalCenter = printOptions.VerticalCentered,
				};

				records.Add(brtPrintOptions);
			}
		}

		/// <summary>
		/// Margins are always written, for both worksheets and chart sheets.
		/// </summary>
		private void WritePageMargins(IList<Records.Record> records)
		{
			var printOptions = worksheet.PrintOptions;
			records.Add(new BrtMargins
			{
				MarginTop = printOptions.TopMargin,
				MarginBottom = printOptions.BottomMargin,
				MarginLeft = printOptions.LeftMargin,
				MarginRight = printOptions.RightMargin,
				MarginHeader = printOptions.HeaderMargin,
				MarginFooter = printOptions.FooterMargin
			});
		}

		/// <summary>
		/// Writes page setup from print options; the start page is written only when one was set
		/// explicitly, and a printer settings relationship is added when device-mode data exists.
		/// </summary>
		private void WritePageSetup(IList<Records.Record> records)
		{
			var printOptions = worksheet.PrintOptions;

			var pageSetup = new BrtPageSetup
			{
				NoColor = printOptions.PrintBlackWhite,
				Draft = printOptions.DraftQuality,
				UsePage = printOptions.UseStartPageNumber,
				Landscape = !printOptions.Portrait,
				Notes = printOptions.PrintCellNotes,
				EndNotes = printOptions.PrintNotesSheetEnd,
				LeftToRight = printOptions.PrintPagesInRows,
				Scale = (uint)printOptions.AutomaticPageBreakScalingFactor,
				PaperSize = (uint)printOptions.paperSize.GetValueOrDefault(),
			};

			if (printOptions.startPageNumber != null)
				pageSetup.PageStart = printOptions.StartPageNumber;

			pageSetup.FitWidth = (uint)printOptions.FitWorksheetWidthToPages;
			pageSetup.FitHeight = (uint)printOptions.FitWorksheetHeightToPages;
			pageSetup.HorizontalResolution = (uint)printOptions.PrintResolution;
			pageSetup.VerticalResolution = (uint)printOptions.VerticalPrintResolution;
			pageSetup.Copies = (uint)printOptions.NumberOfCopies;

			if (printOptions.devMode != null)
			{
				// Create relative path in order to keep it relative in output documents
				var printSettingsPartPath = PackageContext.GetRelativePrinterSettingsPartPath(PartPath, printOptions.devMode);
				pageSetup.RelId = Relationships.GetOrAdd(SpreadsheetTransitionalPartTypes.PrinterSettings.SourceRelationship, printSettingsPartPath);
			}

			records.Add(pageSetup);
		}

		/// <summary>
		/// Chart-sheet page setup has no notes, scaling, fit or page order fields, and its start
		/// page is cast to short.
		/// </summary>
		private void WriteChartsheetPageSetup(IList<Records.Record> records)
		{
			var printOptions = worksheet.PrintOptions;

			var pageSetup = new BrtCsPageSetup
			{
				NoColor = printOptions.PrintBlackWhite,
				Draft = printOptions.DraftQuality,
				UsePage = printOptions.UseStartPageNumber,
				Landscape = !printOptions.Portrait,
				PaperSize = (uint)printOptions.paperSize.GetValueOrDefault(),
			};

			if (printOptions.startPageNumber != null)
				pageSetup.PageStart = (short)printOptions.StartPageNumber;

			pageSetup.HorizontalResolution = (uint)printOptions.PrintResolution;
			pageSetup.VerticalResolution = (uint)printOptions.VerticalPrintResolution;
			pageSetup.Copies = (uint)printOptions.NumberOfCopies;

			if (printOptions.devMode != null)
			{
				// Create relative path in order to keep it relative in output documents
				var printSettingsPartPath = PackageContext.GetRelativePrinterSettingsPartPath(PartPath, printOptions.devMode);
				pageSetup.RelId = Relationships.GetOrAdd(SpreadsheetTransitionalPartTypes.PrinterSettings.SourceRelationship, printSettingsPartPath);
			}

			records.Add(pageSetup);
		}

		/// <summary>
		/// Writes the header/footer block only when the sheet has headers or footers. The default,
		/// even and first pages each add their header and footer text only when present and not
		/// empty.
		/// </summary>
		private void WriteHeaderFooter(IList<Records.Record> records)
		{
			if (worksheet.HasHeadersFooters)
			{
				var headerFooter = worksheet.HeadersFooters;
				var beginHeaderFooter = new BrtBeginHeaderFooter();

				beginHeaderFooter.AlignMargins = headerFooter.AlignWithMargins;
				beginHeaderFooter.ScaleWithDoc = headerFooter.ScaleWithDoc;
				beginHeaderFooter.DifferentFirst = headerFooter.HasFirstPage;
				beginHeaderFooter.DifferentOddEven = headerFooter.HasEvenPage;

				if (headerFooter.HasDefaultPage && !headerFooter.DefaultPage.IsEmpty)
				{
					var headerFooterPage = headerFooter.DefaultPage;
					if (headerFooterPage.HasHeader)
						beginHeaderFooter.Header = headerFooterPage.Header.GetContent();
					if (headerFooterPage.HasFooter)
						beginHeaderFooter.Footer = headerFooterPage.Footer.GetContent();
				}

				if (headerFooter.HasEvenPage && !headerFooter.EvenPage.IsEmpty)
				{
					var headerFooterPage = headerFooter.EvenPage;
					if (headerFooterPage.HasHeader)
						beginHeaderFooter.HeaderEven = headerFooterPage.Header.GetContent();
					if (headerFooterPage.HasFooter)
						beginHeaderFooter.FooterEven = headerFooterPage.Footer.GetContent();
				}

				if (headerFooter.HasFirstPage && !headerFooter.FirstPage.IsEmpty)
				{
					var headerFooterPage = headerFooter.FirstPage;
					if (headerFooterPage.HasHeader)
						beginHeaderFooter.HeaderFirst = headerFooterPage.Header.GetContent();
					if (headerFooterPage.HasFooter)
						beginHeaderFooter.FooterFirst = headerFooterPage.Footer.GetContent();
				}

				records.Add(beginHeaderFooter);
				records.Add(new BrtEndHeaderFooter());
			}
		}

		/// <summary>
		/// Writes row breaks, then column breaks, each in its own block only when breaks exist.
		/// Each block counts all its breaks as manual.
		/// </summary>
		private void WriteWorksheetPageBreaks(IList<Records.Record> records)
		{
			var rowBreaks = worksheet.HorizontalPageBreaks;
			if (rowBreaks.Count > 0)
			{
				records.Add(new BrtBeginRwBrk { Count = (uint)rowBreaks.Count, ManualCount = (uint)rowBreaks.Count });

				foreach (var brk in rowBreaks)
				{
					WriteWorksheetPageBreak(records, brk);
				}

				records.Add(new BrtEndRwBrk());
			}

			var colBreaks = worksheet.VerticalPageBreaks;
			if (colBreaks.Count > 0)
			{
				records.Add(new BrtBeginColBrk { Count = (uint)colBreaks.Count, ManualCount = (uint)colBreaks.Count });

				foreach (var brk in colBreaks)
				{
					WriteWorksheetPageBreak(records, brk);
				}

				records.Add(new BrtEndColBrk());
			}
		}

		private void WriteWorksheetPageBreak(IList<Records.Record> records, PageBreak pageBreak)
		{
			records.Add(new BrtBrk
			{
				RowColumn = (uint)pageBreak.BreakIndex,
				RowColumnStart = (uint)pageBreak.FirstLimit,
				RowColumnEnd = (uint)pageBreak.LastLimit,
				Manual = 1
			});
		}

		/// <summary>
		/// The drawing writer writes the drawing part and returns its path, or null when there is
		/// none; the record links to it by a relationship relative to this part.
		/// </summary>
		private void WriteDrawing(IList<Records.Record> records)
		{
			var drawingPartPath = DrawingWriter.Write(PackageContext, worksheet);

			if (drawingPartPath != null)
			{
				var drawingRelationshipId = Relationships.GetOrAdd(
					SpreadsheetTransitionalPartTypes.Drawings.SourceRelationship, PackagePathHelper.GetRelativePath(this.PartPath, drawingPartPath));
				records.Add(new BrtDrawing { RelId = drawingRelationshipId });
			}
		}

		private void WriteLegacyDrawing(IList<Records.Record> records)
		{
			// Writes the VML part used for legacy drawing content and links it when one is
			// produced.
			var vmlPartPath = VmlDrawingWriter.WriteLegacyDrawing(PackageContext, worksheet);

			if (vmlPartPath != null)
			{
				var vmlDrawingRelationshipId = Relationships.GetOrAdd(
					OpenXmlTransitionalPartTypes.VmlDrawing.SourceRelationship, PackagePathHelper.GetRelativePath(this.PartPath, vmlPartPath), false);
				records.Add(new BrtLegacyDrawing { RelId = vmlDrawingRelationshipId });
			}

			// The comments part is built from the positions and authors collected during the cell
			// data step.
			var commentPartPath = BinaryCommentWriter.Write(PackageContext, worksheet);

			if (commentPartPath != null)
			{
				// The author list is cleared once this sheet's comments part is written, so the
				// next sheet collects its own authors.
				PackageContext.CommentAuthorList.Clear();

				// Comments get only a relationship from this part; no record in the sheet points
				// to them.
				Relationships.GetOrAdd(
					SpreadsheetBinaryPartTypes.Comments.SourceRelationship, PackagePathHelper.GetRelativePath(this.PartPath, commentPartPath), false);
			}
		}

		/// <summary>
		/// Writes the VML part for header and footer pictures and links it with its own record when
		/// one is produced.
		/// </summary>
		private void WriteLegacyDrawingHF(IList<Records.Record> records)
		{
			var vmlPartPath = VmlDrawingWriter.WriteLegacyDrawingHF(PackageContext, worksheet);

			if (vmlPartPath != null)
			{
				var vmlInHeaderRelationshipId = Relationships.GetOrAdd(
					OpenXmlTransitionalPartTypes.VmlDrawing.SourceRelationship, PackagePathHelper.GetRelativePath(this.PartPath, vmlPartPath), false);
				records.Add(new BrtLegacyDrawingHF { RelId = vmlInHeaderRelationshipId });
			}
		}

		private void WriteBackgroundPicture(IList<Records.Record> records)
		{
			// A background picture is linked as an image part whose path, relative to this part,
			// comes from the write context.
			if (worksheet.BackgroundPictureStream != null)
			{
				var backgroundPicRelationshipId = Relationships.GetOrAdd(
					OpenXmlTransitionalPartTypes.Image.SourceRelationship,
					PackageContext.GetRelativeImagePartPath(PartPath, worksheet.BackgroundPictureImageSource));
				records.Add(new BrtBkHim { RelId = backgroundPicRelationshipId });
			}
		}

		#endregion
	}
}
