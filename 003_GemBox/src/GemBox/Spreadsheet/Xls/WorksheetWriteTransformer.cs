/*
 * Copies one worksheet of the in-memory spreadsheet model into an NPOI HSSF sheet so it can be
 * saved as XLS. The static Transfer entry builds a one-use instance and runs a fixed sequence:
 * rows and their cells first, then columns, merged ranges, array formulas, conditional formatting,
 * data validation, headers and footers, panes, page breaks, pictures, print and view options,
 * visibility, protection, active state, code name and tab color. Cell writing puts off two cases:
 * merged cells are filled later from their range, and array or data-table formula cells are
 * collected in a set and written once every row exists. Styles, fonts and colors go through the
 * shared write context, and one drawing patriarch per sheet receives both comments and pictures.
 * When the context carries preservation data, rows and cells past what the model holds are removed
 * and stored formulas are put back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using External.NPOI.HSSF.UserModel;
using CellType = External.NPOI.SS.UserModel.CellType;

namespace GemBox.Spreadsheet.Xls
{
	/// <summary>
	/// Instances are created only through the static Transfer method and used for a single pass
	/// over one sheet pair, so the fields below describe that one pair.
	/// </summary>
	internal class WorksheetWriteTransformer
	{
		private readonly ExcelWorksheet sourceSheet;
		private readonly HSSFSheet targetSheet;

		private readonly XlsWriteContext writeContext;
		private readonly StyleWriteTransformer styleTransformer;

		/// <summary>
		/// Filled by TransferCell while rows are written and read by TransferArrayFormulas
		/// afterwards; an array formula spans several target cells, so it can only be set once all
		/// rows and cells have been created.
		/// </summary>
		private readonly ICollection<ExcelCell> arrayFormulaCells = new HashSet<ExcelCell>();

		/// <summary>
		/// One patriarch for the whole sheet, created in the constructor; TransferComment and
		/// TransferPictures both add their shapes to it.
		/// </summary>
		private readonly HSSFPatriarch hssfDrawing;
		/// <summary>
		/// Factory for rich text strings, client anchors and hyperlinks that belong to the target
		/// workbook.
		/// </summary>
		private readonly HSSFCreationHelper creationHelper;

		/// <summary>
		/// The style transformer is taken from the write context, so cell, row and column styles
		/// are shared across every sheet written with the same context.
		/// </summary>
		private WorksheetWriteTransformer(ExcelWorksheet sourceSheet, HSSFSheet targetSheet, XlsWriteContext writeContext)
		{
			this.sourceSheet = sourceSheet;
			this.targetSheet = targetSheet;
			this.writeContext = writeContext;
			styleTransformer = writeContext.StyleTransformer;
			hssfDrawing = (HSSFPatriarch) targetSheet.CreateDrawingPatriarch();
			creationHelper = (HSSFCreationHelper) targetSheet.Workbook.GetCreationHelper();
		}

		public static void Transfer(ExcelWorksheet sourceSheet, HSSFSheet targetSheet, XlsWriteContext writeContext)
		{
			new WorksheetWriteTransformer(sourceSheet, targetSheet, writeContext).Transfer();
		}

		/// <summary>
		/// The order matters: TransferMergedRanges and TransferArrayFormulas look up rows and cells
		/// that TransferRows has already created, and merged anchors and array cells are skipped
		/// during the row pass so that those two steps can fill them.
		/// </summary>
		private void Transfer()
		{
			TransferRows();
			TransferColumns();
			TransferMergedRanges();
			TransferArrayFormulas();
			new ConditionalFormattingWriteTransformer(sourceSheet, targetSheet, writeContext).Transfer();
			new DataValidationWriteTransformer(sourceSheet, targetSheet, writeContext).Transfer();
			TransferHeaderFooters();
			TransferPanes();
			TransferPageBreaks();
			TransferPictures();
			TransferPrintOptions();
			TransferViewOptions();
			TransferVisibility();
			TransferProtection();
			TransferActiveSheet();
			TransferCodeName();
			TransferTabColor();
		}

        private void TransferRows()
		{
			// The default row height is written only when the source sheet reports a custom one;
			// otherwise the target keeps its own default.
			if (sourceSheet.HasCustomRowHeight())
				targetSheet.DefaultRowHeight = (short) sourceSheet.DefaultRowHeight;

			var rowCount = sourceSheet.Rows.Count;
			// A sheet with more rows than the XLS save options allow fails the whole save with an
			// exception whose message has the row count between two resource labels.
			if (rowCount > XlsSaveOptions.GetCachedInstance().MaxRows)
				throw new SpreadsheetException(ResourceStrings.GetLabel(-535157470) + rowCount + ResourceStrings.GetLabel(-535157608));

			// When the parent's MaxRowCount minus MaxFreeRowCount equals 150 and trial mode is
			// off, only the first 150 rows are written; every later step that takes rowCount
			// (outlines, collapse flags) uses the reduced count too.
			if (sourceSheet.Parent.MaxRowCount - sourceSheet.Parent.MaxFreeRowCount == 150 && rowCount > 150 && !writeContext.IsTrialMode)
				rowCount = 150;

			// The target sheet is cleared so that every row is rebuilt from the model and its
			// index matches the source row index.
			targetSheet.RemoveAllRows();

			int i;
			for (i = 0; i < rowCount; i++)
			{
				var row = sourceSheet.Rows[i];
				var sxlsRow = targetSheet.CreateRow(i);
				TransferRow(row, (HSSFRow) sxlsRow);
			}

			// With preservation the target may hold rows from the loaded file past the written
			// range; those are removed so that rows deleted in the model do not reappear in the
			// saved file.
			if (writeContext.WithPreservation && rowCount < targetSheet.LastRowNum + 1)
			{
				for (var j = rowCount; j < targetSheet.LastRowNum; j++)
				{
					var sxlsRow = targetSheet.GetRow(j);
					if (sxlsRow != null)
						targetSheet.RemoveRow(sxlsRow);
				}
			}

			// Outlines are grouped before collapse flags are set, since a collapse flag applies to
			// a group that must already exist.
			TransferOutlines(sourceSheet.Rows, rowCount);
			TransferCollapsed(sourceSheet.Rows, rowCount);
		}

		private void TransferColumns()
		{
			// Column settings are rebuilt from scratch, like rows, before widths and styles are
			// applied.
			targetSheet.RemoveAllColumns();
			int i;
			int defaultWidth;
			bool isStandardGeneralFormat;
			// The second out value (i) is the standard width, used only when the columns have the
			// standard general format; otherwise StandardWidth is set to -1.
			sourceSheet.GetColumnsDefaultAttributes(out defaultWidth, out i, out isStandardGeneralFormat);

			targetSheet.StandardWidth = isStandardGeneralFormat ? i : -1;
			// A negative default width falls back to 8 and any other value is kept; for example -1
			// gives 8 and 12 gives 12.
			targetSheet.DefaultColumnWidth = (defaultWidth >= 0 && defaultWidth != 8) ? defaultWidth : 8;

			int j;
			ExcelColumn column;
			// Each column is written at its own Index rather than the loop position, so the
			// column's index decides where its width, hidden flag and style land.
			for (j = 0; j < sourceSheet.Columns.Count; j++)
			{
				column = sourceSheet.Columns[j];
				TransferColumn(column, column.Index);
			}

			// Default column settings, when present, fill every column index past the explicit
			// ones (see TransferDefaultColumn).
			if (sourceSheet.Columns.GetDefaultColumn() != null)
				TransferDefaultColumn(sourceSheet.Columns.GetDefaultColumn());

			// Columns scan up to the XLS column limit rather than Columns.Count, so groups and
			// collapse flags are read from that many column entries.
			TransferOutlines(sourceSheet.Columns, XlsSaveOptions.GetCachedInstance().MaxColumns);
			TransferCollapsed(sourceSheet.Columns, XlsSaveOptions.GetCachedInstance().MaxColumns);
		}

		private void TransferRow(ExcelRow sourceRow, HSSFRow targetRow)
		{
			// Heights are capped at short.MaxValue before the cast, so an oversized height is
			// written as the largest short instead of wrapping to a negative value.
			if (!sourceRow.IsHeightDefault)
				targetRow.Height = (short) Math.Min(sourceRow.Height, short.MaxValue);

			// A row style is written only when the row has its own format, so unformatted rows
			// carry no style reference.
			if (!sourceRow.GetCellFormat().IsEmpty())
				targetRow.RowStyle = styleTransformer.GetStandardStyle(sourceRow.GetCellFormat());

			// A hidden row becomes a zero-height row in the HSSF model; its stored height is still
			// written above.
			if (sourceRow.Hidden)
				targetRow.ZeroHeight = true;

			TransferCells(sourceRow, targetRow);
		}

		private void TransferColumn(ExcelColumn sourceColumn, int index)
		{
			// Same short.MaxValue cap as row heights, so a very wide column is written at the
			// largest width rather than wrapping.
			if (!sourceColumn.IsWidthDefault)
				targetSheet.SetColumnWidth(index, (short) Math.Min(sourceColumn.Width, short.MaxValue));

			if (sourceColumn.Hidden)
				targetSheet.SetColumnHidden(index, true);

			if (!sourceColumn.GetCellFormat().IsEmpty())
				targetSheet.SetDefaultColumnStyle(index, styleTransformer.GetStandardStyle(sourceColumn.GetCellFormat()));
		}

		/// <summary>
		/// Applies the same width, hidden flag and style to each column index from Columns.Count up
		/// to and including 256; for example with 10 explicit columns, indexes 10 through 256 are
		/// set.
		/// </summary>
		private void TransferDefaultColumn(DefaultColumnSettings sourceColumn)
		{
			for (var index = sourceSheet.Columns.Count; index <= 256; index++)
			{
				if (!sourceColumn.IsDefaultWidth())
					targetSheet.SetColumnWidth(index, (short) Math.Min(sourceColumn.GetWidth(sourceSheet), short.MaxValue));

				if (sourceColumn.IsHidden())
					targetSheet.SetColumnHidden(index, true);

				// The null-conditional check means a missing format and an empty format both leave
				// the column without a style.
				if (sourceColumn.GetCellFormat()?.IsEmpty() == false)
					targetSheet.SetDefaultColumnStyle(index, styleTransformer.GetStandardStyle(sourceColumn.GetCellFormat()));
			}
		}

		/// <summary>
		/// Sets the collapsed flag on the target group for each row or column marked collapsed
		/// among the first rowColumnCount entries; the runtime type of each entry picks between row
		/// and column grouping.
		/// </summary>
		private void TransferCollapsed<T>(ExcelRowColumnCollectionBase<T> rowColumns, int rowColumnCount) where T : ExcelColumnRowBase
		{
			for (var i = 0; i < rowColumnCount; i++)
			{
				var section = rowColumns[i];
				if (section.Collapsed)
				{
					if (section is ExcelRow)
						targetSheet.SetRowGroupCollapsed(section.Index, true);
					else
						targetSheet.SetColumnGroupCollapsed(section.Index, true);
				}
			}
		}

		/// <summary>
		/// Starts a group wherever the outline level rises compared with the previous entry and
		/// lets CloseCurrentGroup find its end. Example with levels 0,1,1,2,0: at index 1 a level-1
		/// group is closed at index 3, and at index 3 a level-2 group covers only index 3; nesting
		/// comes from groups overlapping.
		/// </summary>
		private void TransferOutlines<T>(ExcelRowColumnCollectionBase<T> rowColumns, int rowColumnCount) where T : ExcelColumnRowBase
		{
			var previousOutlineLevel = 0;
			for (var i = 0; i < rowColumnCount; i++)
			{
				var section = rowColumns[i];
				var outlineLevel = section.OutlineLevel;
				if (outlineLevel > previousOutlineLevel)
					CloseCurrentGroup(outlineLevel, i, rowColumnCount, rowColumns);

				previousOutlineLevel = outlineLevel;
			}
		}

		/// <summary>
		/// Scans forward from the start for the first entry whose level drops below levelToClose
		/// and groups up to the entry before it; if no such entry exists, the group runs to the
		/// last scanned index (rowColumnCount - 1).
		/// </summary>
		private void CloseCurrentGroup<T>(int levelToClose, int startRowColumnIndex, int rowColumnCount, ExcelRowColumnCollectionBase<T> rowColumns) where T : ExcelColumnRowBase
		{
			for (var i = startRowColumnIndex + 1; i < rowColumnCount; i++)
			{
				var section = rowColumns[i];
				if (section.OutlineLevel < levelToClose)
				{
					Group(startRowColumnIndex, i - 1, rowColumns is ExcelRowCollection);
					return;
				}
			}

			Group(startRowColumnIndex, rowColumnCount - 1, rowColumns is ExcelRowCollection);
		}

		/// <summary>
		/// Thin switch so the outline code above can serve both rows and columns.
		/// </summary>
		private void Group(int startIndex, int endIndex, bool groupRows)
		{
			if (groupRows)
				targetSheet.GroupRow(startIndex, endIndex);
			else
				targetSheet.GroupColumn(startIndex, endIndex);
		}

		private void TransferCells(ExcelRow sourceRow, HSSFRow targetRow)
		{
			int i;
			var allocatedCellCount = sourceRow.AllocatedCells.Count;
			// A row with more allocated cells than the XLS column limit fails the save, with the
			// cell count placed between two resource labels in the message.
			if (allocatedCellCount > XlsSaveOptions.GetCachedInstance().MaxColumns)
				throw new SpreadsheetException(ResourceStrings.GetLabel(-535157612) + allocatedCellCount + ResourceStrings.GetLabel(-535157557));

			// Target cells are created for every allocated index, including cells that
			// TransferCell then leaves empty, so later passes (merged anchors, array formulas) can
			// look them up by position.
			for (i = 0; i < allocatedCellCount; i++)
			{
				var sourceCell = sourceRow.Cells[i];
				var sxlsCell = targetRow.CreateCell(i);
				TransferCell(sourceCell, (HSSFCell) sxlsCell);
			}

			// With preservation, cells from the loaded file past the allocated count are removed
			// so that cleared cells do not keep old content.
			if (writeContext.WithPreservation && allocatedCellCount < targetRow.LastCellNum + 1)
			{
				for (var j = allocatedCellCount; j < targetRow.LastCellNum; j++)
				{
					var sxlsRow = targetRow.GetCell(j);
					if (sxlsRow != null)
						targetRow.RemoveCell(sxlsRow);
				}
			}
		}

		/// <summary>
		/// Cells inside a merged range get nothing here because TransferMergedRanges writes the
		/// anchor for the whole range; array and data-table formula cells are only recorded and are
		/// written in TransferArrayFormulas.
		/// </summary>
		private void TransferCell(ExcelCell sourceCell, HSSFCell targetCell)
		{
			var sourceFormulaType = sourceCell.FormulaType;
			if (sourceCell.MergedRange != null)
				return;

			if (sourceFormulaType == FormulaType.ArrayFormula || sourceFormulaType == FormulaType.DataTableFormula)
			{
				arrayFormulaCells.Add(sourceCell);
				return;
			}

			// Value is set before the formula so that a formula cell written later ends up with
			// the formula and its cached value; the style comes last and does not depend on the
			// value already written.
			TransferValue(sourceCell, targetCell);
			TransferComment(sourceCell, targetCell);
			TransferFormula(sourceCell, targetCell);
			TransferHyperlink(sourceCell, targetCell);
			TransferStyle(sourceCell, targetCell);
		}

		private void TransferValue(AbstractRange sourceAbstractRange, HSSFCell targetCell)
		{
			// Stored text runs are written as a rich text string so that per-run fonts survive;
			// every other value goes through the type switch below.
			if (sourceAbstractRange.StoredValue is TextRuns)
				targetCell.SetCellValue((RichTextValue) TransformRichTextString(sourceAbstractRange));
			else
			{
				var value = sourceAbstractRange.Value;

				// Outside extended mode, any non-null value on a sheet with index above 4, or
				// whose range starts at row 150 or later, goes through the context counter; when
				// DecrementFreeModeSeedBefore returns zero or less the counter is set back to 20
				// and XlsWriteContext.TRIAL is written in place of the value.
				if (!SpreadsheetInfo.IsExtended && (sourceSheet.Index > 4 || sourceAbstractRange.ToCellRange().FirstRowIndex >= 150)
					&& value != null && writeContext.DecrementFreeModeSeedBefore() <= 0)
				{
					writeContext.FreeModeSeed = 20;
					targetCell.SetCellValue(XlsWriteContext.TRIAL);
					return;
				}

				// Type.GetTypeCode returns TypeCode.Empty for a null type, so null values reach
				// the Empty case below.
				switch (Type.GetTypeCode(value?.GetType()))
				{
					case TypeCode.Boolean:
						targetCell.SetCellValue((bool) value);
						break;
					case TypeCode.Int16:
						targetCell.SetCellValue((short) value);
						break;
					case TypeCode.Byte:
						targetCell.SetCellValue((byte) value);
						break;
					case TypeCode.Int32:
						targetCell.SetCellValue((int) value);
						break;
					case TypeCode.Int64:
						targetCell.SetCellValue((long) value);
						break;
					case TypeCode.Single:
						targetCell.SetCellValue((float) value);
						break;
					case TypeCode.Double:
						targetCell.SetCellValue((double) value);
						break;
					case TypeCode.DateTime:
						// Dates are stored as encoded serial numbers, and the workbook's 1904 date
						// system flag decides which epoch is used.
						targetCell.SetCellValue(Utilities.GetEncodedDateTime((DateTime) value, sourceSheet.Parent.Use1904DateSystem));
						break;
					case TypeCode.Decimal:
						// Decimal has no HSSF setter, so it is narrowed to double and may lose
						// precision beyond double range.
						targetCell.SetCellValue((double) (decimal) value);
						break;
					case TypeCode.Char:
						targetCell.SetCellValue(value.ToString());
						break;
					case TypeCode.String:
						targetCell.SetCellValue((string) value);
						break;
					case TypeCode.Empty:
						// With preservation, a cell that has a stored formula in the preservation
						// data is left untouched here so TransferFormula can put back the stored
						// formula record.
						if (writeContext.WithPreservation
							&& writeContext.PreservationData.HasPreservedFormula(sourceSheet, sourceAbstractRange.Name))
						{
							break;
						}
						targetCell.SetCellValue((RichTextValue) null);
						break;
					default:
						targetCell.SetCellValue(value.ToString());
						break;
				}
			}
		}

		/// <summary>
		/// Builds one HSSF string from the full text and then applies each run's font over the
		/// character span that run covers, tracked by a running start index. Example: runs "Ab"
		/// (bold) and "cde" (no font) give a bold span 0–2; the second run only moves the index to
		/// 5.
		/// </summary>
		private HSSFRichTextString TransformRichTextString(IRichTextHolder formattedStringProvider)
		{
			var hssfRichTextString = (HSSFRichTextString) creationHelper.CreateRichTextString(formattedStringProvider.GetTextRuns().GetText());
			var startIndex = 0;
			foreach (FontSpec characters in formattedStringProvider.GetTextRuns())
			{
				if (characters.HasFont())
					hssfRichTextString.ApplyFont(startIndex, startIndex + characters.GetName().Length, (IFontProperties) styleTransformer.TransformFont(characters.GetFont().GetFontData()));

				startIndex += characters.GetName().Length;
			}

			return hssfRichTextString;
		}

		private void TransferComment(AbstractRange sourceRange, HSSFCell targetCell)
		{
			var comment = sourceRange.Comment;
			// Ranges without a comment produce no drawing shape.
			if (!comment.Exists)
				return;

			var anchor = (HSSFClientAnchor) creationHelper.CreateClientAnchor();
			// With neither corner set, the box is placed two to four columns right of the range's
			// last column and six rows down from its first row; for a cell in column 3, row 5, the
			// box spans columns 5 to 7 and rows 5 to 11.
			if (comment.TopLeftCell == null && comment.BottomRightCell == null)
			{
				if (sourceRange is CellRange cr)
				{
					anchor.Col1 = cr.LastColumnIndex + 2;
					anchor.Row1 = cr.FirstRowIndex;
					anchor.Col2 = cr.LastColumnIndex + 4;
					anchor.Row2 = cr.FirstRowIndex + 6;
				}
				else if (sourceRange is ExcelCell cell)
				{
					anchor.Col1 = cell.Column.Index + 2;
					anchor.Row1 = cell.Row.Index;
					anchor.Col2 = cell.Column.Index + 4;
					anchor.Row2 = cell.Row.Index + 6;
				}
			}
			else if (comment.TopLeftCell != null)
			{
				anchor.Col1 = comment.TopLeftCell.Column.Index;
				// Corner offsets are kept in EMU in the model and converted to twips for the HSSF
				// anchor.
				anchor.Dx1 = (int) LengthUnitConverter.Convert(comment.TopLeftCell.ColumnOffset, LengthUnit.Emu, LengthUnit.Twip);
				anchor.Row1 = comment.TopLeftCell.Row.Index;
				anchor.Dy1 = (int) LengthUnitConverter.Convert(comment.TopLeftCell.RowOffset, LengthUnit.Emu, LengthUnit.Twip);
			}
			if (comment.BottomRightCell != null)
			{
				anchor.Col2 = comment.BottomRightCell.Column.Index;
				anchor.Dx2 = (int) LengthUnitConverter.Convert(comment.BottomRightCell.ColumnOffset, LengthUnit.Emu, LengthUnit.Twip);
				anchor.Row2 = comment.BottomRightCell.Row.Index;
				anchor.Dy2 = (int) LengthUnitConverter.Convert(comment.BottomRightCell.RowOffset, LengthUnit.Emu, LengthUnit.Twip);
			}

			var cellComment = (HSSFComment) hssfDrawing.CreateCellComment(anchor);
			// Plain text is set first; when the comment has text runs, it is replaced by the rich
			// version so run fonts are kept.
			cellComment.String = new HSSFRichTextString(comment.Text);
			if (((IRichTextHolder) comment).GetTextRuns() != null)
				cellComment.String = TransformRichTextString(comment);
			cellComment.Anchor = anchor;
			cellComment.Author = comment.Author;
			cellComment.Visible = comment.IsVisible;

			// The comment shape is created in the patriarch and then linked to the cell; both
			// steps are needed for the note to show on the cell.
			targetCell.CellComment = cellComment;
		}

		private void TransferFormula(AbstractRange sourceRange, HSSFCell targetCell)
		{
			var sourceFormula = sourceRange.Formula;
			// The model formula is converted to NPOI syntax and written together with the model's
			// current value as the cached result.
			if (sourceFormula != null)
				SetFormula(targetCell, XlsHelpers.TransformToPoiFormula(sourceFormula), sourceRange.Value);
			else if (writeContext.WithPreservation && targetCell.CellType == CellType.Formula)
			{
				if (writeContext.PreservationData.HasPreservedFormula(sourceSheet, sourceRange.Name))
					targetCell.CellValueRecord = writeContext.PreservationData.GetPreservedFormula(sourceSheet, sourceRange.Name);
				else
					SetFormula(targetCell, null, null);
			}
		}

		/// <summary>
		/// A cell still in an array-formula group is first removed from that group so it can take a
		/// single-cell formula.
		/// </summary>
		private void SetFormula(HSSFCell targetCell, string formula, object cachedValue)
		{
			if (targetCell.IsPartOfArrayFormulaGroup)
				targetSheet.RemoveArrayFormula(targetCell);

			try
			{
				targetCell.CellFormula = formula;
				SetCachedFormulaValue(targetCell, cachedValue);
			}
			catch (ParseException3)
			{
				targetCell.CellFormula = "0";
			}
		}

		/// <summary>
		/// Writes the value shown for a formula before the file is recalculated. All numeric types
		/// are converted to double with the invariant culture, dates are encoded like plain values,
		/// and null leaves the cached result unset.
		/// </summary>
		private void SetCachedFormulaValue(HSSFCell targetCell, object value)
		{
			switch (Type.GetTypeCode(value?.GetType()))
			{
				case TypeCode.Boolean:
					targetCell.SetCachedFormulaValue((bool) value); break;
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					targetCell.SetCachedFormulaValue(Convert.ToDouble(value, CultureInfo.InvariantCulture)); break;
				case TypeCode.DateTime:
					targetCell.SetCachedFormulaValue(Utilities.GetEncodedDateTime((DateTime) value, sourceSheet.Parent.Use1904DateSystem)); break;
				case TypeCode.Char:
					targetCell.SetCachedFormulaValue(value.ToString()); break;
				case TypeCode.String:
					targetCell.SetCachedFormulaValue((string) value); break;
				case TypeCode.Empty:
					break;
				default:
					targetCell.SetCachedFormulaValue(value.ToString()); break;
			}
		}

		/// <summary>
		/// A single cell's hyperlink covers just its own row and column.
		/// </summary>
		private void TransferHyperlink(ExcelCell sourceCell, HSSFCell targetCell)
		{
			TransferHyperlink(sourceCell, targetCell, sourceCell.Row.Index, sourceCell.Row.Index, sourceCell.Column.Index, sourceCell.Column.Index);
		}

		/// <summary>
		/// A merged range's hyperlink covers the full range, so every cell of the merge is
		/// clickable.
		/// </summary>
		private void TransferHyperlink(CellValueRange sourceMergedRange, HSSFCell targetCell)
		{
			TransferHyperlink(sourceMergedRange, targetCell, sourceMergedRange.FirstRowIndex, sourceMergedRange.LastRowIndex, sourceMergedRange.FirstColumnIndex, sourceMergedRange.LastColumnIndex);
		}

		private void TransferHyperlink(AbstractRange sourceRange, HSSFCell targetCell, int firstRow, int lastRow, int firstColumn, int lastColumn)
		{
			var spreadsheetHyperlink = sourceRange.Hyperlink;
			// Ranges without a hyperlink get no HSSF hyperlink record.
			if (!spreadsheetHyperlink.Exists)
				return;

			var hyperlink = (HSSFHyperlink) creationHelper.CreateHyperlink(TransformHyperlinkType(spreadsheetHyperlink));
			hyperlink.FirstRow = firstRow;
			hyperlink.LastRow = lastRow;
			hyperlink.FirstColumn = firstColumn;
			hyperlink.LastColumn = lastColumn;
			targetCell.Hyperlink = hyperlink;

			// ToolTip and Location are copied only when non-empty, so an empty value leaves the
			// HSSF default in place.
			if (!string.IsNullOrEmpty(spreadsheetHyperlink.ToolTip))
				hyperlink.Label = spreadsheetHyperlink.ToolTip;

			if (!string.IsNullOrEmpty(spreadsheetHyperlink.Location))
				hyperlink.Address = spreadsheetHyperlink.Location;
		}

		/// <summary>
		/// Non-external links are document links; external ones whose location starts with
		/// "mailto:" in any letter case are email links, and all others are URL links.
		/// </summary>
		private static LinkTargetKind TransformHyperlinkType(SpreadsheetHyperlink spreadsheetHyperlink)
		{
			if (!spreadsheetHyperlink.IsExternal)
				return LinkTargetKind.Document;
			if (spreadsheetHyperlink.Location.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
				return LinkTargetKind.Email;
			return LinkTargetKind.Url;
		}

		private HSSFCellStyle TransferStyle(ExcelCell sourceCell, HSSFCell targetCell)
		{
			return TransferStyle(sourceCell, sourceCell.GetCellFormat(), targetCell);
		}

		/// <summary>
		/// A style is written only when the range's style is not default or its value is a
		/// DateTime, so unstyled non-date cells carry no style. A DateTime with number format
		/// "m/d/yyyy" gets the general date-time style; anything else gets the standard style for
		/// the format. Returning null tells merged-range callers that no style was written.
		/// </summary>
		private HSSFCellStyle TransferStyle(AbstractRange range, StyleOverrides cellFormat, HSSFCell targetCell)
		{
			string standardNumberFormat = "m/d/yyyy";
			if (!range.Style.IsDefault || Type.GetTypeCode(range.Value?.GetType()) == TypeCode.DateTime)
			{
				var standardStyle = Type.GetTypeCode(range.Value?.GetType()) == TypeCode.DateTime && range.Style.NumberFormat == standardNumberFormat
					? styleTransformer.GetGeneralDateTimeStyle(cellFormat)
					: styleTransformer.GetStandardStyle(cellFormat);
				targetCell.CellStyle = standardStyle;
				return standardStyle;
			}

			return null;
		}

		private void TransferMergedRanges()
		{
			// Merged ranges are replayed in insertion order; each anchor cell was created by
			// TransferCells and left empty by TransferCell, so it is filled here with the range's
			// value, comment, formula, hyperlink and style.
			foreach (CellValueRange mergedRange in sourceSheet.GetMergedRanges().InInsertOrder())
			{
				var sxlsMergedRange = XlsHelpers.ToCellRangeAddress(mergedRange);
				targetSheet.AddMergedRegion(sxlsMergedRange);

				var anchorCell = (HSSFCell) targetSheet.GetRow(mergedRange.FirstRowIndex).GetCell(mergedRange.FirstColumnIndex);
				TransferValue(mergedRange, anchorCell);
				TransferComment(mergedRange, anchorCell);
				TransferFormula(mergedRange, anchorCell);
				TransferHyperlink(mergedRange, anchorCell);
				HSSFCellStyle sxlsStyle;
				// A merge starting at A1 takes the style of its top-left cell; every other merge
				// takes the format of its cell range.
				if (mergedRange.FirstRowIndex == 0 && mergedRange.FirstColumnIndex == 0)
					sxlsStyle = TransferStyle(mergedRange[0, 0], anchorCell);
				else
					sxlsStyle = TransferStyle(mergedRange, mergedRange.GetCellsRange().GetCellFormat(), anchorCell);
				AddStyleToCellsInMergedRange(mergedRange, sxlsStyle);
			}
		}

		/// <summary>
		/// Missing rows below the anchor are created first so the loops below can index them. Only the
		/// perimeter is styled: the first row right of the anchor, the whole last row, and the left
		/// and right cells of the middle rows. A null style means nothing was written for the
		/// anchor, so nothing is copied.
		/// </summary>
		private void AddStyleToCellsInMergedRange(CellValueRange mergedRange, HSSFCellStyle style)
		{
			if (style == null)
				return;

			for (int i = mergedRange.FirstRowIndex + 1; i <= mergedRange.LastRowIndex; i++)
			{
				if (targetSheet.GetRow(i) == null)
					targetSheet.CreateRow(i);
			}

			// Example for B2:D4 (rows 1–3, columns 1–3): this loop styles C2 and D2, the next B4
			// to D4, then B3 and D3; the inner cell C3 gets no style.
			for (var i = mergedRange.FirstColumnIndex + 1; i <= mergedRange.LastColumnIndex; i++)
				targetSheet.GetRow(mergedRange.FirstRowIndex).GetCell(i, MissingCellPolicyKind.CREATE_NULL_AS_BLANK).CellStyle = style;

			for (var i = mergedRange.FirstColumnIndex; i <= mergedRange.LastColumnIndex; i++)
				targetSheet.GetRow(mergedRange.LastRowIndex).GetCell(i, MissingCellPolicyKind.CREATE_NULL_AS_BLANK).CellStyle = style;

			for (var i = mergedRange.FirstRowIndex + 1; i < mergedRange.LastRowIndex; i++)
				targetSheet.GetRow(i).GetCell(mergedRange.FirstColumnIndex, MissingCellPolicyKind.CREATE_NULL_AS_BLANK).CellStyle = style;

			for (var i = mergedRange.FirstRowIndex + 1; i < mergedRange.LastRowIndex; i++)
				targetSheet.GetRow(i).GetCell(mergedRange.LastColumnIndex, MissingCellPolicyKind.CREATE_NULL_AS_BLANK).CellStyle = style;
		}

		private void TransferArrayFormulas()
		{
			foreach (var cell in arrayFormulaCells)
			{
				// Ranges with no array formula cells are skipped; otherwise the converted formula
				// is set over the whole range.
				var arrayFormulaRange = cell.ArrayFormulaRange.GetArrayFormulaCells();
				if (arrayFormulaRange == null)
					continue;
				targetSheet.SetArrayFormula(XlsHelpers.TransformToPoiFormula(cell.Formula), XlsHelpers.ToCellRangeAddress(cell.ArrayFormulaRange.GetArrayFormulaCells()));

				// Each cell in the range gets its own cached value from the model; cells whose
				// target row or cell does not exist are skipped.
				foreach (ExcelCell apiCell in cell.ArrayFormulaRange.GetArrayFormulaCells())
				{
					var poiCell = (HSSFCell) targetSheet.GetRow(apiCell.Row.Index)?.GetCell(apiCell.Column.Index);
					if (poiCell != null)
						SetCachedFormulaValue(poiCell, apiCell.Value);
				}
			}
		}

		private void TransferHeaderFooters()
		{
			// Only the default page's header and footer are written, each as its left, center and
			// right section text.
			if (!sourceSheet.HasHeadersFooters)
				return;

			var sourceHeaderFooter = sourceSheet.HeadersFooters.DefaultPage;

			var sourceHeader = sourceHeaderFooter.Header;
			var header = (HSSFHeader) targetSheet.Header;
			header.Center = sourceHeader.CenterSection.Content;
			header.Left = sourceHeader.LeftSection.Content;
			header.Right = sourceHeader.RightSection.Content;

			var sourceFooter = sourceHeaderFooter.Footer;
			var footer = (HSSFFooter) targetSheet.Footer;
			footer.Center = sourceFooter.CenterSection.Content;
			footer.Left = sourceFooter.LeftSection.Content;
			footer.Right = sourceFooter.RightSection.Content;
		}

		private void TransferPanes()
		{
			if (!sourceSheet.HasSplitOrFreezePanes)
				return;

			var worksheetPanes = sourceSheet.Panes;
			// Panes with no top-left cell are not written even when the sheet reports split or
			// freeze panes.
			if (worksheetPanes.TopLeftCell == null)
				return;

			// Split panes also carry the active pane; freeze panes are written with only split
			// positions and the first visible cell.
			if (worksheetPanes.State == PanesState.Split)
			{
				CellRange.PositionToRowColumn(worksheetPanes.TopLeftCell, out var row, out var col);
				// The position of the top-left cell is turned into a row and a column, which are
				// passed to NPOI in column, row order.
				targetSheet.CreateSplitPane((int) worksheetPanes.XSplit, (int) worksheetPanes.YSplit, col, row, TransformActivePane(worksheetPanes.ActivePane));
			}
			else
			{
				CellRange.PositionToRowColumn(worksheetPanes.TopLeftCell, out var row, out var col);
				targetSheet.CreateFreezePane((int) worksheetPanes.XSplit, (int) worksheetPanes.YSplit, col, row);
			}
		}

		private static Corner3 TransformActivePane(PanePosition activePane)
		{
			switch (activePane)
			{
				case PanePosition.BottomRight: return Corner3.LowerRight;
				case PanePosition.TopRight: return Corner3.UpperRight;
				case PanePosition.BottomLeft: return Corner3.LowerLeft;
				case PanePosition.TopLeft: return Corner3.UpperLeft;
				// Pane positions outside the four known corners raise NotSupportedException.
				default: throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Only breaks that span from index 0 to the collection's maximum break index are written,
		/// and each is placed one index earlier; for example a horizontal break at row 10 becomes a
		/// row break after index 9.
		/// </summary>
		private void TransferPageBreaks()
		{
			foreach (var sourceBreakInfo in sourceSheet.HorizontalPageBreaks)
			{
				if (sourceBreakInfo.FirstColumn == 0 && sourceBreakInfo.LastColumn == sourceSheet.HorizontalPageBreaks.GetMaxBreakIndex())
					targetSheet.SetRowBreak(sourceBreakInfo.Row - 1);
			}

			foreach (var sourceBreakInfo in sourceSheet.VerticalPageBreaks)
			{
				if (sourceBreakInfo.FirstRow == 0 && sourceBreakInfo.LastRow == sourceSheet.VerticalPageBreaks.GetMaxBreakIndex())
					targetSheet.SetColumnBreak(sourceBreakInfo.Column - 1);
			}
		}

		private void TransferPictures()
		{
			foreach (var pictureInfo in sourceSheet.Pictures)
			{
				var pictureStream = pictureInfo.PictureStream;
				var pictureFormat = pictureInfo.PictureFormat;
				// SVG pictures are rasterized to PNG first; if rasterizing fails, the picture is
				// left out of the file.
				if (pictureFormat == ExcelPictureFormat.Svg)
				{
					Stream raster = null;
					if (!External.Svg.SvgRenderer.TryRasterize(External.Svg.SvgVersion.Svg11, pictureStream, ref raster, 3, 6, 72f))
						continue;
					pictureStream = (MemoryStream) raster;
					pictureFormat = ExcelPictureFormat.Png;
				}

				// Formats other than JPEG and PNG have no mapping and are dropped without an
				// error.
				var hssfPictureFormat = TransformPictureFormat(pictureFormat);
				if (hssfPictureFormat != null)
				{
					// Picture bytes are added to the workbook and the returned index is what the
					// sheet's picture shape refers to.
					var pictureIndex = writeContext.TargetWorkbook.AddPicture(pictureStream.ToArray(), hssfPictureFormat.Value);
					var position = pictureInfo.Position;
					var anchor = new HSSFClientAnchor
					{
						AnchorType = TransformMode(position.Mode),
						Row1 = position.From.Row.Index,
						Col1 = position.From.Column.Index,
						Row2 = position.To.Row.Index,
						Col2 = position.To.Column.Index,
						Dx1 = CalculatePoiColumnAnchorOffset(position.From),
						Dy1 = CalculatePoiRowAnchorOffset(position.From),
						Dx2 = CalculatePoiColumnAnchorOffset(position.To),
						Dy2 = CalculatePoiRowAnchorOffset(position.To)
					};

					hssfDrawing.CreatePicture(anchor, pictureIndex);
				}
			}
		}

		private static PictureFormat? TransformPictureFormat(ExcelPictureFormat pictureFormat)
		{
			switch (pictureFormat)
			{
				case ExcelPictureFormat.Jpeg: return PictureFormat.JPEG;
				case ExcelPictureFormat.Png: return PictureFormat.PNG;
				default: return null;
			}
		}

		private static AnchorMode TransformMode(PositioningMode sourceMode)
		{
			switch (sourceMode)
			{
				case PositioningMode.FreeFloating: return AnchorMode.DontMoveAndResize;
				case PositioningMode.Move: return AnchorMode.MoveDontResize;
				case PositioningMode.MoveAndSize: return AnchorMode.MoveAndResize;
				// Unknown positioning modes raise NotSupportedException.
				default: throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Turns the anchor's offset into a fraction of its column width scaled by 1024; for
		/// example 720 twips into a 1440-twip column gives 512.
		/// </summary>
		private static int CalculatePoiColumnAnchorOffset(AnchorCell anchorCell)
		{
			var anchorCellOffset = anchorCell.GetColumnOffset(LengthUnit.Twip);
			var anchorCellWidth = anchorCell.Column.GetWidth(LengthUnit.Twip);
			return (int) Math.Round((anchorCellOffset / anchorCellWidth) * 1024d);
		}

		/// <summary>
		/// Same as the column offset but scaled by 255 against the row height; for example 150
		/// twips into a 300-twip row gives 128 after rounding.
		/// </summary>
		private static int CalculatePoiRowAnchorOffset(AnchorCell anchorCell)
		{
			var anchorCellOffset = anchorCell.GetRowOffset(LengthUnit.Twip);
			var anchorCellHeight = anchorCell.Row.GetHeight(LengthUnit.Twip);
			return (int) Math.Round((anchorCellOffset / anchorCellHeight) * 255d);
		}

		private void TransferPrintOptions()
		{
			var targetPrintSetup = (HSSFPrintSetup) targetSheet.PrintSetup;
			var sourcePrintOptions = sourceSheet.PrintOptions;
			targetPrintSetup.Scale = (short) sourcePrintOptions.AutomaticPageBreakScalingFactor;
			targetPrintSetup.Draft = sourcePrintOptions.DraftQuality;
			targetPrintSetup.FitHeight = (short) sourcePrintOptions.FitWorksheetHeightToPages;
			targetPrintSetup.FitWidth = (short) sourcePrintOptions.FitWorksheetWidthToPages;
			targetPrintSetup.Copies = (short) sourcePrintOptions.NumberOfCopies;
			targetPrintSetup.Landscape = !sourcePrintOptions.Portrait;
			targetPrintSetup.NoColor = sourcePrintOptions.PrintBlackWhite;
			targetPrintSetup.Notes = sourcePrintOptions.PrintCellNotes;
			targetPrintSetup.EndNote = sourcePrintOptions.PrintNotesSheetEnd;
			targetPrintSetup.LeftToRight = sourcePrintOptions.PrintPagesInRows;
			targetPrintSetup.HResolution = (short) sourcePrintOptions.PrintResolution;
			targetPrintSetup.VResolution = (short) sourcePrintOptions.VerticalPrintResolution;
			targetPrintSetup.PageStart = (short) sourcePrintOptions.StartPageNumber;
			targetPrintSetup.UsePage = sourcePrintOptions.UseStartPageNumber;
			// Paper types with no mapping leave the target paper size unchanged.
			var paperType = TransformPaperType(sourcePrintOptions.PaperType);
			if (paperType != null)
				targetPrintSetup.PaperSize = (short) paperType.Value;
			targetSheet.SetMargin(MarginKind.BottomMargin, sourcePrintOptions.BottomMargin);
			targetSheet.SetMargin(MarginKind.LeftMargin, sourcePrintOptions.LeftMargin);
			targetSheet.SetMargin(MarginKind.TopMargin, sourcePrintOptions.TopMargin);
			targetSheet.SetMargin(MarginKind.RightMargin, sourcePrintOptions.RightMargin);
			targetSheet.SetMargin(MarginKind.HeaderMargin, sourcePrintOptions.HeaderMargin);
			targetSheet.SetMargin(MarginKind.FooterMargin, sourcePrintOptions.FooterMargin);
			targetSheet.HorizontallyCenter = sourcePrintOptions.HorizontalCentered;
			targetSheet.VerticallyCenter = sourcePrintOptions.VerticalCentered;
			targetSheet.IsPrintGridlines = sourcePrintOptions.PrintGridlines;
			targetSheet.IsPrintRowAndColumnHeadings = sourcePrintOptions.PrintHeadings;
			targetSheet.FitToPage = sourcePrintOptions.FitToPage;
		}

		private static PaperSizeCode? TransformPaperType(PaperType paperType)
		{
			switch (paperType)
			{
				case PaperType.Letter: return PaperSizeCode.Letter;
				case PaperType.Tabloid: return PaperSizeCode.Tabloid;
				case PaperType.Legal: return PaperSizeCode.Legal;
				case PaperType.Executive: return PaperSizeCode.Executive;
				case PaperType.A3: return PaperSizeCode.A3;
				case PaperType.A4: return PaperSizeCode.A4;
				case PaperType.A5: return PaperSizeCode.A5;
				case PaperType.B4: return PaperSizeCode.B4;
				case PaperType.Paper11x17: return PaperSizeCode.PaperF;
				case PaperType.EnvelopeDL: return PaperSizeCode.DLEnvelope;
				case PaperType.EnvelopeC5: return PaperSizeCode.C5Envelope;
				case PaperType.B5: return PaperSizeCode.B5;
				default: return null;
			}
		}

		private void TransferViewOptions()
		{
			var sourceViewOptions = sourceSheet.ViewOptions;
			targetSheet.DisplayFormulas = sourceViewOptions.ShowFormulas;
			targetSheet.DisplayGridlines = sourceViewOptions.ShowGridLines;
			targetSheet.DisplayRowColHeadings = sourceViewOptions.ShowSheetHeaders;
			targetSheet.DisplayZeros = sourceViewOptions.ShowZeroValues;
			targetSheet.IsRightToLeft = sourceViewOptions.ShowColumnsFromRightToLeft;
			targetSheet.RowSumsBelow = sourceViewOptions.OutlineRowButtonsBelow;
			targetSheet.RowSumsRight = sourceViewOptions.OutlineColumnButtonsRight;
			// Zoom is written as a fraction over 100, so a zoom of 75 becomes 75/100.
			targetSheet.SetZoom(sourceViewOptions.Zoom, 100);
			targetSheet.ShowInPane(sourceViewOptions.FirstVisibleRow, sourceViewOptions.FirstVisibleColumn);
			targetSheet.IsPageBreakPreview = sourceViewOptions.ShowInPageBreakPreview;
		}

		private void TransferVisibility()
		{
			// The sheet is hidden by its index in the target workbook, so target sheets are
			// expected to follow the source sheet order.
			writeContext.TargetWorkbook.SetSheetHidden(sourceSheet.Index, TransformVisibility(sourceSheet.Visibility));
		}

		private static Visibility TransformVisibility(SheetVisibility visibility)
		{
			switch (visibility)
			{
				case SheetVisibility.Visible: return Visibility.Visible;
				case SheetVisibility.Hidden: return Visibility.Hidden;
				case SheetVisibility.VeryHidden: return Visibility.VeryHidden;
				default: throw new NotSupportedException();
			}
		}

		private void TransferProtection()
		{
			// A zero hash writes protection without a password; any other hash is written as it
			// is. Whether protection is in force is then set separately from the sheet's Protected
			// flag.
			if (sourceSheet.ProtectionSettings.PasswordHash == 0)
				targetSheet.ProtectSheet((string) null);
			else
				targetSheet.ProtectSheet(sourceSheet.ProtectionSettings.PasswordHash);
			targetSheet.Protect = sourceSheet.Protected;
		}

		private void TransferActiveSheet()
		{
			// Only the parent's active worksheet is marked both active and selected; every other
			// sheet has both flags cleared.
			if (ReferenceEquals(sourceSheet.Parent.Worksheets.ActiveWorksheet, sourceSheet))
			{
				targetSheet.IsActive = true;
				targetSheet.IsSelected = true;
			}
			else
			{
				targetSheet.IsActive = false;
				targetSheet.IsSelected = false;
			}
		}

		private void TransferCodeName()
		{
			// The code name is shortened by XlsHelpers.TruncateCodeName before it is written.
			if (sourceSheet.CodeName != null)
				targetSheet.CodeName = XlsHelpers.TruncateCodeName(sourceSheet.CodeName);
		}

		private void TransferTabColor()
		{
			// XLS tab colors use a palette index, so the color is first matched to its nearest
			// indexed color and then mapped through the context's color helper.
			if (!sourceSheet.TabColor.IsEmpty)
				targetSheet.TabColorIndex = writeContext.ColorHelper.GetHssfColorIndex(sourceSheet.TabColor.GetNearestIndexedColor());
		}
	}
}
