/*
 * Copies data between a GemBox worksheet and a WinForms DataGridView in both directions. Export
 * clears the grid and picks a cell range, either from a header row found by a predicate, from the
 * used range, or from an explicit start and size. It then builds columns, then rows, then overlays
 * single-cell pictures, and hooks parsing, formatting, error, sort and link handlers. When cells
 * use hatched fills, it also installs a per-grid painting handler. Two pieces of state are shared:
 * the static dictionary that remembers each grid's painting handler so the next export can unhook
 * it, and the grid's Tag, which holds the number formatter read by the formatting handler. Import
 * writes column widths and visibility, optional header cells, row heights, then cell values,
 * hyperlinks, comments, pictures and styles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GemBox.Spreadsheet.NumberFormatParser;
using GemBox.Spreadsheet.RichData;

namespace GemBox.Spreadsheet.WinFormsUtilities
{
    /// <summary>
    /// Imports/exports data between worksheet and <see cref="DataGridView"/>.
    /// </summary>
    public static class DataGridViewConverter
    {
        /// <summary>
        /// Maps each grid that received a hatch-painting handler to that handler, so
        /// ClearDataGridView can detach it on the next export. The map is static and shared by all
        /// calls. An entry stays until that grid is exported again, and Dictionary.Add throws on a
        /// duplicate key, so every export must clear the grid before it adds a new entry.
        /// </summary>
        private static readonly Dictionary<DataGridView, DataGridViewCellPaintingEventHandler> dgvCellPaintingEventHandlers = new Dictionary<DataGridView, DataGridViewCellPaintingEventHandler>();

        /// <summary>
        /// Imports data from a <see cref="DataGridView"/> to a worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="dataGridView">The data grid view.</param>
        /// <param name="options">The import options.</param>
        /// <exception cref="System.ArgumentNullException"><i>worksheet</i> or <i>dataGridView</i> or <i>options</i> parameter is <c>null</c>.</exception>
        public static void ImportFromDataGridView(ExcelWorksheet worksheet, DataGridView dataGridView, ImportFromDataGridViewOptions options)
        {
            // All three arguments are checked before anything in the worksheet or grid is touched.
            if (worksheet == null)
                throw new ArgumentNullException("worksheet");
            if (dataGridView == null)
                throw new ArgumentNullException("dataGridView");
            if (options == null)
                throw new ArgumentNullException("options");

            // Only the start position and the header flag come from the options; the grid's own
            // column and row collections decide the size of what is written.
            ImportToWorksheet(worksheet, options.StartRow, options.StartColumn, options.ColumnHeaders, dataGridView);
        }

        /// <summary>
        /// Exports data from a worksheet to a <see cref="DataGridView"/>.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="dataGridView">The data grid view.</param>
        /// <param name="options">The export options.</param>
        /// <exception cref="System.ArgumentNullException"><i>worksheet</i> or <i>dataGridView</i> or <i>options</i> parameter is <c>null</c>.</exception>
        public static void ExportToDataGridView(ExcelWorksheet worksheet, DataGridView dataGridView, ExportToDataGridViewOptions options)
        {
            if (worksheet == null)
                throw new ArgumentNullException("worksheet");
            if (dataGridView == null)
                throw new ArgumentNullException("dataGridView");
            if (options == null)
                throw new ArgumentNullException("options");

            // Clearing must come first: it drops the old columns and rows and removes any earlier
            // painting handler, so the dictionary Add at the end of the export never meets a key
            // that is already there.
            ClearDataGridView(dataGridView);
            ExportFromWorksheet(worksheet, options.StartRow, options.StartColumn, options.NumberOfRows, options.NumberOfColumns, options.ColumnHeadersVisible, options.ColumnHeaders, dataGridView, options.HeaderCellPredicate, options.HeaderRowSearchingDirection);
        }

        #region Private

        /// <summary>
        /// Clears the <see cref="DataGridView"/> columns and rows collection.
        /// </summary>
        /// <param name="dgv">The data grid view.</param>
        private static void ClearDataGridView(DataGridView dgv)
        {
            dgv.Rows.Clear();
            dgv.Columns.Clear();

            DataGridViewCellPaintingEventHandler eventHandler;

            // Only grids whose previous export produced at least one hatched cell have an entry;
            // for the others this is a no-op.
            if (dgvCellPaintingEventHandlers.TryGetValue(dgv, out eventHandler))
            {
                dgv.CellPainting -= eventHandler;
                dgvCellPaintingEventHandlers.Remove(dgv);
            }
        }



        /// <summary>
        /// Picks the range in one of three ways. If a predicate is given, the matched header row
        /// becomes the first row and its values become column headers. Otherwise, when
        /// ColumnHeadersVisible is set, the whole used range is taken. In the remaining cases an
        /// explicit window is used. For example, startRow 2, startColumn 1, 10 rows and 3 columns
        /// give rows 2 to 11 and columns 1 to 3.
        /// </summary>
        private static void ExportFromWorksheet(ExcelWorksheet worksheet, int startRow, int startColumn, int numberOfRows, int numberOfColumns, bool columnHeadersVisible, bool columnHeaders, DataGridView dataGridView,
            Predicate<ExcelCell> headerCellPredicate, SearchingDirection headerRowSearchingDirection)
        {
            CellRange cellRange;

            if (headerCellPredicate != null)
            {
                // Returns -1 when no allocated cell satisfies the predicate.
                int headerRow = SearchHeaderRow(worksheet, headerCellPredicate, headerRowSearchingDirection);

                if (headerRow != -1)
                {
                    // This new start row only matters for the explicit-window branch below; the
                    // visible-headers branch uses headerRow directly.
                    startRow = headerRow;
                    columnHeaders = true; // Whole obtained header row will be used as a DataGridView column headers.
                }
                else
                {
                    // With no header row found, headers fall back to column letters even if the
                    // caller asked for header values.
                    columnHeaders = false; // No matched header row found.
                }

                if (columnHeadersVisible)
                {
                    CellRange usedCellRange = worksheet.GetUsedCellRange(true);

                    // A -1 result is below any valid first row index, so a failed search takes the
                    // whole used range; a found row trims the range to begin at the header row and
                    // keeps the used columns and last row.
                    if (headerRow < usedCellRange.FirstRowIndex) // If no header row was found.
                        cellRange = usedCellRange;
                    else
                        cellRange = worksheet.Cells.GetSubrangeAbsolute(headerRow, usedCellRange.FirstColumnIndex, usedCellRange.LastRowIndex, usedCellRange.LastColumnIndex);
                }
                else
                {
                    // Inclusive bounds, so the last index is start plus count minus one.
                    cellRange = worksheet.Cells.GetSubrangeAbsolute(startRow, startColumn, startRow + numberOfRows - 1, startColumn + numberOfColumns - 1);
                }
            }
            else if (columnHeadersVisible)
            {
                // Without a predicate, visible headers mean the whole used range is exported, and
                // the start and size options are ignored.
                cellRange = worksheet.GetUsedCellRange(true);
            }
            else
            {
                cellRange = worksheet.Cells.GetSubrangeAbsolute(startRow, startColumn, startRow + numberOfRows - 1, startColumn + numberOfColumns - 1);
            }

            // Layout and initialization stay suspended while columns and rows are built; the using
            // block ends them even if building throws.
            using (new GridSuspendScope(dataGridView))
            {
                // Replaces whatever Tag the grid held; DataGridView_CellFormatting casts the Tag
                // back to this factory, so the Tag must not be reassigned while the grid shows
                // exported data.
                dataGridView.Tag = new NumberFormatFactory(cellRange.Parent.Parent.Use1904DateSystem, false); // Necessary for formatting DateTime cells.

                // Sets the grid-wide default from the workbook's Normal style; columns and cells
                // then override it through UpdateStyle.
                UpdateFont(cellRange.Parent.Parent, dataGridView); // Must be called before setting the columns and rows.
                // Columns must exist before rows, because CreateCell reads
                // Columns[columnIndex].ValueType and each row is built against the column count.
                UpdateColumns(cellRange, dataGridView, columnHeaders);


                // Filled by UpdateRowCells with every grid cell that has a hatched fill. The
                // painting handler below captures this dictionary, so it lives as long as the
                // handler stays attached.
                Dictionary<DataGridViewCell, CellPatternInfo> cellPatterns = new Dictionary<DataGridViewCell, CellPatternInfo>();

                // Row headers are always on for export, so every row shows its 1-based worksheet
                // row number.
                UpdateRows(cellRange, dataGridView, columnHeaders, true, cellPatterns);
                // Pictures run after rows because they replace cells that already exist at
                // computed grid positions.
                UpdatePictures(cellRange, cellRange.Parent.Pictures, dataGridView, columnHeaders);

                // Removing before adding keeps exactly one subscription per handler when the same
                // grid is exported many times; removing a handler that is not attached does
                // nothing.
                dataGridView.CellParsing -= DataGridView_CellParsing;
                dataGridView.CellParsing += DataGridView_CellParsing;
                dataGridView.CellFormatting -= DataGridView_CellFormatting;
                dataGridView.CellFormatting += DataGridView_CellFormatting;
                dataGridView.DataError -= DataGridView_DataError;
                dataGridView.DataError += DataGridView_DataError;
                dataGridView.SortCompare -= DataGridView_SortCompare;
                dataGridView.SortCompare += DataGridView_SortCompare;

                // A handler is attached only when some cell needs hatch painting, so grids without
                // patterns keep the default painting.
                if (cellPatterns.Count > 0)
                {
                    // A local function, so it captures this export's dataGridView and
                    // cellPatterns; each export gets its own instance, which is why it is stored
                    // in the static map for later removal.
                    void OnDataGridViewCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
                    {
                        // Header cells have a negative row or column index and are left to default
                        // painting. Selected cells also fall through, so the selection highlight
                        // is not covered by the hatch.
                        if (e.RowIndex < 0 || e.ColumnIndex < 0 || (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
                            return;

                        // Looks up the cell object that UpdateRowCells registered; cells without
                        // an entry keep default painting.
                        if (cellPatterns.TryGetValue(dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex], out CellPatternInfo cellPattern))
                        {
                            // The order matters: the background first, then the hatch over the
                            // whole cell bounds, then the content on top. Setting Handled stops
                            // the grid from painting the cell again over the hatch.
                            e.PaintBackground(e.CellBounds, true);

                            using (HatchBrush hb = new HatchBrush(cellPattern.GetHatchStyle(), cellPattern.GetForeColor(), cellPattern.GetBackColor()))
                            {
                                e.Graphics.FillRectangle(hb, e.CellBounds);
                                e.PaintContent(e.CellBounds);
                                e.Handled = true;
                            }
                        }
                    }

                    dataGridView.CellPainting += OnDataGridViewCellPainting;
                    // Recorded so the next ClearDataGridView for this grid can unsubscribe it.
                    dgvCellPaintingEventHandlers.Add(dataGridView, OnDataGridViewCellPainting);
                }
            }
        }

        /// <summary>
        /// Searching Down walks the used range in enumeration order and returns the row of the
        /// first matching cell. Searching otherwise walks rows from index Rows.Count down to 0 over
        /// their allocated cells and returns the highest row index that holds a match. Both
        /// directions return -1 when nothing matches.
        /// </summary>
        private static int SearchHeaderRow(ExcelWorksheet worksheet, Predicate<ExcelCell> headerCellPredicate, SearchingDirection direction)
        {
            if (direction == SearchingDirection.Down)
            {
                CellRangeEnumerator enumerator = worksheet.GetUsedCellRange(true).GetReadEnumerator();

                while (enumerator.MoveNext())
                {
                    if (headerCellPredicate(enumerator.Current))
                        return enumerator.CurrentRow;
                }
            }
            else
            {
                ExcelRow row;

                for (int i = worksheet.Rows.Count; i >= 0; --i)
                {
                    row = worksheet.Rows[i];
                    foreach (ExcelCell cell in row.AllocatedCells)
                    {
                        if (headerCellPredicate(cell))
                            return i;
                    }
                }
            }

            // -1 is the "not found" marker that ExportFromWorksheet tests for.
            return -1;
        }


        /// <summary>
        /// Only the Normal style's name and size are used; style flags are dropped by
        /// GetRegularFont.
        /// </summary>
        private static void UpdateFont(ExcelFile file, DataGridView dataGridView)
        {
            dataGridView.DefaultCellStyle.Font = GetRegularFont(file.Styles.Normal.Font);
        }

        private static Font GetRegularFont(ExcelFont font)
        {
            // Font sizes are stored in twips, twenty per point; for example, 220 twips gives an 11
            // point font.
            return new Font(font.Name, (float)LengthUnitConverter.Convert(font.Size, LengthUnit.Twip, LengthUnit.Point), FontStyle.Regular, GraphicsUnit.Point);
        }


        /// <summary>
        /// Adds one text-box column per range column, in range order, so grid column i matches
        /// worksheet column FirstColumnIndex + i.
        /// </summary>
        private static void UpdateColumns(CellRange cellRange, DataGridView dataGridView, bool columnHeaders)
        {
            for (int i = 0; i < cellRange.Width; i++)
            {
                dataGridView.Columns.Add(CreateColumn(cellRange.Parent.Columns[cellRange.FirstColumnIndex + i], cellRange, columnHeaders));
            }
        }

        /// <summary>
        /// The header text is the trimmed first-row value, converted with the invariant culture,
        /// when headers are taken from data; otherwise it is the column letter name from the
        /// worksheet column index. The value type comes from scanning the data rows below the
        /// header. Width and visibility copy the worksheet column, and the column style is mapped
        /// through UpdateStyle.
        /// </summary>
        private static DataGridViewTextBoxColumn CreateColumn(ExcelColumn column, CellRange cellRange, bool columnHeaders)
        {
            DataGridViewTextBoxColumn instance = new DataGridViewTextBoxColumn()
            {
                HeaderText = columnHeaders ? Convert.ToString(cellRange[0, column.Index - cellRange.FirstColumnIndex].Value, System.Globalization.CultureInfo.InvariantCulture).Trim() : ExcelColumnCollection.ColumnIndexToName(column.Index),
                ValueType = GetValueType(cellRange, column.Index - cellRange.FirstColumnIndex, columnHeaders)
            };

            instance.Width = column.DisplayWidthInPixels;
            // Text headers read from data are left-aligned, while letter names are centered.
            instance.HeaderCell.Style.Alignment = columnHeaders ? DataGridViewContentAlignment.MiddleLeft : DataGridViewContentAlignment.MiddleCenter;

            UpdateStyle(column.Style, instance.DefaultCellStyle, column.GetWorksheet());

            // A typed column gets its horizontal alignment from the type, for example right for
            // numbers and centered for booleans; the vertical part is kept.
            if (instance.ValueType != null)
                instance.DefaultCellStyle.Alignment = GetAlignment(instance.DefaultCellStyle.Alignment, instance.ValueType);

            instance.Visible = !column.Hidden;

            return instance;
        }


        /// <summary>
        /// When headers are on, the first range row already became the column header text, so rows
        /// start at index 1. A 5-row range with headers thus yields 4 grid rows.
        /// </summary>
        private static void UpdateRows(CellRange cellRange, DataGridView dataGridView, bool columnHeaders, bool rowHeaders, Dictionary<DataGridViewCell, CellPatternInfo> cellPatterns)
        {
            for (int i = columnHeaders ? 1 : 0; i < cellRange.Height; i++)
            {
                dataGridView.Rows.Add(CreateRow(cellRange.Parent.Rows[cellRange.FirstRowIndex + i], cellRange, dataGridView, rowHeaders, cellPatterns));
            }

            // Widens the row-header column so the longest row number fits.
            if (rowHeaders)
                dataGridView.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
        }

        private static DataGridViewRow CreateRow(ExcelRow row, CellRange cellRange, DataGridView dataGridView, Boolean rowHeaders, Dictionary<DataGridViewCell, CellPatternInfo> cellPatterns)
        {
            DataGridViewRow instance = new DataGridViewRow();

            // Rows with the default height keep the grid's own row height; others convert twips to
            // pixels.
            if (!row.IsHeightDefault)
                instance.Height = (int)LengthUnitConverter.Convert(row.Height, LengthUnit.Twip, LengthUnit.Pixel);

            if (rowHeaders)
            {
                // Worksheet indexes are 0-based, so row index 0 is labeled "1", matching the
                // sheet's row numbers.
                instance.HeaderCell.Value = (row.Index + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                instance.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomCenter;
            }

            UpdateRowCells(row, cellRange, instance, dataGridView, cellPatterns);

            instance.Visible = !row.Hidden;

            return instance;
        }

        /// <summary>
        /// Builds one grid cell per range column for this row. Inside a merged range, only the
        /// first cell of that range gets a grid cell; the other merged cells add nothing to the
        /// row. The index j passed to CreateCell is always the range column, not the position in
        /// the row's cell list.
        /// </summary>
        private static void UpdateRowCells(ExcelRow row, CellRange cellRange, DataGridViewRow instance, DataGridView dataGridView, Dictionary<DataGridViewCell, CellPatternInfo> cellPatterns)
        {
            for (int j = 0; j < cellRange.Width; j++)
            {
                ExcelCell cell = cellRange[row.Index - cellRange.FirstRowIndex, j];

                if (cell.MergedRange == null || cell.MergedRange[0] == cell)
                {
                    DataGridViewCell item = CreateCell(cell, dataGridView, j);
                    instance.Cells.Add(item);

                    ExcelFillPattern fillPattern = cell.Style.FillPattern;

                    // A solid fill is rendered as BackColor by UpdateStyle, and a cell with no
                    // fill needs nothing. Only the remaining hatch styles need the custom painting
                    // handler.
                    if ((fillPattern.PatternStyle != FillPatternStyle.None) && (fillPattern.PatternStyle != FillPatternStyle.Solid))
                    {
                        cellPatterns.Add(item, new CellPatternInfo(fillPattern));
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the cell kind from the value. A Boolean value gives a two-state check box, an
        /// external hyperlink gives a link cell carrying its location in Tag, and a rich picture
        /// value gives an image cell. Anything else gives a text box. Rich picture cells return
        /// early, so they get no value, style mapping or comment tooltip here.
        /// </summary>
        private static DataGridViewCell CreateCell(ExcelCell cell, DataGridView dataGridView, int columnIndex)
        {
            object value = cell.Value;
            DataGridViewCell instance = null;

            if (value is Boolean)
            {
                instance = new DataGridViewCheckBoxCell() { ThreeState = false };
            }
            else
            {
                if (cell.Hyperlink.Exists && cell.Hyperlink.IsExternal)
                {
                    instance = new DataGridViewLinkCell() { Tag = cell.Hyperlink.Location, ToolTipText = cell.Hyperlink.ToolTip };

                    // Subscribed once per grid, however many link cells are created, through the
                    // same remove-then-add pattern.
                    dataGridView.CellContentClick -= DataGridView_CellContentClick;
                    dataGridView.CellContentClick += DataGridView_CellContentClick;
                }
                else
                {
                    // Check if the cell has a RichPicture value
                    RichPictureValue richPicture = cell.Value as RichPictureValue;

                    if (richPicture != null)
                    {
                        instance = CreateRichPictureCell(cell, richPicture);
                        return instance;
                    }

                    instance = new DataGridViewTextBoxCell();
                }
            }


            // The raw cell value is stored unchanged; display text is produced later by
            // DataGridView_CellFormatting.
            instance.Value = value;

            UpdateStyle(cell.Style, instance.Style, cell.Parent);

            if (value != null)
            {
                // Per-cell alignment by value type is applied only when the column has no single
                // type, which means it got no type-based alignment, or when the cell has a style
                // of its own that UpdateStyle just copied.
                if (dataGridView.Columns[columnIndex].ValueType == null || !cell.Style.IsDefault)
                    instance.Style.Alignment = GetAlignment(instance.Style.Alignment, value.GetType());
            }

            // A cell comment becomes the tooltip and, for link cells, replaces the hyperlink
            // tooltip set above.
            if (cell.Comment.Exists)
                instance.ToolTipText = cell.Comment.Text;

            return instance;
        }


        /// <summary>
        /// Maps a GemBox style onto a grid style. A solid fill uses the pattern foreground color as
        /// BackColor; a hatched fill uses the pattern background color, and the hatch is painted
        /// over it later. Indent becomes padding of Indent × 3 × MaxDigitWidth pixels on the
        /// aligned side; for example, indent 2 with a 7 pixel digit width gives 42 pixels of left
        /// padding. Tag keeps the source style, so import can restore it unchanged.
        /// </summary>
        private static void UpdateStyle(CellStyle cellStyle, DataGridViewCellStyle dgvCellStyle, ExcelWorksheet worksheet)
        {
            dgvCellStyle.Alignment = GetAlignment(cellStyle.VerticalAlignment, cellStyle.HorizontalAlignment);

            if (cellStyle.FillPattern.PatternStyle != FillPatternStyle.None)
            {
                dgvCellStyle.BackColor = cellStyle.FillPattern.PatternStyle == FillPatternStyle.Solid ? cellStyle.FillPattern.PatternForegroundColor : cellStyle.FillPattern.PatternBackgroundColor;
            }

            dgvCellStyle.Font = GetFont(cellStyle.Font);
            dgvCellStyle.ForeColor = cellStyle.Font.Color;
            // The number format string travels in Format; the formatting handler passes it to the
            // NumberFormatFactory rather than letting the grid apply it.
            dgvCellStyle.Format = cellStyle.CurrentCultureNumberFormat;
            dgvCellStyle.FormatProvider = System.Globalization.CultureInfo.InvariantCulture;

            // Vertical text gets no indent padding, and a centered or general alignment gets zero
            // on both sides.
            if (!cellStyle.IsTextVertical && cellStyle.Indent > 0)
            {
                int leftPadding = cellStyle.HorizontalAlignment == HorizontalAlignmentStyle.Left ? cellStyle.Indent * 3 * worksheet.Parent.MaxDigitWidth : 0;
                int rightPadding = cellStyle.HorizontalAlignment == HorizontalAlignmentStyle.Right ? cellStyle.Indent * 3 * worksheet.Parent.MaxDigitWidth : 0;

                dgvCellStyle.Padding = new Padding(leftPadding, 0, rightPadding, 0);
            }

            if (cellStyle.WrapText)
                dgvCellStyle.WrapMode = DataGridViewTriState.True;

            // UpdateStyle(ExcelCell, DataGridViewCellStyle) checks this Tag first on import and
            // reuses the whole style when it is present.
            dgvCellStyle.Tag = cellStyle;
        }


        /// <summary>
        /// Only pictures whose two anchors lie in the same cell, and whose cell is inside the
        /// exported range, become image cells. The distances from the anchors to the cell edges
        /// become padding, so the image keeps its place within the cell.
        /// </summary>
        private static void UpdatePictures(CellRange cellRange, ExcelPictureCollection pictures, DataGridView dataGridView, bool columnHeaders)
        {
            foreach (ExcelPicture picture in pictures)
            {
                AnchorCell from = picture.Position.From;
                AnchorCell to = picture.Position.To;

                // Picture can only be added to a cell if it fits in one cell.
                if ((from.Row.Index == to.Row.Index) && (from.Column.Index == to.Column.Index)
                     && !cellRange.IsRowColumnOutOfRange(from.Row.Index, from.Column.Index))
                {
                    DataGridViewImageCell cell = CreatePictureCell(picture.PictureStream,
                        (int)LengthUnitConverter.Convert(from.ColumnOffset, LengthUnit.Point, LengthUnit.Pixel),
                        (int)LengthUnitConverter.Convert(from.RowOffset, LengthUnit.Point, LengthUnit.Pixel),
                        (int)LengthUnitConverter.Convert(to.Column.ExtentEmuVisible - to.ColumnOffset, LengthUnit.Point, LengthUnit.Pixel),
                        (int)LengthUnitConverter.Convert(to.Row.ExtentEmuVisible - to.RowOffset, LengthUnit.Point, LengthUnit.Pixel)
                    );

                    // Converts sheet coordinates to grid coordinates, subtracting one more row
                    // when the first range row became headers. For example, a picture in row 5 of
                    // a range starting at row 3 with headers lands in grid row 1.
                    int dataGridViewRowIndex = from.Row.Index - cellRange.FirstRowIndex - (columnHeaders ? 1 : 0);
                    int dataGridViewColumnIndex = from.Column.Index - cellRange.FirstColumnIndex;

                    // A picture sitting in the header row maps to grid row -1 and is dropped.
                    if (dataGridViewRowIndex >= 0)
                        dataGridView[dataGridViewColumnIndex, dataGridViewRowIndex] = cell;
                }
            }
        }

        /// <summary>
        /// Computes the picture margins as if the cell were centered both ways. The original
        /// alignments are saved and restored, so the worksheet cell's style is unchanged
        /// afterwards. The right and bottom padding are the cell's pixel size minus the margin on
        /// that side.
        /// </summary>
        private static DataGridViewImageCell CreateRichPictureCell(ExcelCell cell, RichPictureValue richPictureValue)
        {
            var h = cell.Style.HorizontalAlignment;
            var v = cell.Style.VerticalAlignment;

            cell.Style.HorizontalAlignment = HorizontalAlignmentStyle.Center;
            cell.Style.VerticalAlignment = VerticalAlignmentStyle.Center;

            richPictureValue.GetMarginsAndScaleForCell(cell, out double leftMarginInPoints, out double rightMarginInPoints, out double topMarginInPoints, out double bottomMarginInPoints);

            cell.Style.HorizontalAlignment = h;
            cell.Style.VerticalAlignment = v;

            return CreatePictureCell(
                richPictureValue.PictureStream,
                (int)LengthUnitConverter.Convert(leftMarginInPoints, LengthUnit.Point, LengthUnit.Pixel), // left margin
                (int)LengthUnitConverter.Convert(topMarginInPoints, LengthUnit.Point, LengthUnit.Pixel),  // top margin
                (int)cell.Column.GetWidth(LengthUnit.Pixel) - (int)LengthUnitConverter.Convert(rightMarginInPoints, LengthUnit.Point, LengthUnit.Pixel),   // right margin
                (int)cell.Row.GetHeight(LengthUnit.Pixel) - (int)LengthUnitConverter.Convert(bottomMarginInPoints, LengthUnit.Point, LengthUnit.Pixel)      // bottom margin
                    );
        }

        /// <summary>
        /// The image is decoded from the stream and zoomed into the area left inside the padding,
        /// centered.
        /// </summary>
        private static DataGridViewImageCell CreatePictureCell(MemoryStream stream, int left, int top, int right, int bottom)
        {
            DataGridViewImageCell instance = new DataGridViewImageCell(false);
            instance.Value = Image.FromStream(stream);
            instance.ImageLayout = DataGridViewImageCellLayout.Zoom;
            instance.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            instance.Style.Padding = new Padding(left, top, right, bottom);

            return instance;
        }


        /// <summary>
        /// Finds the single runtime type shared by all non-null data values in the column; any mix
        /// of types gives null, which leaves the column untyped. For example, values 1.0, null and
        /// 2.0 give Nullable&lt;Double&gt;, and 1.0 with "a" gives null. A column of only nulls
        /// also gives null.
        /// </summary>
        private static Type GetValueType(CellRange cellRange, int columnIndex, Boolean columnHeaders)
        {
            Type valueType = null;
            Boolean hasNulls = false;

            for (int i = columnHeaders ? 1 : 0; i < cellRange.Height; ++i)
            {
                Object value = cellRange[i, columnIndex].Value;

                if (value == null)
                {
                    hasNulls = true;
                    continue;
                }

                Type cellValueType = value.GetType();

                if (valueType == null)
                {
                    valueType = cellValueType;
                }
                else if (valueType != cellValueType)
                {
                    valueType = null;
                    break;
                }
            }

            if (hasNulls && valueType != null && valueType.IsValueType)
            {
                // To allow having null CheckBox cell, we must define value type as nullable.
                valueType = typeof(Nullable<>).MakeGenericType(valueType);
            }

            // Even a uniformly typed column is made untyped when a single-cell picture in the
            // range falls in it, since UpdatePictures will put an image cell there.
            if (valueType != null)
            {
                foreach (ExcelPicture picture in cellRange.Parent.Pictures)
                {
                    AnchorCell from = picture.Position.From;
                    AnchorCell to = picture.Position.To;

                    if ((from.Row.Index == to.Row.Index) && (from.Column.Index == to.Column.Index)
                         && !cellRange.IsRowColumnOutOfRange(from.Row.Index, from.Column.Index) && from.Column.Index - cellRange.FirstColumnIndex == columnIndex)
                    {
                        //Column has a picture in the body so do not set the value type.
                        valueType = null;
                        break;
                    }
                }
            }

            return valueType;
        }


        /// <summary>
        /// Handles edits in columns whose desired type the helper treats as integral, and in
        /// untyped columns whose current value is a formatting value. If the typed text parses with
        /// the invariant culture as a number with a fraction, the cell's ValueType switches to
        /// Double. For example, "3.5" typed into an integer column becomes a Double cell. Otherwise
        /// the cell keeps the type of its current value.
        /// </summary>
        private static void DataGridView_CellParsing(Object sender, DataGridViewCellParsingEventArgs e)
        {
            DataGridView dataGridView = (DataGridView)sender;
            DataGridViewCell cell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];

            Type type = e.DesiredType;

            // Nullable<T> column types, created by GetValueType for columns with nulls, are
            // unwrapped so the integral check sees T.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                type = e.DesiredType.GetGenericArguments()[0];

            if (Utilities.IsIntegralType(type) || (type == typeof(object) && Utilities.IsFormattingValue(cell.Value)))
            {
                double valueNumber;

                if (e.Value is String && Double.TryParse((String)e.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out valueNumber) && valueNumber % 1 != 0)
                {
                    cell.ValueType = typeof(Double);
                }
                else if (cell.Value != null)
                {
                    cell.ValueType = cell.Value.GetType();
                }

                // Marks the edit as parsed, so the grid takes e.Value as it is instead of running
                // its own conversion into the desired type.
                e.ParsingApplied = true;
            }
        }

        /// <summary>
        /// While a cell is being edited, its raw value is shown as plain text, except for Boolean
        /// cells, which must keep their check box value. Outside edit mode, formatting values are
        /// rendered by the workbook's NumberFormatFactory with the style's Format string. The
        /// factory also returns a horizontal alignment and an optional color for the cell. Other
        /// values fall through to the grid's default formatting.
        /// </summary>
        private static void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Without a cell style there is no Format to apply and no alignment to adjust.
            if (e.CellStyle == null)
                return;

            DataGridView dataGridView = (DataGridView)sender;
            DataGridViewCell cell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];

            if (cell.IsInEditMode)
            {
                if (cell.Value != null && cell.ValueType != typeof(Boolean) && cell.ValueType != typeof(Nullable<Boolean>))
                {
                    e.Value = cell.Value.ToString();
                    e.FormattingApplied = true;
                }
            }
            else if (Utilities.IsFormattingValue(e.Value))
            {
                // This is the factory stored at export; it carries the workbook's 1904 date
                // setting.
                NumberFormatFactory factory = (NumberFormatFactory)dataGridView.Tag;

                e.Value = factory.GetOrCreateFormattedValue(e.Value, e.CellStyle.Format, e.DesiredType == typeof(DateTime),
                    out PictureAlignment halign, out SpreadsheetColor? color);

                // The vertical part of the existing alignment is kept, and the horizontal part
                // comes from the formatter.
                e.CellStyle.Alignment = GetAlignment(e.CellStyle.Alignment, halign);

                // A color returned by the formatter overrides the font color only for this paint.
                if (color.HasValue)
                    e.CellStyle.ForeColor = color.Value;

                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// Shows the grid's data error with an extra message and suppresses the exception, so a bad
        /// entry does not throw out of the grid's event.
        /// </summary>
        private static void DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            StringBuilder sb = new StringBuilder(e.Exception.Message);
            sb.AppendLine();
            sb.Append(App.Messages.DataGridViewConverterErrorMessage);

            MessageBox.Show(sb.ToString(), App.AssemblyInformation.Product, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            e.ThrowException = false;
        }

        /// <summary>
        /// Opens the link location stored in the link cell's Tag when it is clicked.
        /// </summary>
        private static void DataGridView_CellContentClick(Object sender, DataGridViewCellEventArgs e)
        {
            // Check if cell ColumnIndex and RowIndex are valid indices.
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                DataGridViewLinkCell cell = ((DataGridView)sender)[e.ColumnIndex, e.RowIndex] as DataGridViewLinkCell;

                if (cell != null)
                {
                    String linkLocation = cell.Tag as String;

                    // Only absolute http, https or mailto addresses are passed to the shell;
                    // anything else, including an empty or relative location, is ignored.
                    if (!String.IsNullOrEmpty(linkLocation) && Uri.TryCreate(linkLocation, UriKind.Absolute, out Uri linkUri) && IsWebOrMailUri(linkUri))
                        Process.Start(new ProcessStartInfo(linkUri.AbsoluteUri) { UseShellExecute = true });
                }
            }
        }

        private static bool IsWebOrMailUri(Uri uri)
        {
            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto;
        }

        /// <summary>
        /// Custom ordering applies only when both values are non-null and of different runtime
        /// types. Two numeric types compare as doubles; for example, Int32 3 against Double 2.5
        /// gives 1. Other mixed types are ordered by their type full names, compared ordinally,
        /// which groups values by type. Same-type pairs and nulls are left to the grid's default
        /// comparison.
        /// </summary>
        private static void DataGridView_SortCompare(Object sender, DataGridViewSortCompareEventArgs e)
        {
            if (e.CellValue1 != null && e.CellValue2 != null)
            {
                Type type1 = e.CellValue1.GetType();
                Type type2 = e.CellValue2.GetType();

                if (type1 != type2)
                {
                    if (Utilities.IsNumericType(type1) && Utilities.IsNumericType(type2))
                    {
                        double val1 = Convert.ToDouble(e.CellValue1, System.Globalization.CultureInfo.InvariantCulture);
                        double val2 = Convert.ToDouble(e.CellValue2, System.Globalization.CultureInfo.InvariantCulture);

                        e.SortResult = val1.CompareTo(val2);
                        e.Handled = true;
                    }
                    else
                    {
                        e.SortResult = String.Compare(type1.FullName, type2.FullName, StringComparison.Ordinal);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Maps each hatch fill style to the nearest GDI+ hatch. Any style not listed here throws.
        /// Because CellPatternInfo is built for every pattern other than None and Solid, an
        /// unlisted pattern in a worksheet makes the export fail.
        /// </summary>
        private static HatchStyle GetHatchStyle(FillPatternStyle patternStyle)
        {
            switch (patternStyle)
            {
                case FillPatternStyle.Gray6:
                    return HatchStyle.Percent05;

                case FillPatternStyle.Gray12:
                    return HatchStyle.Percent10;

                case FillPatternStyle.Gray25:
                    return HatchStyle.Percent25;

                case FillPatternStyle.Gray50:
                    return HatchStyle.Percent50;

                case FillPatternStyle.Gray75:
                    return HatchStyle.Percent75;

                case FillPatternStyle.DiagonalStripe:
                    return HatchStyle.LightUpwardDiagonal;

                case FillPatternStyle.ThinDiagonalStripe:
                    return HatchStyle.DarkUpwardDiagonal;

                case FillPatternStyle.ReverseDiagonalStripe:
                    return HatchStyle.LightDownwardDiagonal;

                case FillPatternStyle.ThinReverseDiagonalStripe:
                    return HatchStyle.DarkDownwardDiagonal;

                case FillPatternStyle.HorizontalStripe:
                    return HatchStyle.DarkHorizontal;

                case FillPatternStyle.ThinHorizontalStripe:
                    return HatchStyle.LightHorizontal;

                case FillPatternStyle.VerticalStripe:
                    return HatchStyle.DarkVertical;

                case FillPatternStyle.ThinVerticalStripe:
                    return HatchStyle.LightVertical;

                case FillPatternStyle.ThinHorizontalCrosshatch:
                    return HatchStyle.SmallGrid;

                case FillPatternStyle.DiagonalCrosshatch:
                    return HatchStyle.SmallCheckerBoard;

                case FillPatternStyle.ThickDiagonalCrosshatch:
                    return HatchStyle.Trellis;

                case FillPatternStyle.ThinDiagonalCrosshatch:
                    return HatchStyle.OutlinedDiamond;

                default:
                    throw new System.NotSupportedException();
            }
        }


        /// <summary>
        /// Combines the two worksheet alignments into one grid alignment. Any horizontal style
        /// other than Center, Left or Right, such as General, falls back to Left. A vertical style
        /// other than Bottom, Center or Top gives NotSet.
        /// </summary>
        private static DataGridViewContentAlignment GetAlignment(VerticalAlignmentStyle verticalAlignment, HorizontalAlignmentStyle horizontalAlignment)
        {
            switch (verticalAlignment)
            {
                case VerticalAlignmentStyle.Bottom:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignmentStyle.Center:
                            return DataGridViewContentAlignment.BottomCenter;
                        case HorizontalAlignmentStyle.Left:
                            return DataGridViewContentAlignment.BottomLeft;
                        case HorizontalAlignmentStyle.Right:
                            return DataGridViewContentAlignment.BottomRight;
                        default:
                            return DataGridViewContentAlignment.BottomLeft;
                    }
                case VerticalAlignmentStyle.Center:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignmentStyle.Center:
                            return DataGridViewContentAlignment.MiddleCenter;
                        case HorizontalAlignmentStyle.Left:
                            return DataGridViewContentAlignment.MiddleLeft;
                        case HorizontalAlignmentStyle.Right:
                            return DataGridViewContentAlignment.MiddleRight;
                        default:
                            return DataGridViewContentAlignment.MiddleLeft;
                    }
                case VerticalAlignmentStyle.Top:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignmentStyle.Center:
                            return DataGridViewContentAlignment.TopCenter;
                        case HorizontalAlignmentStyle.Left:
                            return DataGridViewContentAlignment.TopLeft;
                        case HorizontalAlignmentStyle.Right:
                            return DataGridViewContentAlignment.TopRight;
                        default:
                            return DataGridViewContentAlignment.TopLeft;
                    }
                default:
                    return DataGridViewContentAlignment.NotSet;
            }
        }

        /// <summary>
        /// Adjusts only the horizontal part by type and keeps the vertical part. Booleans are
        /// centered; Int32, Double and DateTime, plain or nullable, go right; other types keep the
        /// old alignment. NotSet is treated as bottom-aligned, and it also sends strings to the
        /// left.
        /// </summary>
        private static DataGridViewContentAlignment GetAlignment(DataGridViewContentAlignment oldAlignment, Type valueType)
        {
            switch (oldAlignment)
            {
                case DataGridViewContentAlignment.BottomLeft:
                case DataGridViewContentAlignment.BottomCenter:
                case DataGridViewContentAlignment.BottomRight:
                    if (valueType == typeof(bool) || valueType == typeof(bool?))
                    {
                        return DataGridViewContentAlignment.BottomCenter;
                    }
                    else if (valueType == typeof(int) || valueType == typeof(int?) || valueType == typeof(double) || valueType == typeof(double?) || valueType == typeof(DateTime) || valueType == typeof(DateTime?))
                    {
                        return DataGridViewContentAlignment.BottomRight;
                    }
                    else
                    {
                        return oldAlignment;
                    }
                case DataGridViewContentAlignment.MiddleLeft:
                case DataGridViewContentAlignment.MiddleCenter:
                case DataGridViewContentAlignment.MiddleRight:
                    if (valueType == typeof(bool) || valueType == typeof(bool?))
                    {
                        return DataGridViewContentAlignment.MiddleCenter;
                    }
                    else if (valueType == typeof(int) || valueType == typeof(int?) || valueType == typeof(double) || valueType == typeof(double?) || valueType == typeof(DateTime) || valueType == typeof(DateTime?))
                    {
                        return DataGridViewContentAlignment.MiddleRight;
                    }
                    else
                    {
                        return oldAlignment;
                    }
                case DataGridViewContentAlignment.TopLeft:
                case DataGridViewContentAlignment.TopCenter:
                case DataGridViewContentAlignment.TopRight:
                    if (valueType == typeof(bool) || valueType == typeof(bool?))
                    {
                        return DataGridViewContentAlignment.TopCenter;
                    }
                    else if (valueType == typeof(int) || valueType == typeof(int?) || valueType == typeof(double) || valueType == typeof(double?) || valueType == typeof(DateTime) || valueType == typeof(DateTime?))
                    {
                        return DataGridViewContentAlignment.TopRight;
                    }
                    else
                    {
                        return oldAlignment;
                    }
                case DataGridViewContentAlignment.NotSet:
                    if (valueType == typeof(bool) || valueType == typeof(bool?))
                    {
                        return DataGridViewContentAlignment.BottomCenter;
                    }
                    else if (valueType == typeof(int) || valueType == typeof(int?) || valueType == typeof(double) || valueType == typeof(double?) || valueType == typeof(DateTime) || valueType == typeof(DateTime?))
                    {
                        return DataGridViewContentAlignment.BottomRight;
                    }
                    else if (valueType == typeof(string))
                    {
                        return DataGridViewContentAlignment.BottomLeft;
                    }
                    else
                    {
                        return oldAlignment;
                    }
                default:
                    return oldAlignment;
            }
        }

        /// <summary>
        /// Applies the formatter's horizontal alignment and keeps the vertical part. Right and any
        /// other value both give right alignment. An old alignment outside the nine named positions
        /// is treated as middle.
        /// </summary>
        private static DataGridViewContentAlignment GetAlignment(DataGridViewContentAlignment oldAlignment, PictureAlignment halign)
        {
            switch (oldAlignment)
            {
                case DataGridViewContentAlignment.BottomLeft:
                case DataGridViewContentAlignment.BottomCenter:
                case DataGridViewContentAlignment.BottomRight:
                    switch (halign)
                    {
                        case PictureAlignment.Left:
                            return DataGridViewContentAlignment.BottomLeft;
                        case PictureAlignment.Center:
                            return DataGridViewContentAlignment.BottomCenter;
                        case PictureAlignment.Right:
                        default:
                            return DataGridViewContentAlignment.BottomRight;
                    }
                case DataGridViewContentAlignment.MiddleLeft:
                case DataGridViewContentAlignment.MiddleCenter:
                case DataGridViewContentAlignment.MiddleRight:
                    switch (halign)
                    {
                        case PictureAlignment.Left:
                            return DataGridViewContentAlignment.MiddleLeft;
                        case PictureAlignment.Center:
                            return DataGridViewContentAlignment.MiddleCenter;
                        case PictureAlignment.Right:
                        default:
                            return DataGridViewContentAlignment.MiddleRight;
                    }
                case DataGridViewContentAlignment.TopLeft:
                case DataGridViewContentAlignment.TopCenter:
                case DataGridViewContentAlignment.TopRight:
                    switch (halign)
                    {
                        case PictureAlignment.Left:
                            return DataGridViewContentAlignment.TopLeft;
                        case PictureAlignment.Center:
                            return DataGridViewContentAlignment.TopCenter;
                        case PictureAlignment.Right:
                        default:
                            return DataGridViewContentAlignment.TopRight;
                    }
                default:
                    switch (halign)
                    {
                        case PictureAlignment.Left:
                            return DataGridViewContentAlignment.MiddleLeft;
                        case PictureAlignment.Center:
                            return DataGridViewContentAlignment.MiddleCenter;
                        case PictureAlignment.Right:
                        default:
                            return DataGridViewContentAlignment.MiddleRight;
                    }
            }
        }


        /// <summary>
        /// Unlike GetRegularFont, this keeps bold, italic, strikeout and underline from the
        /// worksheet font.
        /// </summary>
        private static Font GetFont(ExcelFont font)
        {
            float emSize = (float)LengthUnitConverter.Convert(font.Size, LengthUnit.Twip, LengthUnit.Point);
            FontStyle fontStyle = GetFontStyle(font);

            return new Font(font.Name, emSize, fontStyle, GraphicsUnit.Point);
        }

        private static FontStyle GetFontStyle(ExcelFont font)
        {
            FontStyle fontStyle = FontStyle.Regular;

            // A weight of 550 or more counts as bold; for example, 700 is bold and 400 is regular.
            if (font.Weight >= 550)
                fontStyle |= FontStyle.Bold;

            if (font.Italic)
                fontStyle |= FontStyle.Italic;

            if (font.Strikeout)
                fontStyle |= FontStyle.Strikeout;

            // Every underline style other than None maps to the single underline the grid
            // supports.
            if (font.UnderlineStyle != UnderlineStyle.None)
                fontStyle |= FontStyle.Underline;

            return fontStyle;
        }

        #endregion

        #region Private (Import)

        /// <summary>
        /// When headers are written, they take startRow, and the row sizes and cell values start
        /// one row below it.
        /// </summary>
        private static void ImportToWorksheet(ExcelWorksheet worksheet, int startRow, int startColumn, bool columnHeaders, DataGridView dataGridView)
        {
            FillColumnsFromGridView(worksheet, startRow, startColumn, columnHeaders, dataGridView.Columns);

            if (columnHeaders)
                startRow += 1;

            FillRowsFromGridView(worksheet, startRow, dataGridView.Rows);
            FillCellsFromGridView(worksheet, startRow, startColumn, dataGridView);
        }

        /// <summary>
        /// Grid column i is written to worksheet column startColumn + i, in collection order,
        /// whether or not the column is visible.
        /// </summary>
        private static void FillColumnsFromGridView(ExcelWorksheet worksheet, int startRow, int startColumn, bool columnHeaders, DataGridViewColumnCollection columns)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                FillColumnFromGridView(worksheet, startRow, startColumn + i, columnHeaders, columns[i]);
            }
        }

        /// <summary>
        /// The width is taken in device pixels, and hidden grid columns become hidden worksheet
        /// columns. The header cell goes through the same cell-copy path as data cells, so its
        /// value, tooltip and style are copied too.
        /// </summary>
        private static void FillColumnFromGridView(ExcelWorksheet worksheet, int startRow, int columnIndex, bool columnHeaders, DataGridViewColumn column)
        {
            ExcelColumn instance = worksheet.Columns[columnIndex];

            instance.SetWidth(column.Width, LengthUnit.DevicePixel);

            instance.Hidden = !column.Visible;

            // Set header cell
            if (columnHeaders)
            {
                FillCellFromGridView(worksheet, startRow, columnIndex, column.HeaderCell);
            }
        }

        /// <summary>
        /// Grid row i sizes worksheet row startRow + i; only height and visibility are copied here,
        /// and the values follow in FillCellsFromGridView.
        /// </summary>
        private static void FillRowsFromGridView(ExcelWorksheet worksheet, int startRow, DataGridViewRowCollection rows)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                FillRowFromGridView(worksheet.Rows[startRow + i], rows[i]);
            }
        }

        private static void FillRowFromGridView(ExcelRow instance, DataGridViewRow row)
        {
            instance.SetHeight(row.Height, LengthUnit.DevicePixel);

            instance.Hidden = !row.Visible;
        }

        /// <summary>
        /// Cells are placed by position within each row, so cell j lands in column startColumn + j.
        /// </summary>
        private static void FillCellsFromGridView(ExcelWorksheet worksheet, int startRow, int startColumn, DataGridView dataGridView)
        {
            DataGridViewRowCollection rows = dataGridView.Rows;

            for (int i = 0; i < rows.Count; i++)
            {
                int rowIndex = startRow + i;

                DataGridViewCellCollection cells = rows[i].Cells;

                for (int j = 0; j < cells.Count; j++)
                {
                    FillCellFromGridView(worksheet, rowIndex, startColumn + j, cells[j]);
                }
            }
        }

        /// <summary>
        /// Copies one grid cell into the worksheet. Check box, combo box, header, link and text box
        /// cells copy their value; button cells clear the value; image cells become pictures. Link
        /// cells become external hyperlinks. For other cells, a non-empty tooltip becomes a
        /// comment. The style is copied last.
        /// </summary>
        private static void FillCellFromGridView(ExcelWorksheet worksheet, int rowIndex, int columnIndex, DataGridViewCell dataGridViewCell)
        {
            ExcelCell cell = worksheet.Cells[rowIndex, columnIndex];

            // Value
            if (dataGridViewCell is DataGridViewCheckBoxCell ||
                dataGridViewCell is DataGridViewComboBoxCell ||
                dataGridViewCell is DataGridViewHeaderCell ||
                dataGridViewCell is DataGridViewLinkCell ||
                dataGridViewCell is DataGridViewTextBoxCell)
            {
                // Null and types that ExcelFile.SupportsType accepts are stored as they are; any
                // other value is stored as its ToString() text.
                cell.Value = dataGridViewCell.Value == null || ExcelFile.SupportsType(dataGridViewCell.Value.GetType()) ?
                    dataGridViewCell.Value :
                    dataGridViewCell.Value.ToString();
            }
            else if (dataGridViewCell is DataGridViewButtonCell)
            {
                cell.Value = null;
            }
            else if (dataGridViewCell is DataGridViewImageCell)
            {
                FillCellFromGridView(worksheet, rowIndex, columnIndex, (DataGridViewImageCell)dataGridViewCell);
            }

            // Hyperlink and Comment
            if (dataGridViewCell is DataGridViewLinkCell)
            {
                cell.Hyperlink.IsExternal = true;
                cell.Hyperlink.Location = dataGridViewCell.Tag as String;
                cell.Hyperlink.ToolTip = dataGridViewCell.ToolTipText;
            }
            else if (!String.IsNullOrEmpty(dataGridViewCell.ToolTipText))
            {
                cell.Comment.Text = dataGridViewCell.ToolTipText;
            }

            UpdateStyle(cell, dataGridViewCell.Style);
        }


        /// <summary>
        /// Saves a supported image into a new stream and adds it as a picture anchored at both ends
        /// in the same cell. Pixel values are scaled by 4096, a shift by 12 bits, before being
        /// combined with ExtentEmuVisible. An image whose format is not recognized, or a null
        /// value, adds no picture.
        /// </summary>
        private static void FillCellFromGridView(ExcelWorksheet worksheet, int rowIndex, int columnIndex, DataGridViewImageCell cell)
        {
            Image image = cell.Value as Image;

            if (image != null && IsSupportedFormat(image.RawFormat, out ImageFormat format, out ExcelPictureFormat pictureFormat))
            {
                MemoryStream ms = new MemoryStream();
                image.Save(ms = new MemoryStream(), format);
                ExcelRow row = worksheet.Rows[rowIndex];
                ExcelColumn column = worksheet.Columns[columnIndex];

                Padding padding = cell.Style.Padding;

                long hOff;
                long vOff;
                long width;
                long height;

                // With Normal layout, the image is centered. For example, with a column extent E
                // and a 100 pixel wide image, the start offset is (E − 409600) / 2 and the end
                // offset is (E + 409600) / 2. Other layouts turn the cell padding into inset
                // offsets from each edge.
                if (cell.ImageLayout == DataGridViewImageCellLayout.Normal)
                {
                    hOff = (column.ExtentEmuVisible - ((long)image.Size.Width << 12)) / 2;
                    vOff = (row.ExtentEmuVisible - ((long)image.Size.Height << 12)) / 2;
                    width = (column.ExtentEmuVisible + ((long)image.Size.Width << 12)) / 2;
                    height = (row.ExtentEmuVisible + ((long)image.Size.Height << 12)) / 2;
                }
                else
                {
                    hOff = (long)padding.Left << 12;
                    vOff = (long)padding.Top << 12;
                    width = column.ExtentEmuVisible - ((long)padding.Right << 12);
                    height = row.ExtentEmuVisible - ((long)padding.Bottom << 12);
                }

                // Both anchors use the same column and row; the picture is set to move with its
                // cell.
                worksheet.Pictures.Add(ms, pictureFormat, new AnchorCell(column, row, hOff, vOff), new AnchorCell(column, row, width, height)).Position.Mode = PositioningMode.Move; ;
            }
        }

        /// <summary>
        /// If the grid style still carries the CellStyle stored at export, that object is assigned
        /// as a whole, so the original worksheet formatting returns. Otherwise the cell's current
        /// style is updated field by field from the grid style.
        /// </summary>
        private static void UpdateStyle(ExcelCell cell, DataGridViewCellStyle dgvStyle)
        {
            CellStyle instance = dgvStyle.Tag as CellStyle;

            if (instance != null)
            {
                cell.Style = instance;
            }
            else
            {
                instance = cell.Style;

                // NotSet leaves the existing worksheet alignment untouched.
                if (dgvStyle.Alignment != DataGridViewContentAlignment.NotSet)
                {
                    instance.HorizontalAlignment = GetHorizontalAlignment(dgvStyle.Alignment);
                    instance.VerticalAlignment = GetVerticalAlignment(dgvStyle.Alignment);
                }

                // White, transparent and empty back colors are treated as "no fill", so they do
                // not add a solid pattern.
                if (dgvStyle.BackColor != Color.White && dgvStyle.BackColor != Color.Transparent)
                {
                    if (!(dgvStyle.BackColor).IsEmpty)
                    {
                        instance.FillPattern.PatternStyle = FillPatternStyle.Solid;
                        instance.FillPattern.PatternForegroundColor = dgvStyle.BackColor;
                    }
                }

                if (dgvStyle.Font != null)
                    UpdateFont(instance.Font, dgvStyle.Font);

                // The fore color, format and wrap mode are always overwritten, even when the grid
                // style never set them.
                instance.Font.Color = dgvStyle.ForeColor;
                instance.NumberFormat = dgvStyle.Format;
                instance.WrapText = dgvStyle.WrapMode == DataGridViewTriState.True;
                // This is computed after the alignment update above, so the indent side follows
                // the alignment just written.
                instance.Indent = GetIndent(dgvStyle.Padding, instance.HorizontalAlignment, cell);
            }
        }

        /// <summary>
        /// Alignment values outside the nine named positions map to General; the caller only passes
        /// values other than NotSet.
        /// </summary>
        private static HorizontalAlignmentStyle GetHorizontalAlignment(DataGridViewContentAlignment alignment)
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
                default:
                    return HorizontalAlignmentStyle.General;
            }
        }

        /// <summary>
        /// Alignment values outside the nine named positions default to Center.
        /// </summary>
        private static VerticalAlignmentStyle GetVerticalAlignment(DataGridViewContentAlignment alignment)
        {
            switch (alignment)
            {
                case DataGridViewContentAlignment.BottomLeft:
                case DataGridViewContentAlignment.BottomCenter:
                case DataGridViewContentAlignment.BottomRight:
                    return VerticalAlignmentStyle.Bottom;
                case DataGridViewContentAlignment.MiddleLeft:
                case DataGridViewContentAlignment.MiddleCenter:
                case DataGridViewContentAlignment.MiddleRight:
                    return VerticalAlignmentStyle.Center;
                case DataGridViewContentAlignment.TopLeft:
                case DataGridViewContentAlignment.TopCenter:
                case DataGridViewContentAlignment.TopRight:
                    return VerticalAlignmentStyle.Top;
                default:
                    return VerticalAlignmentStyle.Center;
            }
        }

        /// <summary>
        /// The size goes from points to twips, and the style flags are rewritten as a whole, so
        /// missing flags clear any earlier weight, italic, strikeout or underline.
        /// </summary>
        private static void UpdateFont(ExcelFont font, Font systemFont)
        {
            font.Name = systemFont.Name;
            font.Size = ToTwips(systemFont.SizeInPoints);

            SetFontStyle(font, systemFont.Style);
        }

        private static void SetFontStyle(ExcelFont font, FontStyle fontStyle)
        {
            // Bold maps to the library's standard bold weight, and anything else to the normal
            // weight.
            font.Weight = ContainsFlag(fontStyle, FontStyle.Bold) ? ExcelFont.BoldWeight : ExcelFont.NormalWeight;
            font.Italic = ContainsFlag(fontStyle, FontStyle.Italic);
            font.Strikeout = ContainsFlag(fontStyle, FontStyle.Strikeout);
            font.UnderlineStyle = ContainsFlag(fontStyle, FontStyle.Underline) ? UnderlineStyle.Single : UnderlineStyle.None;
        }

        private static Boolean ContainsFlag(FontStyle fontStyle, FontStyle flag)
        {
            return (fontStyle & flag) == flag;
        }

        /// <summary>
        /// The fractional part is truncated; for example, 11 points gives 220 twips.
        /// </summary>
        private static int ToTwips(Single emSize)
        {
            return (int)LengthUnitConverter.Convert(emSize, LengthUnit.Point, LengthUnit.Twip);
        }

        /// <summary>
        /// Reverses the export's padding rule by dividing by 3 × MaxDigitWidth and rounding half
        /// up. For example, 42 pixels of left padding with a 7 pixel digit width gives 42 / 21 +
        /// 0.5, or 2. Padding on the side opposite the alignment is ignored.
        /// </summary>
        private static int GetIndent(Padding padding, HorizontalAlignmentStyle halign, ExcelCell cell)
        {
            if (halign == HorizontalAlignmentStyle.Left && padding.Left > 0)
                return (int)(padding.Left / (double)(3 * cell.Parent.Parent.MaxDigitWidth) + 0.5);
            else if (halign == HorizontalAlignmentStyle.Right && padding.Right > 0)
                return (int)(padding.Right / (double)(3 * cell.Parent.Parent.MaxDigitWidth) + 0.5);

            return 0;
        }

        /// <summary>
        /// Maps the image's raw format to the format used to save it and to the matching picture
        /// type. PNG, EMF and WMF are all saved as PNG. An unknown format returns false, and the
        /// Bmp outputs are then only placeholders that the caller does not use.
        /// </summary>
        private static Boolean IsSupportedFormat(ImageFormat rawFormat, out ImageFormat imageFormat, out ExcelPictureFormat excelFormat)
        {
            if (ImageFormat.Bmp.Equals(rawFormat))
            {
                imageFormat = ImageFormat.Bmp;
                excelFormat = ExcelPictureFormat.Bmp;
                return true;
            }

            if (ImageFormat.Gif.Equals(rawFormat))
            {
                imageFormat = ImageFormat.Gif;
                excelFormat = ExcelPictureFormat.Gif;
                return true;
            }

            if (ImageFormat.Jpeg.Equals(rawFormat))
            {
                imageFormat = ImageFormat.Jpeg;
                excelFormat = ExcelPictureFormat.Jpeg;
                return true;
            }

            if (ImageFormat.Tiff.Equals(rawFormat))
            {
                imageFormat = ImageFormat.Tiff;
                excelFormat = ExcelPictureFormat.Tiff;
                return true;
            }

            if (ImageFormat.Icon.Equals(rawFormat))
            {
                imageFormat = ImageFormat.Icon;
                excelFormat = ExcelPictureFormat.Ico;
                return true;
            }

            if (ImageFormat.Png.Equals(rawFormat) || ImageFormat.Emf.Equals(rawFormat) || ImageFormat.Wmf.Equals(rawFormat))
            {
                imageFormat = ImageFormat.Png;
                excelFormat = ExcelPictureFormat.Png;
                return true;
            }

            imageFormat = ImageFormat.Bmp;
            excelFormat = ExcelPictureFormat.Bmp;
            return false;
        }


        /// <summary>
        /// Snapshot of the hatch colors and style, taken when the row is built, so painting does
        /// not read the worksheet again.
        /// </summary>
        private struct CellPatternInfo
        {
            private readonly Color foreColor;
            private readonly Color backColor;
            private readonly HatchStyle hatchStyle;

            /// <summary>
            /// GetHatchStyle runs here, so an unsupported pattern fails while the rows are built
            /// rather than at paint time.
            /// </summary>
            public CellPatternInfo(ExcelFillPattern fillPattern)
            {
                foreColor = fillPattern.PatternForegroundColor;
                backColor = fillPattern.PatternBackgroundColor;
                hatchStyle = DataGridViewConverter.GetHatchStyle(fillPattern.PatternStyle);
            }

            public Color GetForeColor()
            {
                return foreColor;
            }

            public Color GetBackColor()
            {
                return backColor;
            }

            public HatchStyle GetHatchStyle()
            {
                return hatchStyle;
            }
        }

        /// <summary>
        /// Pairs SuspendLayout and BeginInit with EndInit and ResumeLayout for a using block around
        /// bulk grid changes.
        /// </summary>
        private struct GridSuspendScope
            : IDisposable
        {
            private readonly DataGridView dataGridView;

            public GridSuspendScope(DataGridView view)
            {
                dataGridView = view;
                dataGridView.SuspendLayout();
                ((ISupportInitialize)dataGridView).BeginInit();
            }

            /// <summary>
            /// Ends initialization before resuming layout, the reverse of the order used to start
            /// them.
            /// </summary>
            public void Dispose()
            {
                ((ISupportInitialize)dataGridView).EndInit();
                dataGridView.ResumeLayout();
            }
        }

        #endregion
    }
}
