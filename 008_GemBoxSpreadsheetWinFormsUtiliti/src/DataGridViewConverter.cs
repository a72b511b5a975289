/*
 * Copies data between a spreadsheet worksheet and a WinForms DataGridView, in both directions.
 * Filling the grid runs ExportToDataGridView, then ResetDataGridView, then Export. Export picks a
 * cell range, optionally at a header row found by a predicate, and inside a GridUpdateScope builds
 * columns, rows, cells and pictures, then wires handlers for parsing, formatting, data errors,
 * sorting and hatched-fill painting. Writing the grid back runs ImportFromDataGridView and Import,
 * which copy column widths, row heights, values, hyperlinks, tooltips, pictures and styles into
 * the worksheet. State shared between calls is the static hatch-handler map, the
 * NumberFormatFactory that Export stores in the grid's Tag for CellFormatting, and the source
 * CellStyle kept in each grid style's Tag for the return trip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using GemBox.Spreadsheet.NumberFormatParser;
using FontStyle = System.Drawing.FontStyle;
using GraphicsUnit = System.Drawing.GraphicsUnit;
// ReSharper disable PossibleNullReferenceException

namespace GemBox.Spreadsheet.WinFormsUtilities
{
	// Inside the namespace, so that they win over the library's own internal ImageFormat and HatchStyle.
	using ImageFormat = System.Drawing.Imaging.ImageFormat;
	using HatchStyle = System.Drawing.Drawing2D.HatchStyle;

	public static class DataGridViewConverter
	{
		#region Fields

		/// <summary>
		/// Holds the CellPainting handler attached to each grid for hatched fills. Export adds an
		/// entry only when some cell has a hatch pattern, and ResetDataGridView detaches the
		/// handler and removes the entry before the next export, so a grid carries at most one such
		/// handler. Entries are removed nowhere else.
		/// </summary>
		private static readonly Dictionary<DataGridView, DataGridViewCellPaintingEventHandler> hatchPaintEventHandlers = new Dictionary<DataGridView, DataGridViewCellPaintingEventHandler>();

		#endregion

		#region Methods

		/// <summary>
		/// Writes the grid's columns, rows and cells into the worksheet, starting at
		/// options.StartRow and options.StartColumn. A null argument throws ArgumentNullException
		/// before anything in the worksheet is changed.
		/// </summary>
		public static void ImportFromDataGridView(ExcelWorksheet worksheet, DataGridView dataGridView, ImportFromDataGridViewOptions options)
		{
			if (worksheet == null)
				throw new ArgumentNullException("worksheet");
			if (dataGridView == null)
				throw new ArgumentNullException("dataGridView");
			if (options == null)
				throw new ArgumentNullException("options");

			Import(worksheet, options.StartRow, options.StartColumn, options.ColumnHeaders, dataGridView);
		}

		/// <summary>
		/// Fills the grid from the worksheet. options.IsDefault() is passed as
		/// exportToEndOfExcelFile, so default options export the whole used range and ignore
		/// NumberOfRows and NumberOfColumns.
		/// </summary>
		public static void ExportToDataGridView(ExcelWorksheet worksheet, DataGridView dataGridView, ExportToDataGridViewOptions options)
		{
			if (worksheet == null)
				throw new ArgumentNullException("worksheet");
			if (dataGridView == null)
				throw new ArgumentNullException("dataGridView");
			if (options == null)
				throw new ArgumentNullException("options");

			// The reset must come first: it clears rows and columns and detaches the previous
			// hatch handler, which Export would otherwise meet again as a duplicate key in
			// hatchPaintEventHandlers.
			ResetDataGridView(dataGridView);
			Export(worksheet, options.StartRow, options.StartColumn, options.NumberOfRows, options.NumberOfColumns, options.IsDefault(), options.ColumnHeaders, dataGridView, options.HeaderCellPredicate, options.HeaderRowSearchingDirection);
		}

		private static void ResetDataGridView(DataGridView dataGridView)
		{
			dataGridView.Rows.Clear();
			dataGridView.Columns.Clear();

			// Event handler shouldn't be attached twice.
			DataGridViewCellPaintingEventHandler handler;
			// Without this removal, a second export would leave the old handler painting from an
			// outdated cell map, and Export's Dictionary.Add for the same grid would throw.
			if (hatchPaintEventHandlers.TryGetValue(dataGridView, out handler))
			{
				dataGridView.CellPainting -= handler;
				hatchPaintEventHandlers.Remove(dataGridView);
			}
		}

		/// <summary>
		/// Chooses the source range, then builds the grid. With a header predicate, the caller's
		/// columnHeaders flag is overridden: a found header row replaces startRow and forces
		/// headers on, and no match forces them off. Without a predicate, the range is either the
		/// used range or a height by width block. For example, startRow 2, startColumn 1, height 10
		/// and width 3 give absolute rows 2 to 11 and columns 1 to 3.
		/// </summary>
		private static void Export(ExcelWorksheet worksheet, int startRow, int startColumn, int height, int width, bool exportToEndOfExcelFile, bool columnHeaders, DataGridView dataGridView, Predicate<ExcelCell> headerCellPredicate, SearchingDirection searchingDirection)
		{
			CellRange cellRange;
			if (headerCellPredicate != null)
			{
				var headerRow = GetHeaderRow(worksheet, headerCellPredicate, searchingDirection);

				// If header row was found, use its row index to export the data.
				if (headerRow != -1)
				{
					startRow = headerRow;
					columnHeaders = true;
				}
				else
				{
					columnHeaders = false;
				}

				if (exportToEndOfExcelFile)
				{
					var usedCellRange = worksheet.GetUsedCellRange(true);

					// headerRow is -1 when nothing matched, which is below any FirstRowIndex, so
					// the whole used range is taken. Otherwise the rows run from the header row
					// down to the used range's last row, keeping the used range's columns.
					cellRange = headerRow < usedCellRange.FirstRowIndex
						// Header row is empty, so export the whole worksheet.
						? usedCellRange
						: cellRange = worksheet.Cells.GetSubrangeAbsolute(headerRow, usedCellRange.FirstColumnIndex,
							usedCellRange.LastRowIndex, usedCellRange.LastColumnIndex);
				}
				else
				{
					// startRow may already hold the found header row here, while height and width
					// are still the caller's values.
					cellRange = worksheet.Cells.GetSubrangeAbsolute(startRow, startColumn, startRow + height - 1, startColumn + width - 1);
				}
			}
			else
			{
				cellRange = exportToEndOfExcelFile
					? worksheet.GetUsedCellRange(true)
					: worksheet.Cells.GetSubrangeAbsolute(startRow, startColumn, startRow + height - 1, startColumn + width - 1);
			}

			using (new GridUpdateScope(dataGridView))
			{
				// Prepare the NumberFormatFactory instance to be reused when DataGridView content formatting is performed.
				// That way NumberFormatFactory's internal caching for number format factories is utilized.
				dataGridView.Tag = new NumberFormatFactory(cellRange.Parent.Parent.Use1904DateSystem, false);

				// The workbook's Normal style font becomes the grid default, and column and cell
				// styles then set their own fonts on top of it.
				UpdateDefaultFont(cellRange.Parent.Parent, dataGridView);
				
				// Columns must exist before rows, because CreateCell reads
				// Columns[columnIndex].ValueType to decide cell alignment.
				AddColumns(cellRange, dataGridView, columnHeaders);

				var hatchedCellFills = new Dictionary<DataGridViewCell, FillPatternInfo>();
				// rowHeaders is always true from here, so every row shows its worksheet row
				// number.
				AddRows(cellRange, dataGridView, columnHeaders, true, hatchedCellFills);

				// Pictures go in last because AddPictures replaces already created grid cells by
				// index.
				AddPictures(cellRange, cellRange.Parent.Pictures, dataGridView, columnHeaders);

				// Each handler is removed before it is added, so repeated exports into the same
				// grid attach it only once. Removing a handler that is not attached has no effect.
				dataGridView.CellParsing -= CellParsing;
				dataGridView.CellParsing += CellParsing;
				dataGridView.CellFormatting -= CellFormatting;
				dataGridView.CellFormatting += CellFormatting;
				dataGridView.DataError -= DataError;
				dataGridView.DataError += DataError;

				dataGridView.SortCompare -= SortCompare;
				dataGridView.SortCompare += SortCompare;

				if (hatchedCellFills.Count > 0)
				{
					// The lambda captures this export's hatchedCellFills map, and it is stored so
					// the next reset can detach it.
					var handler = CreatePaintingEventHandler(dataGridView, hatchedCellFills);
					dataGridView.CellPainting += handler;
					hatchPaintEventHandlers.Add(dataGridView, handler);
				}
			}
		}

		/// <summary>
		/// Returns the absolute row index of the first cell the predicate accepts, or -1.
		/// TopToBottom walks the allocated cells of the used range in the read enumerator's order
		/// and returns the row of the first match. BottomToTop scans worksheet.Rows from the last
		/// row upward and checks each row's allocated cells. Any other direction value returns -1.
		/// </summary>
		private static int GetHeaderRow(ExcelWorksheet worksheet, Predicate<ExcelCell> headerRowCellPredicate, SearchingDirection searchingDirection)
		{
			switch (searchingDirection)
			{
				case SearchingDirection.TopToBottom:
					var enumerator = worksheet.GetUsedCellRange(true).GetReadEnumerator();
					while (enumerator.MoveNext())
						if (headerRowCellPredicate(enumerator.Current))
							return enumerator.CurrentRow;
					break;

				case SearchingDirection.BottomToTop:
					for (var i = worksheet.Rows.Count - 1; i >= 0; i--)
						foreach (var cell in worksheet.Rows[i].AllocatedCells)
							if (headerRowCellPredicate(cell))
								return i;
					break;
			}

			return -1;
		}

		private static void UpdateDefaultFont(ExcelFile excelFile, DataGridView dataGridView)
		{
			// Uses CreateFont, so the grid default stays regular even if the Normal style is bold
			// or italic.
			dataGridView.DefaultCellStyle.Font = CreateFont(excelFile.Styles.Normal.Font);
		}

		private static Font CreateFont(ExcelFont excelFont)
		{
			// ExcelFont.Size is in twips, 20 per point, so for example 220 twips becomes an 11 pt
			// font.
			return new Font(excelFont.Name, (float) LengthUnitConverter.Convert(excelFont.Size, LengthUnit.Twip, LengthUnit.Point), FontStyle.Regular, GraphicsUnit.Point);
		}

		private static Font CreateStyledFont(ExcelFont excelFont)
		{
			var size = (float) LengthUnitConverter.Convert(excelFont.Size, LengthUnit.Twip, LengthUnit.Point);
			return new Font(excelFont.Name, size, GetFontStyle(excelFont), GraphicsUnit.Point);
		}

		private static FontStyle GetFontStyle(ExcelFont excelFont)
		{
			var fontStyle = FontStyle.Regular;
			// Weight runs on the usual 400 normal and 700 bold scale, and anything from 550 upward
			// counts as bold: 600 is bold, 500 is regular.
			if (excelFont.Weight >= 550)
				fontStyle |= FontStyle.Bold;
			if (excelFont.Italic)
				fontStyle |= FontStyle.Italic;
			if (excelFont.Strikeout)
				fontStyle |= FontStyle.Strikeout;
			if (excelFont.UnderlineStyle != UnderlineStyle.None)
				fontStyle |= FontStyle.Underline;
			return fontStyle;
		}

		private static void AddColumns(CellRange cellRange, DataGridView dataGridView, bool columnHeaders)
		{
			// Grid column i maps to absolute column FirstColumnIndex + i; CreateColumn recomputes
			// the relative index from excelColumn.Index.
			for (var i = 0; i < cellRange.Width; i++)
				dataGridView.Columns.Add(CreateColumn(cellRange.Parent.Columns[cellRange.FirstColumnIndex + i], cellRange, columnHeaders));
		}

		/// <summary>
		/// The header text is the trimmed invariant-culture text of the range's first row when
		/// columnHeaders is set, otherwise the column's letter name. ValueType comes from
		/// GetValueTypeFromCellRange and is null for mixed or empty columns. Width is set only when
		/// not default, converting 1/256 zero-character-width units to pixels. Real headers align
		/// left, letter names centre.
		/// </summary>
		private static DataGridViewColumn CreateColumn(ExcelColumn excelColumn, CellRange cellRange, bool columnHeaders)
		{
			var textBoxColumn = new DataGridViewTextBoxColumn
			{
				HeaderText = columnHeaders
					? Convert.ToString(cellRange[0, (excelColumn.Index - cellRange.FirstColumnIndex)].Value, CultureInfo.InvariantCulture).Trim()
					: ExcelColumnCollection.ColumnIndexToName(excelColumn.Index),
				ValueType = GetValueTypeFromCellRange(cellRange, excelColumn.Index - cellRange.FirstColumnIndex, columnHeaders)
			};

			if (!excelColumn.IsWidthDefault)
				textBoxColumn.Width = (int) LengthUnitConverter.Convert(excelColumn.Width, LengthUnit.ZeroCharacterWidth256thPart, LengthUnit.Pixel);

			textBoxColumn.HeaderCell.Style.Alignment = columnHeaders ? DataGridViewContentAlignment.MiddleLeft : DataGridViewContentAlignment.MiddleCenter;
			UpdateCellStyle(excelColumn.Style, textBoxColumn.DefaultCellStyle);
			// Value-type alignment only applies when the column has a single type; otherwise
			// CreateCell aligns each cell by its own value.
			if (textBoxColumn.ValueType != null)
				textBoxColumn.DefaultCellStyle.Alignment = GetAlignmentFromValueType(textBoxColumn.DefaultCellStyle.Alignment, textBoxColumn.ValueType);
			return textBoxColumn;
		}

		private static void AddRows(CellRange cellRange, DataGridView dataGridView, bool columnHeaders, bool rowHeaders, Dictionary<DataGridViewCell, FillPatternInfo> hatchedCellFills)
		{
			// When columnHeaders is set, range row 0 is skipped because its values became the
			// header texts.
			for (var i = columnHeaders ? 1 : 0; i < cellRange.Height; i++)
				dataGridView.Rows.Add(CreateRow(cellRange.Parent.Rows[cellRange.FirstRowIndex + i], cellRange, dataGridView, rowHeaders, hatchedCellFills));

			if (rowHeaders)
				dataGridView.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
		}

		private static DataGridViewRow CreateRow(ExcelRow excelRow, CellRange cellRange, DataGridView dataGridView, bool rowHeaders, Dictionary<DataGridViewCell, FillPatternInfo> hatchedCellFills)
		{
			var row = new DataGridViewRow();

			if (!excelRow.IsHeightDefault)
				row.Height = (int) Math.Round(LengthUnitConverter.Convert(excelRow.Height, LengthUnit.Twip, LengthUnit.Pixel));
			
			if (rowHeaders)
			{
				// Shows the 1-based worksheet row number, for example Index 4 gives "5".
				row.HeaderCell.Value = (excelRow.Index + 1).ToString(CultureInfo.InvariantCulture);
				row.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomCenter;
			}

			CreateRowCells(excelRow, cellRange, row, dataGridView, hatchedCellFills);

			return row;
		}

		private static void CreateRowCells(ExcelRow excelRow, CellRange cellRange, DataGridViewRow row, DataGridView dataGridView, Dictionary<DataGridViewCell, FillPatternInfo> hatchedCellFills)
		{
			for (var i = 0; i < cellRange.Width; i++)
			{
				// Converts the absolute row index into a row of the range. For example, row 7 in a
				// range starting at row 5 is range row 2.
				var excelCell = cellRange[(excelRow.Index - cellRange.FirstRowIndex), i];

				// Of a merged cell range only its first cell is added.
				if (excelCell.MergedRange != null)
					if (excelCell.MergedRange[0] != excelCell)
						continue;

				// i is the column index within the range and is used to look up the grid column's
				// ValueType. Because merged non-first cells are skipped, the row may hold fewer
				// cells than the grid has columns.
				var dataGridViewCell = CreateCell(excelCell, dataGridView, i);
				row.Cells.Add(dataGridViewCell);

				var excelCellFill = excelCell.Style.FillPattern;
				// Solid and None fills are fully handled through BackColor in UpdateCellStyle; any
				// other pattern is recorded for the paint handler. Each key is a freshly created
				// cell, so Add never meets a duplicate.
				if (excelCellFill.PatternStyle != FillPatternStyle.Solid && excelCellFill.PatternStyle != FillPatternStyle.None)
					hatchedCellFills.Add(dataGridViewCell, new FillPatternInfo(excelCellFill));
			}
		}

		/// <summary>
		/// Picks the grid cell kind from the spreadsheet cell. A bool becomes a two-state check
		/// box. An external hyperlink becomes a link cell that keeps its Location in Tag for
		/// CellContentClick and UpdateCell. Internal hyperlinks and everything else become text box
		/// cells. A comment is carried over as the tooltip, which UpdateCell turns back into a
		/// comment.
		/// </summary>
		private static DataGridViewCell CreateCell(ExcelCell excelCell, DataGridView dataGridView, int columnIndex)
		{
			var value = excelCell.Value;
			DataGridViewCell cell = null;

			if (value is bool)
				cell = new DataGridViewCheckBoxCell(false);
			else if (excelCell.Hyperlink.Exists)
			{
				if (excelCell.Hyperlink.IsExternal)
				{
					cell = new DataGridViewLinkCell
					{
						Tag = excelCell.Hyperlink.Location,
						ToolTipText = excelCell.Hyperlink.ToolTip
					};

					// Event handler shouldn't be attached twice.
					dataGridView.CellContentClick -= CellContentClick;
					dataGridView.CellContentClick += CellContentClick;
				}
				else
				{
					cell = new DataGridViewTextBoxCell();
				}
			}
			else
			{
				cell = new DataGridViewTextBoxCell();
			}

			cell.Value = value;
			UpdateCellStyle(excelCell.Style, cell.Style);
			// A non-null value is aligned by its own type when the column has no single ValueType
			// or the cell has its own non-default style; otherwise the column's default alignment
			// applies.
			if (value != null)
				if (dataGridView.Columns[columnIndex].ValueType == null || !excelCell.Style.IsDefault)
					cell.Style.Alignment = GetAlignmentFromValueType(cell.Style.Alignment, value.GetType());
			if (excelCell.Comment.Exists)
				cell.ToolTipText = excelCell.Comment.Text;

			return cell;
		}

		private static void UpdateCellStyle(CellStyle excelCellStyle, DataGridViewCellStyle cellStyle)
		{
			// Vertical and horizontal alignment are combined into one content alignment; a
			// vertical style outside Top, Center and Bottom yields NotSet.
			cellStyle.Alignment = GetContentAlignmentFromCellStyle(excelCellStyle.VerticalAlignment, excelCellStyle.HorizontalAlignment);
			// A solid fill shows its foreground colour. A hatched fill uses its background colour
			// as the base, and the paint handler draws the pattern over it.
			if (excelCellStyle.FillPattern.PatternStyle != FillPatternStyle.None)
				cellStyle.BackColor = excelCellStyle.FillPattern.PatternStyle == FillPatternStyle.Solid
					? excelCellStyle.FillPattern.PatternForegroundColor
					: excelCellStyle.FillPattern.PatternBackgroundColor;
			cellStyle.Font = CreateStyledFont(excelCellStyle.Font);
			cellStyle.ForeColor = excelCellStyle.Font.Color;
			// The spreadsheet number format string goes into Format for CellFormatting, which
			// hands it to the NumberFormatFactory. The provider is invariant culture.
			cellStyle.Format = excelCellStyle.CurrentCultureNumberFormat;
			cellStyle.FormatProvider = CultureInfo.InvariantCulture;
			// The indent is counted in zero-character widths and converted to pixels. It becomes
			// left padding for left alignment or right padding for right alignment; any other
			// alignment gets zero padding on both sides.
			if (!excelCellStyle.IsTextVertical && excelCellStyle.Indent > 0)
			{
				var left = excelCellStyle.HorizontalAlignment == HorizontalAlignmentStyle.Left
					? (int) LengthUnitConverter.Convert(excelCellStyle.Indent, LengthUnit.ZeroCharacterWidth, LengthUnit.Pixel)
					: 0;
				var right = excelCellStyle.HorizontalAlignment == HorizontalAlignmentStyle.Right
					? (int) LengthUnitConverter.Convert(excelCellStyle.Indent, LengthUnit.ZeroCharacterWidth, LengthUnit.Pixel)
					: 0;
				cellStyle.Padding = new Padding(left, 0, right, 0);
			}
			if (excelCellStyle.WrapText)
				cellStyle.WrapMode = DataGridViewTriState.True;
			
			// Keeps the source style so UpdateCellFromCellStyle can reassign it when writing back
			// to the worksheet.
			cellStyle.Tag = excelCellStyle;
		}

		/// <summary>
		/// Puts each picture that lies inside a single cell of the range into that grid cell as a
		/// zoomed image. The padding reproduces the picture's position in the cell: left and top
		/// come from the start offsets, and right and bottom are the visible column or row extent
		/// minus the end offsets, all converted from EMU to pixels.
		/// </summary>
		private static void AddPictures(CellRange cellRange, ExcelPictureCollection pictures, DataGridView dataGridView, bool columnHeaders)
		{
			foreach (var excelPicture in pictures)
			{
				// Excel surface doesn't support pictures spanning multiple cells so this one also doesn't.
				var fromCell = excelPicture.Position.From;
				var toCell = excelPicture.Position.To;

				if (fromCell.Row.Index != toCell.Row.Index || fromCell.Column.Index != toCell.Column.Index)
					continue;

				if (cellRange.IsRowColumnOutOfRange(fromCell.Row.Index, fromCell.Column.Index))
					continue;

				var imageCell = new DataGridViewImageCell(false)
				{
					Value = excelPicture.ToImage(),
					ImageLayout = DataGridViewImageCellLayout.Zoom,
				};
				imageCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
				imageCell.Style.Padding = new Padding(
					LengthUnitConverter.ConvertEmuToPixel(fromCell.ColumnOffset),
					LengthUnitConverter.ConvertEmuToPixel(fromCell.RowOffset),
					LengthUnitConverter.ConvertEmuToPixel(toCell.Column.ExtentEmuVisible - toCell.ColumnOffset),
					LengthUnitConverter.ConvertEmuToPixel(toCell.Row.ExtentEmuVisible - toCell.RowOffset));

				// The header row is not a grid row, so it is subtracted. For example, with
				// FirstRowIndex 3 and headers, a picture on row 5 lands in grid row 1; a picture
				// on the header row gives -1 and is skipped.
				var rowIndex = fromCell.Row.Index - cellRange.FirstRowIndex - (columnHeaders ? 1 : 0);
				var columnIndex = fromCell.Column.Index - cellRange.FirstColumnIndex;
				if (rowIndex >= 0)
					dataGridView[columnIndex, rowIndex] = imageCell;
			}
		}

		/// <summary>
		/// Returns the one type shared by every non-null value in the column below any header row,
		/// or null when values have mixed types or all are empty. If empty cells occur and the type
		/// is a value type, it is made nullable: ints with a blank give int?. The result is also
		/// null when a single-cell picture in the range sits in this column, since that cell will
		/// hold an image.
		/// </summary>
		private static Type GetValueTypeFromCellRange(CellRange cellRange, int columnIndex, bool columnHeaders)
		{
			var emptyValue = false;
			Type type = null;

			for (var rowIndex = columnHeaders ? 1 : 0; rowIndex < cellRange.Height; rowIndex++)
			{
				var value = cellRange[rowIndex, columnIndex].Value;
				if (value == null)
				{
					emptyValue = true;
					continue;
				}

				var valueType = value.GetType();
				if (type == null)
				{
					type = valueType;
				}
				else if (type != valueType)
				{
					// One differing type settles the result as null, so the rest of the column is
					// not read.
					type = null;
					break;
				}
			}

			// Cell range should be able to accommodate null values.
			if (emptyValue && type != null && type.IsValueType)
				type = typeof(Nullable<>).MakeGenericType(type);

			// If some picture is over some cell it is possible that its value type is undetermined.
			if (type != null)
			{
				foreach (var excelPicture in cellRange.Parent.Pictures)
				{
					// Excel surface doesn't support pictures spanning multiple cells so this one also doesn't.
					var fromCell = excelPicture.Position.From;
					var toCell = excelPicture.Position.To;

					if (fromCell.Row.Index != toCell.Row.Index || fromCell.Column.Index != toCell.Column.Index)
						continue;

					if (cellRange.IsRowColumnOutOfRange(fromCell.Row.Index, fromCell.Column.Index))
						continue;

					// columnIndex here is relative to the range, so the picture's absolute column is
					// made relative before they are compared.
					if (fromCell.Column.Index - cellRange.FirstColumnIndex != columnIndex)
						continue;

					type = null;
					break;
				}
			}

			return type;
		}

		/// <summary>
		/// Header clicks have negative indexes and are ignored. Only link cells react, and their
		/// Tag holds the location set in CreateCell.
		/// </summary>
		private static void CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex < 0 || e.RowIndex < 0)
				return;

			var dataGridView = (DataGridView) sender;

			var linkCell = dataGridView[e.ColumnIndex, e.RowIndex] as DataGridViewLinkCell;
			if (linkCell == null)
				return;

			var hyperlink = linkCell.Tag as string;

			// Only absolute http, https or mailto URIs are handed to the shell; any other
			// location, including relative ones or null, is ignored.
			if (IsWebOrMailLink(hyperlink))
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(hyperlink) { UseShellExecute = true });
		}

		/// <summary>
		/// Uri.TryCreate with UriKind.Absolute rejects relative text; the scheme then must match
		/// one of the three listed exactly.
		/// </summary>
		private static bool IsWebOrMailLink(string hyperlink)
		{
			if (string.IsNullOrEmpty(hyperlink) || !Uri.TryCreate(hyperlink, UriKind.Absolute, out var uri))
				return false;

			return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto;
		}

		/// <summary>
		/// Leaves nulls and pairs of the same type to the grid's default comparison. Differing
		/// numeric types are compared as doubles: int 3 against double 2.5 gives 1. Other mixed
		/// pairs are ordered by the ordinal order of their type full names, so in ascending order
		/// all System.DateTime values come before System.String values.
		/// </summary>
		private static void SortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			// Pass null values to the DataGridView to handle them automatically.
			if (e.CellValue1 == null || e.CellValue2 == null)
				return;

			// Perform type-specific comparison for different types.
			var valueType1 = e.CellValue1.GetType();
			var valueType2 = e.CellValue2.GetType();
			if (valueType1 != valueType2)
			{
				if (Utilities.IsNumericType(valueType1) && Utilities.IsNumericType(valueType2))
				{
					var value1 = Convert.ToDouble(e.CellValue1, CultureInfo.InvariantCulture);
					var value2 = Convert.ToDouble(e.CellValue2, CultureInfo.InvariantCulture);
					e.SortResult = value1.CompareTo(value2);
					e.Handled = true;
					return;
				}

				e.SortResult = String.Compare(valueType1.FullName, valueType2.FullName, StringComparison.Ordinal);
				e.Handled = true;
			}
		}
		
		/// <summary>
		/// Builds the CellPainting handler for hatched cells. Header cells, which have negative
		/// indexes, and cells not found in the map get default painting. A mapped cell's bounds are
		/// filled with a hatch brush in its pattern colours, then only the content is painted, and
		/// Handled stops the default painting. Lookup is by cell instance, so a cell replaced after
		/// export paints normally.
		/// </summary>
		private static DataGridViewCellPaintingEventHandler CreatePaintingEventHandler(DataGridView dataGridView, Dictionary<DataGridViewCell, FillPatternInfo> hatchedCellFills)
		{
			return (sender, e) =>
			{
				// Do not paint anything, just return.
				if (e.RowIndex < 0 || e.ColumnIndex < 0)
					return;

				var dataGridViewCell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];

				// Only custom paint hatched cells.
				if (!hatchedCellFills.TryGetValue(dataGridViewCell, out var hatchedCellFill))
					return;

				var graphics = e.Graphics;
				var brush = new HatchBrush(hatchedCellFill.PatternStyle, hatchedCellFill.PatternForegroundColor, hatchedCellFill.PatternBackgroundColor);
				graphics.FillRectangle(brush, e.CellBounds);

				e.PaintContent(e.CellBounds);
				e.Handled = true;
			};
		}

		/// <summary>
		/// Maps the spreadsheet's separate vertical and horizontal alignment to one grid alignment.
		/// General, or any horizontal value other than Left, Center or Right, becomes Left within
		/// its vertical band. A vertical style outside Top, Center and Bottom gives NotSet.
		/// </summary>
		private static DataGridViewContentAlignment GetContentAlignmentFromCellStyle(VerticalAlignmentStyle verticalAlignment, HorizontalAlignmentStyle horizontalAlignment)
		{
			switch (verticalAlignment)
			{
				case VerticalAlignmentStyle.Top:
					switch (horizontalAlignment)
					{
						case HorizontalAlignmentStyle.Left:
							return DataGridViewContentAlignment.TopLeft;
						case HorizontalAlignmentStyle.Center:
							return DataGridViewContentAlignment.TopCenter;
						case HorizontalAlignmentStyle.Right:
							return DataGridViewContentAlignment.TopRight;
						default: // HorizontalAlignmentStyle.General
							return DataGridViewContentAlignment.TopLeft;
					}
				case VerticalAlignmentStyle.Center:
					switch (horizontalAlignment)
					{
						case HorizontalAlignmentStyle.Left:
							return DataGridViewContentAlignment.MiddleLeft;
						case HorizontalAlignmentStyle.Center:
							return DataGridViewContentAlignment.MiddleCenter;
						case HorizontalAlignmentStyle.Right:
							return DataGridViewContentAlignment.MiddleRight;
						default: // HorizontalAlignmentStyle.General
							return DataGridViewContentAlignment.MiddleLeft;
					}
				case VerticalAlignmentStyle.Bottom:
					switch (horizontalAlignment)
					{
						case HorizontalAlignmentStyle.Left:
							return DataGridViewContentAlignment.BottomLeft;
						case HorizontalAlignmentStyle.Center:
							return DataGridViewContentAlignment.BottomCenter;
						case HorizontalAlignmentStyle.Right:
							return DataGridViewContentAlignment.BottomRight;
						default: // HorizontalAlignmentStyle.General
							return DataGridViewContentAlignment.BottomLeft;
					}
				default: // VerticalAlignmentStyle.Justify
					return DataGridViewContentAlignment.NotSet;
			}
		}

		/// <summary>
		/// Keeps the vertical band and picks the horizontal part from the value type. Bool centres,
		/// and int, double and DateTime, nullable or not, go right. NotSet is placed in the Bottom
		/// band, and only there does string force left. For example, MiddleLeft with double gives
		/// MiddleRight. Other types, such as decimal or long, keep the given alignment.
		/// </summary>
		private static DataGridViewContentAlignment GetAlignmentFromValueType(DataGridViewContentAlignment alignment, Type valueType)
		{
			switch (alignment)
			{
				case DataGridViewContentAlignment.NotSet:
					if (valueType == typeof(bool) || valueType == typeof(bool?))
						return DataGridViewContentAlignment.BottomCenter;
					if (valueType == typeof(int) || valueType == typeof(int?) ||
					    valueType == typeof(double) || valueType == typeof(double?) ||
					    valueType == typeof(DateTime) || valueType == typeof(DateTime?))
						return DataGridViewContentAlignment.BottomRight;
					if (valueType == typeof(string))
						return DataGridViewContentAlignment.BottomLeft;
					return alignment;
				case DataGridViewContentAlignment.TopLeft:
				case DataGridViewContentAlignment.TopCenter:
				case DataGridViewContentAlignment.TopRight:
					if (valueType == typeof(bool) || valueType == typeof(bool?))
						return DataGridViewContentAlignment.TopCenter;
					if (valueType == typeof(int) || valueType == typeof(int?) ||
					    valueType == typeof(double) || valueType == typeof(double?) ||
					    valueType == typeof(DateTime) || valueType == typeof(DateTime?))
						return DataGridViewContentAlignment.TopRight;
					return alignment;
				case DataGridViewContentAlignment.MiddleLeft:
				case DataGridViewContentAlignment.MiddleCenter:
				case DataGridViewContentAlignment.MiddleRight:
					if (valueType == typeof(bool) || valueType == typeof(bool?))
						return DataGridViewContentAlignment.MiddleCenter;
					if (valueType == typeof(int) || valueType == typeof(int?) ||
					    valueType == typeof(double) || valueType == typeof(double?) ||
					    valueType == typeof(DateTime) || valueType == typeof(DateTime?))
						return DataGridViewContentAlignment.MiddleRight;
					return alignment;
				case DataGridViewContentAlignment.BottomLeft:
				case DataGridViewContentAlignment.BottomCenter:
				case DataGridViewContentAlignment.BottomRight:
					if (valueType == typeof(bool) || valueType == typeof(bool?))
						return DataGridViewContentAlignment.BottomCenter;
					if (valueType == typeof(int) || valueType == typeof(int?) ||
					    valueType == typeof(double) || valueType == typeof(double?) ||
					    valueType == typeof(DateTime) || valueType == typeof(DateTime?))
						return DataGridViewContentAlignment.BottomRight;
					return alignment;
				default:
					return alignment;
			}
		}

		/// <summary>
		/// Keeps the Top or Bottom band, and puts NotSet and Middle alignments in the Middle band.
		/// The horizontal part comes from the number format's alignment, where anything other than
		/// Left or Center means right.
		/// </summary>
		private static DataGridViewContentAlignment GetAlignmentFromFormattingAlignment(DataGridViewContentAlignment alignment, NumberFormatAlignment formattingAlignment)
		{
			switch (alignment)
			{
				case DataGridViewContentAlignment.TopLeft:
				case DataGridViewContentAlignment.TopCenter:
				case DataGridViewContentAlignment.TopRight:
					switch (formattingAlignment)
					{
						case NumberFormatAlignment.Left:
							return DataGridViewContentAlignment.TopLeft;
						case NumberFormatAlignment.Center:
							return DataGridViewContentAlignment.TopCenter;
						default:
							return DataGridViewContentAlignment.TopRight;
					}
				case DataGridViewContentAlignment.BottomLeft:
				case DataGridViewContentAlignment.BottomCenter:
				case DataGridViewContentAlignment.BottomRight:
					switch (formattingAlignment)
					{
						case NumberFormatAlignment.Left:
							return DataGridViewContentAlignment.BottomLeft;
						case NumberFormatAlignment.Center:
							return DataGridViewContentAlignment.BottomCenter;
						default:
							return DataGridViewContentAlignment.BottomRight;
					}
				default:
					switch (formattingAlignment)
					{
						case NumberFormatAlignment.Left:
							return DataGridViewContentAlignment.MiddleLeft;
						case NumberFormatAlignment.Center:
							return DataGridViewContentAlignment.MiddleCenter;
						default:
							return DataGridViewContentAlignment.MiddleRight;
					}
			}
		}

		#endregion
		#region Export

		/// <summary>
		/// Handles integral target types, and object cells that hold a formattable value. Text that
		/// parses as an invariant-culture number with a fractional part switches the cell's
		/// ValueType to double, for example "2.5" gives 2.5 % 1 = 0.5. Whole numbers such as "3"
		/// keep the type of the existing value. ParsingApplied tells the grid that parsing was done
		/// here.
		/// </summary>
		private static void CellParsing(object sender, DataGridViewCellParsingEventArgs e)
		{
			var dataGridView = (DataGridView) sender;
			var cell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];

			var desiredType = e.DesiredType;
			// A nullable target such as int? is unwrapped to int, so it passes the integral check.
			if (desiredType.IsGenericType && desiredType.GetGenericTypeDefinition() == typeof(Nullable<>))
				desiredType = e.DesiredType.GetGenericArguments()[0];

			// If cell type is object and some formatting value was applied we want parsed value in format type.
			if (Utilities.IsIntegralType(desiredType) || (desiredType == typeof(object) && Utilities.IsFormattingValue(cell.Value)))
			{
				if (e.Value is string
				    && double.TryParse((string) e.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
				    && number % 1.0 != 0.0)
					cell.ValueType = typeof(double);
				else if (cell.Value != null)
					cell.ValueType = cell.Value.GetType();
				e.ParsingApplied = true;
			}
		}

		/// <summary>
		/// Formats a cell's displayed value with the spreadsheet number format. The factory is read
		/// from dataGridView.Tag; this handler is attached only by Export, which stores the factory
		/// there first.
		/// </summary>
		private static void CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (e.CellStyle == null)
				return;

			var dataGridView = (DataGridView) sender;
			var cell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];

			// If cell is in edit mode don't format cell value and just return .ToString().
			if (cell.IsInEditMode)
			{
				// While editing, the raw value's text is shown so the user edits the underlying
				// value, not its formatted display. Bool cells are left to the check box.
				if (cell.Value != null && cell.ValueType != typeof(bool) && cell.ValueType != typeof(bool?))
				{
					e.Value = cell.Value.ToString();
					e.FormattingApplied = true;
				}
				return;
			}

			if (!Utilities.IsFormattingValue(e.Value))
				return;

			NumberFormatAlignment formattingAlignment = default(NumberFormatAlignment);
			SpreadsheetColor? formattingColor = null;
			var numberFormatFactory = (NumberFormatFactory) dataGridView.Tag;
			// The factory may return an alignment and a colour for the format; the alignment keeps
			// the cell's vertical band, and a colour replaces the fore colour.
			e.Value = numberFormatFactory.GetOrCreateFormattedValue(e.Value, e.CellStyle.Format, ref formattingAlignment, ref formattingColor);
			e.CellStyle.Alignment = GetAlignmentFromFormattingAlignment(e.CellStyle.Alignment, formattingAlignment);
			if (formattingColor != null)
				e.CellStyle.ForeColor = formattingColor.Value;
			e.FormattingApplied = true;
		}

		/// <summary>
		/// Shows the grid's data error in a warning box with a retry hint, and clears
		/// ThrowException so the grid does not rethrow the exception.
		/// </summary>
		private static void DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			var message = new System.Text.StringBuilder(e.Exception.Message);
			message.AppendLine();
			message.Append("Please try again.");
			MessageBox.Show(message.ToString(), "Data Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			e.ThrowException = false;
		}

		/// <summary>
		/// Writes the grid into the worksheet. Column widths, and header texts when columnHeaders
		/// is set, go to startRowIndex; data rows then start one row lower. For example, with start
		/// 0 and headers, the header goes to row 0 and grid row 0 goes to worksheet row 1.
		/// </summary>
		private static void Import(ExcelWorksheet excelWorksheet, int startRowIndex, int startColumnIndex, bool columnHeaders, DataGridView dataGridView)
		{
			UpdateColumnsSize(excelWorksheet, startRowIndex, startColumnIndex, columnHeaders, dataGridView.Columns);
			if (columnHeaders)
				startRowIndex++;
			UpdateRowsSize(excelWorksheet, startRowIndex, dataGridView.Rows);
			UpdateCells(excelWorksheet, startRowIndex, startColumnIndex, dataGridView);
		}

		private static void UpdateColumnsSize(ExcelWorksheet excelWorksheet, int startRowIndex, int startColumnIndex, bool columnHeaders, DataGridViewColumnCollection columns)
		{
			for (var i = 0; i < columns.Count; i++)
				UpdateColumnSize(excelWorksheet, startRowIndex, startColumnIndex + i, columnHeaders, columns[i]);
		}

		private static void UpdateColumnSize(ExcelWorksheet excelWorksheet, int rowIndex, int columnIndex, bool columnHeaders, DataGridViewColumn column)
		{
			// Converts pixels to 1/256 zero-character-width units, truncated to an int.
			excelWorksheet.Columns[columnIndex].Width = (int) LengthUnitConverter.Convert(column.Width, LengthUnit.Pixel, LengthUnit.ZeroCharacterWidth256thPart);

			if (columnHeaders)
				UpdateCell(excelWorksheet, rowIndex, columnIndex, column.HeaderCell);
		}

		private static void UpdateRowsSize(ExcelWorksheet excelWorksheet, int startRowIndex, DataGridViewRowCollection rows)
		{
			for (var i = 0; i < rows.Count; i++)
				UpdateRowSize(excelWorksheet.Rows[startRowIndex + i], rows[i]);
		}

		private static void UpdateRowSize(ExcelRow excelRow, DataGridViewRow row)
		{
			// Converts pixels to twips, truncated to an int.
			excelRow.Height = (int) LengthUnitConverter.Convert(row.Height, LengthUnit.Pixel, LengthUnit.Twip);
		}

		private static void UpdateCells(ExcelWorksheet excelWorksheet, int startRowIndex, int startColumnIndex, DataGridView dataGridView)
		{
			var rows = dataGridView.Rows;
			for (var i = 0; i < rows.Count; i++)
			{
				var rowIndex = startRowIndex + i;
				var cells = rows[i].Cells;
				for (var j = 0; j < cells.Count; j++)
					UpdateCell(excelWorksheet, rowIndex, startColumnIndex + j, cells[j]);
			}
		}

		private static void UpdateCell(ExcelWorksheet excelWorksheet, int rowIndex, int columnIndex, DataGridViewCell cell)
		{
			var excelCell = excelWorksheet.Cells[rowIndex, columnIndex];

			// Values of a type the spreadsheet library supports are stored as is, and others as
			// their ToString text. Button cells clear the value, and image cells become pictures.
			// Any other cell kind leaves the worksheet value untouched.
			if (cell is DataGridViewCheckBoxCell || cell is DataGridViewComboBoxCell || cell is DataGridViewHeaderCell || cell is DataGridViewLinkCell || cell is DataGridViewTextBoxCell)
				excelCell.Value = (cell.Value == null || ExcelFile.SupportsType(cell.Value.GetType())) ? cell.Value : cell.Value.ToString();
			else if (cell is DataGridViewButtonCell)
				excelCell.Value = null;
			else if (cell is DataGridViewImageCell)
				UpdateImageCell(excelWorksheet, rowIndex, columnIndex, (DataGridViewImageCell) cell);

			// A link cell writes its Tag text back as an external hyperlink with its tooltip. For
			// other cells a non-empty tooltip becomes a comment, the reverse of what CreateCell
			// does.
			if (cell is DataGridViewLinkCell)
			{
				excelCell.Hyperlink.IsExternal = true;
				excelCell.Hyperlink.Location = cell.Tag as string;
				excelCell.Hyperlink.ToolTip = cell.ToolTipText;
			}
			else if (!string.IsNullOrEmpty(cell.ToolTipText))
			{
				excelCell.Comment.Text = cell.ToolTipText;
			}

			UpdateCellFromCellStyle(excelCell, cell.Style);
		}

		/// <summary>
		/// Adds the cell's image as a picture anchored inside that one cell. Images whose RawFormat
		/// has no mapping are skipped. For Zoom or Stretch layouts, the padding becomes offsets
		/// from the cell's edges. For Normal layout, the image is centred: a column 1000 EMU wide
		/// with a 600 EMU image gives offsets 200 and 800.
		/// </summary>
		private static void UpdateImageCell(ExcelWorksheet excelWorksheet, int rowIndex, int columnIndex, DataGridViewImageCell cell)
		{
			var image = cell.Value as Image;
			if (image == null || !GetFormatFromImage(image.RawFormat, out var imageFormat, out var pictureFormat))
				return;

			// Insert picture value.
			var memoryStream = new MemoryStream();
			image.Save(memoryStream = new MemoryStream(), imageFormat);

			// Insert the picture with calculated position in cell.
			var excelRow = excelWorksheet.Rows[rowIndex];
			var excelColumn = excelWorksheet.Columns[columnIndex];

			// Calculate right picture part offsets and according to it insert picture.
			var imagePadding = cell.Style.Padding;

			long offsetColumnFrom;
			long offsetRowFrom;
			long offsetColumnTo;
			long offsetRowTo;

			if (cell.ImageLayout != DataGridViewImageCellLayout.Normal)
			{
				offsetColumnFrom = LengthUnitConverter.ConvertPixelToEmu(imagePadding.Left);
				offsetRowFrom = LengthUnitConverter.ConvertPixelToEmu(imagePadding.Top);
				offsetColumnTo = excelColumn.ExtentEmuVisible - LengthUnitConverter.ConvertPixelToEmu(imagePadding.Right);
				offsetRowTo = excelRow.ExtentEmuVisible - LengthUnitConverter.ConvertPixelToEmu(imagePadding.Bottom);
			}
			else
			{
				// If cell image is smaller than cell size it is aligned in the middle.
				offsetColumnFrom = (excelColumn.ExtentEmuVisible - LengthUnitConverter.ConvertPixelToEmu(image.Size.Width)) / 2;
				offsetRowFrom = (excelRow.ExtentEmuVisible - LengthUnitConverter.ConvertPixelToEmu(image.Size.Height)) / 2;
				offsetColumnTo = (excelColumn.ExtentEmuVisible + LengthUnitConverter.ConvertPixelToEmu(image.Size.Width)) / 2;
				offsetRowTo = (excelRow.ExtentEmuVisible + LengthUnitConverter.ConvertPixelToEmu(image.Size.Height)) / 2;
			}

			// Both anchors use the same cell, matching AddPictures, which only reads pictures
			// confined to one cell. Move mode lets the picture follow its cell.
			var picture = excelWorksheet.Pictures.Add(memoryStream, pictureFormat, new AnchorCell(excelColumn, excelRow, offsetColumnFrom, offsetRowFrom), new AnchorCell(excelColumn, excelRow, offsetColumnTo, offsetRowTo));
			picture.Position.Mode = PositioningMode.Move;
		}

		/// <summary>
		/// When the grid style still carries the spreadsheet style stored by UpdateCellStyle, that
		/// style is reassigned as is and the grid style's other properties are not read. Otherwise
		/// each property is mapped onto the cell's current style.
		/// </summary>
		private static void UpdateCellFromCellStyle(ExcelCell excelCell, DataGridViewCellStyle cellStyle)
		{
			var excelCellStyle = cellStyle.Tag as CellStyle;
			if (excelCellStyle != null)
			{
				excelCell.Style = excelCellStyle;
				return;
			}

			excelCellStyle = excelCell.Style;

			if (cellStyle.Alignment != DataGridViewContentAlignment.NotSet)
			{
				excelCellStyle.HorizontalAlignment = GetHorizontalAlignmentStyleFromContentAlignment(cellStyle.Alignment);
				excelCellStyle.VerticalAlignment = GetVerticalAlignmentStyleFromContentAlignment(cellStyle.Alignment);
			}
			// White, Transparent and empty back colours count as no fill; any other colour becomes
			// a solid fill.
			if (cellStyle.BackColor != Color.White && cellStyle.BackColor != Color.Transparent
			    && !cellStyle.BackColor.IsEmpty)
			{
				excelCellStyle.FillPattern.PatternStyle = FillPatternStyle.Solid;
				excelCellStyle.FillPattern.PatternForegroundColor = cellStyle.BackColor;
			}
			if (cellStyle.Font != null)
				UpdateFontFromCellStyleFont(excelCellStyle.Font, cellStyle.Font);
			excelCellStyle.Font.Color = cellStyle.ForeColor;
			// The Format string is copied straight into NumberFormat.
			excelCellStyle.NumberFormat = cellStyle.Format;
			excelCellStyle.WrapText = cellStyle.WrapMode == DataGridViewTriState.True;
			// Relies on HorizontalAlignment having just been set above, since the indent is read
			// from the left or the right padding according to it.
			excelCellStyle.Indent = GetIndentFromPadding(cellStyle.Padding, excelCellStyle.HorizontalAlignment);
		}

		private static HorizontalAlignmentStyle GetHorizontalAlignmentStyleFromContentAlignment(DataGridViewContentAlignment alignment)
		{
			switch (alignment)
			{
				case DataGridViewContentAlignment.TopLeft:
				case DataGridViewContentAlignment.MiddleLeft:
				case DataGridViewContentAlignment.BottomLeft:
					return HorizontalAlignmentStyle.Left;
				case DataGridViewContentAlignment.TopCenter:
				case DataGridViewContentAlignment.MiddleCenter:
				case DataGridViewContentAlignment.BottomCenter:
					return HorizontalAlignmentStyle.Center;
				case DataGridViewContentAlignment.TopRight:
				case DataGridViewContentAlignment.MiddleRight:
				case DataGridViewContentAlignment.BottomRight:
					return HorizontalAlignmentStyle.Right;
				default: // DataGridViewContentAlignment.NotSet
					return HorizontalAlignmentStyle.General;
			}
		}

		private static VerticalAlignmentStyle GetVerticalAlignmentStyleFromContentAlignment(DataGridViewContentAlignment alignment)
		{
			switch (alignment)
			{
				case DataGridViewContentAlignment.TopLeft:
				case DataGridViewContentAlignment.TopCenter:
				case DataGridViewContentAlignment.TopRight:
					return VerticalAlignmentStyle.Top;

				case DataGridViewContentAlignment.MiddleLeft:
				case DataGridViewContentAlignment.MiddleCenter:
				case DataGridViewContentAlignment.MiddleRight:
					return VerticalAlignmentStyle.Center;

				case DataGridViewContentAlignment.BottomLeft:
				case DataGridViewContentAlignment.BottomCenter:
				case DataGridViewContentAlignment.BottomRight:
					return VerticalAlignmentStyle.Bottom;

				default: // DataGridViewContentAlignment.NotSet
					return VerticalAlignmentStyle.Center;
			}
		}

		private static void UpdateFontFromCellStyleFont(ExcelFont excelFont, Font font)
		{
			excelFont.Name = font.Name;
			excelFont.Size = GetFontSizeInPoints(font.SizeInPoints);
			UpdateFontFromFontStyle(excelFont, font.Style);
		}

		private static void UpdateFontFromFontStyle(ExcelFont excelFont, FontStyle fontStyle)
		{
			// Bold maps to weight 700 and regular to 400, both on the matching side of
			// GetFontStyle's 550 threshold, so boldness survives a round trip.
			excelFont.Weight = GetFontStyleIntValue(fontStyle, FontStyle.Bold) ? 700 : 400;
			excelFont.Italic = GetFontStyleIntValue(fontStyle, FontStyle.Italic);
			excelFont.Strikeout = GetFontStyleIntValue(fontStyle, FontStyle.Strikeout);
			excelFont.UnderlineStyle = GetFontStyleIntValue(fontStyle, FontStyle.Underline) ? UnderlineStyle.Single : UnderlineStyle.None;
		}

		private static bool GetFontStyleIntValue(FontStyle fontStyle, FontStyle fontStyleBit)
		{
			// True only when every bit of fontStyleBit is set in fontStyle.
			return (fontStyle & fontStyleBit) == fontStyleBit;
		}

		private static int GetFontSizeInPoints(float size)
		{
			// Converts points to twips, 20 per point, truncated: 11 pt gives 220.
			return (int) LengthUnitConverter.Convert(size, LengthUnit.Point, LengthUnit.Twip);
		}

		/// <summary>
		/// Converts the padding on the aligned side back to a whole number of zero-character
		/// widths, rounded. Any alignment other than Left or Right, or zero padding, gives an
		/// indent of 0.
		/// </summary>
		private static int GetIndentFromPadding(Padding padding, HorizontalAlignmentStyle horizontalAlignment)
		{
			if (horizontalAlignment == HorizontalAlignmentStyle.Left && padding.Left > 0)
				return (int) Math.Round(LengthUnitConverter.Convert(padding.Left, LengthUnit.Pixel, LengthUnit.ZeroCharacterWidth));
			if (horizontalAlignment == HorizontalAlignmentStyle.Right && padding.Right > 0)
				return (int) Math.Round(LengthUnitConverter.Convert(padding.Right, LengthUnit.Pixel, LengthUnit.ZeroCharacterWidth));
			return 0;
		}

		/// <summary>
		/// Chooses the save format and the picture format from an image's RawFormat. Png, Emf and
		/// Wmf are all saved as PNG. An unknown format returns false, with Bmp in the out values
		/// only because they must be assigned.
		/// </summary>
		private static bool GetFormatFromImage(ImageFormat imageFormat, out ImageFormat actualImageFormat, out ExcelPictureFormat excelPictureFormat)
		{
			if (ImageFormat.Bmp.Equals(imageFormat))
			{
				actualImageFormat = ImageFormat.Bmp;
				excelPictureFormat = ExcelPictureFormat.Bmp;
				return true;
			}

			if (ImageFormat.Gif.Equals(imageFormat))
			{
				actualImageFormat = ImageFormat.Gif;
				excelPictureFormat = ExcelPictureFormat.Gif;
				return true;
			}

			if (ImageFormat.Jpeg.Equals(imageFormat))
			{
				actualImageFormat = ImageFormat.Jpeg;
				excelPictureFormat = ExcelPictureFormat.Jpeg;
				return true;
			}

			if (ImageFormat.Tiff.Equals(imageFormat))
			{
				actualImageFormat = ImageFormat.Tiff;
				excelPictureFormat = ExcelPictureFormat.Tiff;
				return true;
			}

			if (ImageFormat.Icon.Equals(imageFormat))
			{
				actualImageFormat = ImageFormat.Icon;
				excelPictureFormat = ExcelPictureFormat.Ico;
				return true;
			}

			if (ImageFormat.Png.Equals(imageFormat) || ImageFormat.Emf.Equals(imageFormat) || ImageFormat.Wmf.Equals(imageFormat))
			{
				actualImageFormat = ImageFormat.Png;
				excelPictureFormat = ExcelPictureFormat.Png;
				return true;
			}

			actualImageFormat = ImageFormat.Bmp;
			excelPictureFormat = ExcelPictureFormat.Bmp;
			return false;
		}

		#endregion

		#region Private Structs

		/// <summary>
		/// Holds a fill's colours and matching hatch style at export time, for the paint handler.
		/// </summary>
		private struct FillPatternInfo
		{
			#region Fields

			public readonly Color PatternForegroundColor;
			public readonly Color PatternBackgroundColor;
			public readonly HatchStyle PatternStyle;

			#endregion
			#region Constructors

			public FillPatternInfo(ExcelFillPattern excelFillPattern)
			{
				PatternForegroundColor = excelFillPattern.PatternForegroundColor;
				PatternBackgroundColor = excelFillPattern.PatternBackgroundColor;
				PatternStyle = GetHatchStyleFromFillPatternStyle(excelFillPattern.PatternStyle);
			}

			#endregion
			#region Methods

			/// <summary>
			/// Any style not listed, including Solid and None, throws ArgumentOutOfRangeException.
			/// CreateRowCells filters out Solid and None before constructing this struct.
			/// </summary>
			private static HatchStyle GetHatchStyleFromFillPatternStyle(FillPatternStyle patternStyle)
			{
				switch (patternStyle)
				{
					case FillPatternStyle.Gray6: return HatchStyle.Percent05;
					case FillPatternStyle.Gray12: return HatchStyle.Percent10;
					case FillPatternStyle.Gray25: return HatchStyle.Percent25;
					case FillPatternStyle.Gray50: return HatchStyle.Percent50;
					case FillPatternStyle.Gray75: return HatchStyle.Percent75;
					case FillPatternStyle.DiagonalStripe: return HatchStyle.LightUpwardDiagonal;
					case FillPatternStyle.ThinDiagonalStripe: return HatchStyle.DarkUpwardDiagonal;
					case FillPatternStyle.ReverseDiagonalStripe: return HatchStyle.LightDownwardDiagonal;
					case FillPatternStyle.ThinReverseDiagonalStripe: return HatchStyle.DarkDownwardDiagonal;
					case FillPatternStyle.HorizontalStripe: return HatchStyle.DarkHorizontal;
					case FillPatternStyle.ThinHorizontalStripe: return HatchStyle.LightHorizontal;
					case FillPatternStyle.VerticalStripe: return HatchStyle.DarkVertical;
					case FillPatternStyle.ThinVerticalStripe: return HatchStyle.LightVertical;
					case FillPatternStyle.ThinHorizontalCrosshatch: return HatchStyle.SmallGrid;
					case FillPatternStyle.DiagonalCrosshatch: return HatchStyle.SmallCheckerBoard;
					case FillPatternStyle.ThickDiagonalCrosshatch: return HatchStyle.Trellis;
					case FillPatternStyle.ThinDiagonalCrosshatch: return HatchStyle.OutlinedDiamond;
					default: throw new ArgumentOutOfRangeException("patternStyle");
				}
			}

			#endregion
		}

		#endregion

		#region Nested type: GridUpdateScope

		/// <summary>
		/// Suspends layout and begins initialization on creation, then ends them in reverse order
		/// on Dispose. Used in a using block, so the grid is resumed even if building the grid
		/// throws.
		/// </summary>
		private struct GridUpdateScope : IDisposable
		{
			#region Fields

			private readonly DataGridView dataGridView;

			#endregion
			#region Constructors

			public GridUpdateScope(DataGridView dataGridView)
			{
				this.dataGridView = dataGridView;
				dataGridView.SuspendLayout();
				((System.ComponentModel.ISupportInitialize) dataGridView).BeginInit();
			}

			#endregion
			#region Methods

			public void Dispose()
			{
				((System.ComponentModel.ISupportInitialize) dataGridView).EndInit();
				dataGridView.ResumeLayout();
			}

			#endregion
		}

		#endregion
	}

}
