/*
 * Copies one sheet of a legacy binary workbook, as parsed by the HSSF reader, into an
 * ExcelWorksheet of this library's model. The static Transfer entry builds a one-use instance and
 * runs a fixed sequence of steps: columns, then rows and their cells, merged ranges, conditional
 * formatting and validation, then layout, drawing, print, view and sheet-level settings. Cell
 * styles and fonts are handed to the shared StyleReadTransformer from the read context. Instance
 * state carries data between cells: the set of cells already filled by an array formula, and a
 * countdown used when the free limit is reached.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Spreadsheet.Xls
{
	using External.NPOI.HSSF.UserModel;
	using External.NPOI.HSSF.Record.Aggregates;
	using External.NPOI.SS.UserModel;

	/// <summary>
	/// Holds the source and target sheets for one transfer; it is built only through the static
	/// Transfer method, and its state is not reset, so each instance serves exactly one sheet.
	/// </summary>
	internal class WorksheetReadTransformer
	{
		private readonly HSSFSheet sourceSheet;
		private readonly ExcelWorksheet targetSheet;
		private readonly XlsReadContext readContext;
		private readonly StyleReadTransformer styleTransformer;
		/// <summary>
		/// Cells already covered by an array formula written from the group's first processed cell;
		/// later cells of the same group are skipped so the formula is set only once.
		/// </summary>
		private readonly ICollection<ExcelCell> arrayFormulaCells = new HashSet<ExcelCell>();
		/// <summary>
		/// Countdown shared by TransferCell and TransferValue: a cell gets the trial placeholder
		/// value whenever this reaches exactly 0. It starts at 1, so in ContinueAsTrial mode the
		/// first cell past the limit is replaced.
		/// </summary>
		private int trialVersionCounter = 1;

		WorksheetReadTransformer(HSSFSheet sourceSheet, ExcelWorksheet targetSheet, XlsReadContext readContext)
		{
			this.sourceSheet = sourceSheet;
			this.targetSheet = targetSheet;
			this.readContext = readContext;

			this.styleTransformer = readContext.StyleTransformer;
		}

		public static void Transfer(HSSFSheet sourceSheet, ExcelWorksheet targetSheet, XlsReadContext readContext)
		{
			new WorksheetReadTransformer(sourceSheet, targetSheet, readContext).Transfer();
		}

		void Transfer()
		{
			// The sheet index is stored as the objects stream offset only when unsupported
			// features are preserved.
			if (readContext.LoadOptions.PreserveUnsupportedFeatures)
				targetSheet.ObjectsStreamOffset = targetSheet.Index;

			// Order matters: rows and columns are sized before pictures compute offsets from their
			// widths and heights. Merged ranges exist before hyperlinks, which check MergedRange
			// to decide where the link goes.
			this.TransferColumns();
			this.TransferRows();
			this.TransferMergedRanges();
			new ConditionalFormattingReadTransformer(sourceSheet, targetSheet, readContext).Transfer();
			new DataValidationReadTransformer(sourceSheet, targetSheet, readContext).Transfer();
			this.TransferHeaderFooters();
			this.TransferPanes();
			this.TransferPageBreaks();
			this.TransferPictures();
			this.TransferPrintOptions();
			this.TransferViewOptions();
			this.TransferVisibility();
			this.TransferComments();
			this.TransferHyperlinks();
			this.TransferProtection();
			this.TransferActiveSheet();
			this.TransferCodeName();
			this.TransferTabColor();
		}

		void TransferRows()
		{
			// When LastRowNum is 0 the sheet has at most row 0, so the physical row count (0 or 1)
			// is used; otherwise rows 0..LastRowNum are walked. Example: LastRowNum 9 gives 10
			// iterations, and rows missing in the source come back null and are skipped in
			// TransferRow.
			int rowCount = sourceSheet.LastRowNum == 0 ?
				sourceSheet.PhysicalNumberOfRows : sourceSheet.LastRowNum + 1;

			// With a limit difference of 150 and no trial mode, only the first 150 rows are read;
			// in trial mode all rows are walked and TransferCell decides per cell.
			if (targetSheet.Parent.FreeLimitBase - targetSheet.Parent.FreeLimitOffset == 150 && rowCount > 150 && !readContext.IsTrialMode)
				rowCount = 150;

			// Suppression follows the source's flag for a changed default row height; it is set
			// before any row height is assigned below.
			targetSheet.SetRowHeightInvalidationSuppressed(sourceSheet.IsDefaultRowHeightChanged);

			// A non-positive default height keeps the target's own default.
			if (sourceSheet.DefaultRowHeight > 0)
				targetSheet.DefaultRowHeight = sourceSheet.DefaultRowHeight;

			for (int i = 0; i < rowCount; i++)
			{
				var sourceRow = (HSSFRow) sourceSheet.GetRow(i);
				var targetRow = targetSheet.Rows[i];

				this.TransferRow(sourceRow, targetRow);
			}
		}

		void TransferRow(HSSFRow sourceRow, ExcelRow targetRow)
		{
			// Null means the row is absent in the source; the target row, already created by the
			// indexer, keeps its defaults.
			if (sourceRow == null)
				return;

			targetRow.UnsyncedBecauseOfTrialVersion = sourceRow.Unsynced;

			if (!sourceRow.IsDefaultRowHeight)
				targetRow.Height = sourceRow.Height;

			// Row styles with index 15 are not transferred; any other style is converted onto the
			// row.
			if (sourceRow.RowStyle != null && sourceRow.RowStyle.Index != 15)
				styleTransformer.Transfer((HSSFCellStyle) sourceRow.RowStyle, (ExcelColumnRowBase) targetRow);

			if (sourceRow.ZeroHeight)
				targetRow.Hidden = true;

			targetRow.OutlineLevel = sourceRow.OutlineLevel;
			this.TransferCells(sourceRow, targetRow);
		}

		void TransferColumns()
		{
			int sourceDefaultColumnWidth = sourceSheet.DefaultColumnWidth;
			// A source default width of 8 is passed on as -1; any other width is passed unchanged,
			// together with the standard width.
			int targetDefaultColumnWidth = sourceDefaultColumnWidth != 8 ? sourceDefaultColumnWidth : -1;

			targetSheet.InitializeDefaultColumnWidth(
				targetDefaultColumnWidth,
				sourceSheet.StandardWidth);

			// Every column up to GetColumnCount is visited, so target columns are created even
			// when the source has no custom settings for them.
			for (int i = 0; i < sourceSheet.GetColumnCount(); i++)
				this.TransferColumn(i, targetSheet.Columns[i]);

			// The default-column settings come from column index 256 and are applied only when the
			// source sheet has such an entry.
			if (sourceSheet.ContainsDefaultColumn)
			{
				var targetDefaultColumn = new DefaultColumnSettings();
				this.TransferDefaultColumn(targetDefaultColumn);
				targetSheet.Columns.SetDefaultColumn(targetDefaultColumn);
			}
		}

		void TransferColumn(int columnIndex, ExcelColumn targetColumn)
		{
			if (sourceSheet.IsCustomColumnWidth(columnIndex))
				targetColumn.Width = sourceSheet.GetColumnWidth(columnIndex);

			if (sourceSheet.IsColumnHidden(columnIndex))
				targetColumn.Hidden = true;

			if (sourceSheet.GetColumnStyle(columnIndex) != null)
				styleTransformer.Transfer((HSSFCellStyle) sourceSheet.GetColumnStyle(columnIndex), (ExcelColumnRowBase) targetColumn);

			targetColumn.OutlineLevel = sourceSheet.GetColumnOutlineLevel(columnIndex);
		}

		void TransferDefaultColumn(DefaultColumnSettings targetColumn)
		{
			// Default column index is 256.
			if (sourceSheet.IsCustomColumnWidth(256))
				targetColumn.SetWidth(sourceSheet.GetColumnWidth(256));

			if (sourceSheet.IsColumnHidden(256))
				targetColumn.SetShrinkToFit(true);

			if (sourceSheet.GetColumnStyle(256) != null)
				styleTransformer.Transfer((HSSFCellStyle) sourceSheet.GetColumnStyle(256), (StyleOverride) targetColumn);
			else
				targetColumn.SetBaseStyle(targetSheet.Parent.Styles.GetNormalStyle());

			targetColumn.SetIndentLevel(sourceSheet.GetColumnOutlineLevel(256));
		}

		void TransferCells(HSSFRow sourceRow, ExcelRow targetRow)
		{
			// Enumerating the row yields only the cells present in the source, so gaps keep their
			// default target cells.
			foreach (HSSFCell sourceCell in sourceRow)
			{
				var targetCell = targetRow.Cells[sourceCell.ColumnIndex];

				this.TransferCell(sourceCell, targetCell);
			}
		}

		void TransferCell(HSSFCell sourceCell, ExcelCell targetCell)
		{
			// When the workbook limit difference is 150, cells in the first 150 rows of the first
			// five sheets are copied normally; every other cell goes through the configured
			// FreeLimitReachedAction.
			if (targetSheet.Parent.FreeLimitBase - targetSheet.Parent.FreeLimitOffset == 150)
			{
				if (targetCell.Row.Index < 150 && targetSheet.Index < 5)
				{
					// Do nothing.
				}
				else
				{
					switch (readContext.Mode)
					{
						case FreeLimitReachedAction.ThrowException:
							// ThrowException lets CheckFreeVersion throw, so the whole load stops
							// with that exception.
							SpreadsheetInfo.CheckFreeVersion();
							break;
						case FreeLimitReachedAction.Stop:
							// Stop skips the cell entirely, leaving both style and value at their
							// defaults.
							return;
						case FreeLimitReachedAction.ContinueAsTrial:
							// ContinueAsTrial counts down per cell: 1 becomes 0 (trial value
							// written), then 0 becomes -1, which resets the counter to a random
							// value from 10 to 30 inclusive. Example: a reset to 12 gives 12
							// normal cells before the next placeholder.
							if (--trialVersionCounter < 0)
								trialVersionCounter = readContext.Random.Next(10, 31);
							break;
						default: break;
					}
				}
			}

			// Style is applied before the value, so a cell replaced by the trial placeholder still
			// keeps its formatting.
			this.TransferStyle(sourceCell, targetCell);
			this.TransferValue(sourceCell, targetCell);
		}

		void TransferValue(HSSFCell sourceCell, ExcelCell targetCell)
		{
			// Only the exact value 0 triggers the placeholder; in other modes the counter stays at
			// 1 and this branch never runs.
			if (trialVersionCounter == 0)
			{
				targetCell.Value = XlsReadContext.Trial;
				return;
			}

			switch (sourceCell.CellType)
			{
				case CellType.Unknown:
					break;
				case CellType.Numeric:
					// Numeric values with a date-time number format become DateTime using the
					// workbook's 1900 or 1904 date base; other numbers become int when
					// TryCastToInt succeeds, else double. Example: 3.0 becomes int 3, 3.5 stays
					// double.
					if (NumberFormatBuilder.IsDateTime(sourceCell.CellStyle?.GetDataFormatString()))
						targetCell.SetValue(Utilities.GetDecodedDateTime(sourceCell.NumericCellValue, targetSheet.Parent.Use1904DateSystem));
					else if (XlsHelpers.TryCastToInt(sourceCell.NumericCellValue, out int doubleCastToIntValue))
						targetCell.SetValue(doubleCastToIntValue);
					else
						targetCell.SetValue(sourceCell.NumericCellValue);
					break;
				case CellType.String:
					var richStringValue = sourceCell.RichStringCellValue;
					// The plain text is set first; formatting runs are then layered on top of the
					// text already in the cell.
					targetCell.Value = richStringValue.String;
					if (richStringValue.NumFormattingRuns == 0)
						break;
					this.TransferRichTextString((HSSFRichTextString) richStringValue, targetCell);
					break;
				case CellType.Formula:
					// Cells already filled by an earlier array formula are skipped, so their state
					// comes only from that group.
					if (!arrayFormulaCells.Contains(targetCell))
					{
						try
						{
							string transformedFormula = XlsHelpers.TransformFromPoiFormula(sourceCell.CellFormula);

							if (sourceCell.IsPartOfArrayFormulaGroup)
							{
								var cellRange = sourceCell.ArrayFormulaRange;
								// The array size is derived from the inclusive source range.
								// Example: rows 2..4 and columns 1..2 give a 3 by 2 array.
								targetCell.SetArrayFormula(transformedFormula,
									cellRange.GetLastRow() - cellRange.GetFirstRow() + 1,
									cellRange.GetLastColumn() - cellRange.GetFirstColumn() + 1);

								// Every cell the new array formula covers is recorded, including
								// this one, so later cells of the group are not processed again.
								foreach (var arrayCell in targetCell.FormulaInfo.EnumerateCells())
									arrayFormulaCells.Add(arrayCell);
							}
							else
								targetCell.Formula = transformedFormula;

							// The cached result is attached after the formula is set, so
							// FormulaInfo exists for both the plain and the array case.
							var cachedValue = GetCachedValue(sourceCell);
							targetCell.FormulaInfo.SetCachedValue(cachedValue, false);
						}
						catch
						{
							// Any failure in formula conversion is swallowed, and the cell is left
							// without a formula. When preservation is enabled and data exists, the
							// raw formula record is stored by cell name so it can be kept.
							if (readContext.PreserveUnsupportedFeatures && readContext.PreservationData != null)
							{
								if (sourceCell.CellValueRecord is FormulaRecordAggregate fra)
									readContext.PreservationData.AddPreservedFormula(targetSheet, targetCell.Name, fra);
							}
						}
					}
					break;
				case CellType.Blank:
					break;
				case CellType.Boolean:
					targetCell.SetValue(sourceCell.BooleanCellValue);
					break;
				case CellType.Error:
					// Error codes are mapped to their label text and stored as a string value.
					targetCell.SetValue(TagKind.FromCode(sourceCell.ErrorCellValue).GetLabel());
					break;
			}
		}

		object GetCachedValue(HSSFCell sourceCell)
		{
			object cachedValue = sourceCell.CachedValue;

			// Only double cached values can become dates, and only when they are whole numbers and
			// the cell is date-formatted. Strings, booleans and fractional doubles are returned
			// unchanged.
			if (cachedValue is double d)
			{
				if (DateValueHelper.IsEssentiallyInteger(d) && DateValueHelper.IsDateTimeCell(sourceCell))
					return Utilities.GetDecodedDateTime(d, targetSheet.Parent.Use1904DateSystem);
			}

			return cachedValue;
		}

		/// <summary>
		/// Applies each formatting run to a character span of the target text, which must already
		/// hold the same string as the source.
		/// </summary>
		void TransferRichTextString(HSSFRichTextString sourceString, IRichTextHolder targetString)
		{
			string value = sourceString.String;
			int rangesCount = sourceString.NumFormattingRuns;

			for (int i = 0; i < rangesCount; i++)
			{
				// Runs using font index 0 are skipped, so those characters keep the holder's base
				// font.
				if (sourceString.GetFontOfFormattingRun(i) == 0)
					continue;

				int rangeIndexFirst = sourceString.GetIndexOfFormattingRun(i);

				int rangeIndexLast;
				// Despite its name this value is a length: the distance to the next run start, or
				// to the end of text for the last run. Example: text of length 11 with runs at 0
				// and 6 gives span 6 with length 5 for the last run.
				if (i == rangesCount - 1)
					rangeIndexLast = value.Length - rangeIndexFirst;
				else
					rangeIndexLast = sourceString.GetIndexOfFormattingRun(i + 1) - rangeIndexFirst;

				// Empty or backward spans, such as two runs at the same index, are ignored.
				if (rangeIndexLast <= 0)
					continue;

				styleTransformer.TransferRichTextFont(
					(HSSFFont) sourceSheet.Workbook.GetFontAt(sourceString.GetFontOfFormattingRun(i)),
					targetString.GetCharacters(rangeIndexFirst, rangeIndexLast).Font);
			}
		}

		void TransferComments()
		{
			// Each comment is keyed by its cell location and is written into that target cell's
			// comment.
			foreach (var comment in sourceSheet.GetCellComments())
			{
				var location = comment.Key;
				this.TransferComment(comment.Value, targetSheet.Cells[location.GetRow(), location.GetColumn()]);
			}
		}

		void TransferStyle(HSSFCell sourceCell, ExcelCell targetCell)
		{
			// Cells using style index 15 keep the target default style; any other style is
			// converted.
			if (sourceCell.CellStyle.Index != 15)
				styleTransformer.Transfer((HSSFCellStyle) sourceCell.CellStyle, targetCell);
		}

		void TransferComment(HSSFComment sourceComment, ExcelCell targetCell)
		{
			IClientAnchor sourceCellAnchor = sourceComment.ClientAnchor;
			var targetComment = targetCell.Comment;

			// Comment anchor offsets are converted from twips to EMU, unlike pictures, whose
			// offsets are scaled as fractions of the cell size.
			var topLeftAnchorCell = new AnchorCell(
				targetSheet.Columns[sourceCellAnchor.Col1],
				targetSheet.Rows[sourceCellAnchor.Row1],
				(long) LengthUnitConverter.Convert(sourceCellAnchor.Dx1, LengthUnit.Twip, LengthUnit.Emu),
				(long) LengthUnitConverter.Convert(sourceCellAnchor.Dy1, LengthUnit.Twip, LengthUnit.Emu));

			var bottomRightAnchorCell = new AnchorCell(
				targetSheet.Columns[sourceCellAnchor.Col2],
				targetSheet.Rows[sourceCellAnchor.Row2],
				(long) LengthUnitConverter.Convert(sourceCellAnchor.Dx2, LengthUnit.Twip, LengthUnit.Emu),
				(long) LengthUnitConverter.Convert(sourceCellAnchor.Dy2, LengthUnit.Twip, LengthUnit.Emu));

			// The anchor pair is validated before it is assigned to the comment.
			AnchorCell.ValidateAnchorCells(topLeftAnchorCell, bottomRightAnchorCell);

			targetComment.TopLeftCell = topLeftAnchorCell;
			targetComment.BottomRightCell = bottomRightAnchorCell;

			var text = (HSSFRichTextString) sourceComment.String;
			targetComment.Text = text.String;

			// Formatting runs are applied only after Text is set, since TransferRichTextString
			// addresses characters of the existing text.
			if (text.NumFormattingRuns > 0)
				this.TransferRichTextString(text, targetComment);

			targetComment.Author = sourceComment.Author;
			targetComment.IsVisible = sourceComment.Visible;
		}

		void TransferHyperlinks()
		{
			foreach (HSSFHyperlink sourceHyperlink in sourceSheet.GetHyperlinkList())
			{
				var targetCell = targetSheet.Cells[sourceHyperlink.FirstRow, sourceHyperlink.FirstColumn];
				// Only the first cell of the link area is looked at; if it is merged, the link is
				// attached to the merged range instead of the single cell.
				if (targetCell.MergedRange == null)
					TransferHyperlink(sourceHyperlink, targetCell.Hyperlink);
				else
					TransferHyperlink(sourceHyperlink, targetCell.MergedRange.Hyperlink);
			}
		}

		static void TransferHyperlink(HSSFHyperlink sourceHyperlink, SpreadsheetHyperlink targetHyperlink)
		{
			targetHyperlink.Location = sourceHyperlink.Address;
			targetHyperlink.ToolTip = sourceHyperlink.Label;
			// Only links of type Document count as internal; every other link type is marked
			// external.
			targetHyperlink.IsExternal = !(sourceHyperlink.Type == LinkTargetKind.Document);
		}

		void TransferMergedRanges()
		{
			for (int i = 0; i < sourceSheet.NumMergedRegions; i++)
			{
				var region = sourceSheet.GetMergedRegion(i);
				var cellRange = targetSheet.Cells.GetSubrangeAbsolute
					(region.GetFirstRow(), region.GetFirstColumn(), region.GetLastRow(), region.GetLastColumn());

				// A region overlapping a range that is already merged is skipped rather than
				// merged again.
				if (!cellRange.IsAnyCellMerged)
					cellRange.Merged = true;
			}
		}

		void TransferHeaderFooters()
		{
			var sourceHeader = (HSSFHeader) sourceSheet.Header;
			var targetHeader = targetSheet.HeadersFooters.DefaultPage.Header;
			string value = sourceHeader.Center;
			// Empty or null sections are not written, so the target's default header and footer
			// sections stay as they are.
			if (!string.IsNullOrEmpty(value))
				targetHeader.CenterSection.Content = value;
			value = sourceHeader.Left;
			if (!string.IsNullOrEmpty(value))
				targetHeader.LeftSection.Content = value;
			value = sourceHeader.Right;
			if (!string.IsNullOrEmpty(value))
				targetHeader.RightSection.Content = value;

			var sourceFooter = (HSSFFooter) sourceSheet.Footer;
			var targetFooter = targetSheet.HeadersFooters.DefaultPage.Footer;
			value = sourceFooter.Center;
			if (!string.IsNullOrEmpty(value))
				targetFooter.CenterSection.Content = value;
			value = sourceFooter.Left;
			if (!string.IsNullOrEmpty(value))
				targetFooter.LeftSection.Content = value;
			value = sourceFooter.Right;
			if (!string.IsNullOrEmpty(value))
				targetFooter.RightSection.Content = value;
		}

		void TransferPanes()
		{
			PaneInfo paneInformation = sourceSheet.PaneInformation;
			if (paneInformation == null)
				return;

			var activePane = TransformActivePane(paneInformation.GetActivePane());
			var panesState = paneInformation.IsFreezePane() ? PanesState.Frozen : PanesState.Split;
			// For split panes the top row comes directly from the source; for frozen panes the
			// larger of split position and top row is used, so the top-left visible cell is never
			// inside the frozen area. Example: frozen at row 3 with top row 0 gives row 3.
			int sourceTopRow = panesState == PanesState.Split ? paneInformation.GetHorizontalSplitTopRow() : Math.Max(paneInformation.GetHorizontalSplitPosition(), paneInformation.GetHorizontalSplitTopRow());
			int sourceLeftColumn = panesState == PanesState.Split ? paneInformation.GetVerticalSplitLeftColumn() : Math.Max(paneInformation.GetVerticalSplitPosition(), paneInformation.GetVerticalSplitLeftColumn());
			string toppaneLoc = CellRange.RowColumnToPosition(sourceTopRow, sourceLeftColumn);

			targetSheet.Panes = new WorksheetPanes(
				state: panesState,
				verticalSplit: paneInformation.GetVerticalSplitPosition(),
				horizontalSplit: paneInformation.GetHorizontalSplitPosition(),
				toppaneLoc: toppaneLoc,
				activePane: activePane,
				autoAdjust: true);
		}

		/// <summary>
		/// Unknown pane codes throw NotSupportedException, which leaves Transfer and fails the
		/// sheet load.
		/// </summary>
		static PanePosition TransformActivePane(byte activePane)
		{
			switch ((Corner3) activePane)
			{
				case Corner3.LowerRight:
					return PanePosition.BottomRight;
				case Corner3.UpperRight:
					return PanePosition.TopRight;
				case Corner3.LowerLeft:
					return PanePosition.BottomLeft;
				case Corner3.UpperLeft:
					return PanePosition.TopLeft;
				default:
					throw new NotSupportedException();
			}
		}

		void TransferPageBreaks()
		{
			// Each source break index is stored plus one in the target break collections.
			foreach (int index in sourceSheet.RowBreaks)
				targetSheet.HorizontalPageBreaks.Add(index + 1);

			foreach (int index in sourceSheet.ColumnBreaks)
				targetSheet.VerticalPageBreaks.Add(index + 1);
		}
		void TransferPictures()
		{
			if (sourceSheet.DrawingPatriarch == null)
				return;
			foreach (HSSFShape child in ((HSSFPatriarch) sourceSheet.DrawingPatriarch).Children)
			{
				var sourcePicture = child as HSSFPicture;
				// Only pictures are transferred; embedded object shapes are skipped, along with
				// any other shape kind.
				if (sourcePicture == null || child is HSSFObjectData)
					continue;
				TransferPicture(sourcePicture);
			}
		}

		void TransferPicture(HSSFPicture sourcePicture)
		{
			var sourceData = (HSSFPictureData) sourcePicture.PictureData;
			if (sourceData == null)
				return;

			var targetFormat = TransformPictureFormat(sourceData.Format);
			// Formats not in the JPEG, PNG, GIF, TIFF or BMP mapping are dropped without error.
			if (targetFormat == null)
				return;

			var sourceImageStream = new MemoryStream(sourceData.Data);

			var sourceAnchor = (HSSFClientAnchor) sourcePicture.ClientAnchor;
			// Corners are normalised with Min and Max so a flipped anchor still yields a top-left
			// and bottom-right pair. Dx and Dy offsets stay with their original corner even after
			// swapping.
			var sourceColumn1 = Math.Min(sourceAnchor.Col1, sourceAnchor.Col2);
			var sourceColumn2 = Math.Max(sourceAnchor.Col1, sourceAnchor.Col2);
			var sourceRow1 = Math.Min(sourceAnchor.Row1, sourceAnchor.Row2);
			var sourceRow2 = Math.Max(sourceAnchor.Row1, sourceAnchor.Row2);

			var targetPicture = targetSheet.Pictures.Add(sourceImageStream, targetFormat.Value,
				new AnchorCell(
					targetSheet.Columns[sourceColumn1],
					targetSheet.Rows[sourceRow1],
					CalculateExpectedColumnOffset(sourceAnchor.Dx1, targetSheet.Columns[sourceColumn1]),
					CalculateExpectedRowOffset(sourceAnchor.Dy1, targetSheet.Rows[sourceRow1])),
				new AnchorCell(
					targetSheet.Columns[sourceColumn2],
					targetSheet.Rows[sourceRow2],
					CalculateExpectedColumnOffset(sourceAnchor.Dx2, targetSheet.Columns[sourceColumn2]),
					CalculateExpectedRowOffset(sourceAnchor.Dy2, targetSheet.Rows[sourceRow2])));

			targetPicture.Position.Mode = TransformMode(sourceAnchor.AnchorType);
		}

		/// <summary>
		/// The result is clamped to the full column width. Example: offset 512 on a column 100000
		/// EMU wide gives 50000 EMU; 2048 still gives 100000.
		/// </summary>
		static long CalculateExpectedColumnOffset(int poiOffset, ExcelColumn column)
		{
			// The x coordinate within the cell is the 1/1024 portion of the column width.
			return (long) Math.Round(Math.Min(poiOffset / 1024d, 1d) * column.GetWidth(LengthUnit.Emu));
		}

		/// <summary>
		/// The same clamping applies to rows: offset 255 or more gives the full row height in EMU.
		/// </summary>
		static long CalculateExpectedRowOffset(int poiOffset, ExcelRow row)
		{
			// The y coordinate within the cell is the 1/255 portion of the row height.
			return (long) Math.Round(Math.Min(poiOffset / 255d, 1d) * row.GetHeight(LengthUnit.Emu));
		}

		static PositioningMode TransformMode(AnchorMode sourceMode)
		{
			switch (sourceMode)
			{
				case AnchorMode.DontMoveAndResize:
					return PositioningMode.FreeFloating;
				case AnchorMode.MoveDontResize:
					return PositioningMode.Move;
				case AnchorMode.MoveAndResize:
					return PositioningMode.MoveAndSize;
				default:
					// Anchor modes outside the three mapped values throw NotSupportedException.
					throw new NotSupportedException();
			}
		}

		static ExcelPictureFormat? TransformPictureFormat(int format)
		{
			switch ((PictureFormat) format)
			{
				case PictureFormat.JPEG:
					return ExcelPictureFormat.Jpeg;
				case PictureFormat.PNG:
					return ExcelPictureFormat.Png;
				case PictureFormat.GIF:
					return ExcelPictureFormat.Gif;
				case PictureFormat.TIFF:
					return ExcelPictureFormat.Tiff;
				case PictureFormat.BMP:
					return ExcelPictureFormat.Bmp;
				default:
					return null;
			}
		}

		void TransferPrintOptions()
		{
			var targetOptions = targetSheet.PrintOptions;

			var sourceSetup = (HSSFPrintSetup) sourceSheet.PrintSetup;

			int scale = sourceSetup.Scale;

			// Scales outside 10..400 are ignored and the target keeps its current scaling factor.
			if (scale >= 10 && scale <= 400)
				targetOptions.AutomaticPageBreakScalingFactor = sourceSetup.Scale;

			targetOptions.DraftQuality = sourceSetup.Draft;
			targetOptions.FitWorksheetWidthToPages = sourceSetup.FitWidth;
			targetOptions.FitWorksheetHeightToPages = sourceSetup.FitHeight;
			targetOptions.NumberOfCopies = sourceSetup.Copies;
			targetOptions.Portrait = !sourceSetup.Landscape;
			targetOptions.PrintBlackWhite = sourceSetup.NoColor;
			targetOptions.PrintCellNotes = sourceSetup.Notes;
			targetOptions.PrintNotesSheetEnd = sourceSetup.EndNote;
			targetOptions.PrintPagesInRows = sourceSetup.LeftToRight;
			targetOptions.PrintResolution = sourceSetup.HResolution;
			targetOptions.VerticalPrintResolution = sourceSetup.VResolution;
			targetOptions.StartPageNumber = sourceSetup.PageStart;
			targetOptions.UseStartPageNumber = sourceSetup.UsePage;

			var targetPaperType = TransformPaperType(sourceSetup.PaperSize);

			// Paper sizes with no mapping leave the target's paper type unchanged.
			if (targetPaperType.HasValue)
				targetOptions.PaperType = targetPaperType.Value;

			targetOptions.BottomMargin = sourceSheet.GetMargin(MarginKind.BottomMargin);
			targetOptions.LeftMargin = sourceSheet.GetMargin(MarginKind.LeftMargin);
			targetOptions.TopMargin = sourceSheet.GetMargin(MarginKind.TopMargin);
			targetOptions.RightMargin = sourceSheet.GetMargin(MarginKind.RightMargin);
			targetOptions.HeaderMargin = sourceSheet.GetMargin(MarginKind.HeaderMargin);
			targetOptions.FooterMargin = sourceSheet.GetMargin(MarginKind.FooterMargin);
			targetOptions.HorizontalCentered = sourceSheet.HorizontallyCenter;
			targetOptions.VerticalCentered = sourceSheet.VerticallyCenter;
			targetOptions.PrintGridlines = sourceSheet.IsPrintGridlines;
			targetOptions.PrintHeadings = sourceSheet.IsPrintRowAndColumnHeadings;
			targetOptions.FitToPage = sourceSheet.FitToPage;
		}

		static PaperType? TransformPaperType(short paperType)
		{
			switch ((PaperSizeCode) paperType)
			{
				case PaperSizeCode.US_Letter:
					return PaperType.Letter;
				case PaperSizeCode.US_Tabloid:
					return PaperType.Tabloid;
				case PaperSizeCode.US_Legal:
					return PaperType.Legal;
				case PaperSizeCode.US_Executive:
					return PaperType.Executive;
				case PaperSizeCode.A3:
					return PaperType.A3;
				case PaperSizeCode.A4:
					return PaperType.A4;
				case PaperSizeCode.A5:
					return PaperType.A5;
				case PaperSizeCode.B4:
					return PaperType.B4;
				case PaperSizeCode.ELEVEN_BY_SEVENTEEN:
					return PaperType.Paper11x17;
				case PaperSizeCode.Envelope_DL:
					return PaperType.EnvelopeDL;
				case PaperSizeCode.Envelope_C5:
					return PaperType.EnvelopeC5;
				case PaperSizeCode.B5:
					return PaperType.B5;
				default:
					return null;
			}
		}

		void TransferViewOptions()
		{
			var targetOptions = targetSheet.ViewOptions;
			targetOptions.ShowFormulas = sourceSheet.DisplayFormulas;
			targetOptions.ShowGridLines = sourceSheet.DisplayGridlines;
			targetOptions.ShowSheetHeaders = sourceSheet.DisplayRowColHeadings;
			targetOptions.ShowZeroValues = sourceSheet.DisplayZeros;
			targetOptions.ShowColumnsFromRightToLeft = sourceSheet.IsRightToLeft;
			targetOptions.OutlineRowButtonsBelow = sourceSheet.RowSumsBelow;
			targetOptions.OutlineColumnButtonsRight = sourceSheet.RowSumsRight;
			targetOptions.FirstVisibleColumn = sourceSheet.Sheet.LeftCol;
			targetOptions.FirstVisibleRow = sourceSheet.TopRow;
			targetOptions.Zoom = sourceSheet.GetZoom();
			targetOptions.FirstVisibleRow = sourceSheet.TopRow;
			targetOptions.FirstVisibleColumn = sourceSheet.LeftCol;
			targetOptions.ShowInPageBreakPreview = sourceSheet.IsPageBreakPreview;
		}

		void TransferVisibility()
		{
			int index = targetSheet.Index;

			// Hidden is checked before very hidden, so the first matching state wins.
			if (sourceSheet.Workbook.IsSheetHidden(index))
				targetSheet.Visibility = SheetVisibility.Hidden;
			else if (sourceSheet.Workbook.IsSheetVeryHidden(index))
				targetSheet.Visibility = SheetVisibility.VeryHidden;
			else
				targetSheet.Visibility = SheetVisibility.Visible;
		}

		void TransferProtection()
		{
			targetSheet.Protected = sourceSheet.Protect;
			// The stored password hash is cast to 16 bits.
			targetSheet.ProtectionSettings.PasswordHash = (UInt16) sourceSheet.Password;
		}

		void TransferActiveSheet()
		{
			// Only the sheet flagged active in the source sets the workbook's active worksheet;
			// the others leave it unchanged.
			if (sourceSheet.IsActive)
				targetSheet.Parent.Worksheets.ActiveWorksheet = targetSheet;
		}

		void TransferCodeName()
		{
			if (sourceSheet.CodeName != null)
				targetSheet.CodeName = sourceSheet.CodeName;
		}

		void TransferTabColor()
		{
			// Tab colors are stored as indexes and resolved through the context's color helper.
			if (sourceSheet.HasTabColor)
				targetSheet.TabColor = readContext.ColorHelper.Transform(sourceSheet.TabColorIndex);
		}
	}
}
