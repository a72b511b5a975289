/// <summary>
/// Converts one worksheet into a PrintPart for paged layout. A chart sheet becomes a container of
/// full-page chart pages. An ordinary sheet becomes a CellGrid2 built in order: column definitions,
/// rows of cells, then anchored pictures, shapes, form controls, charts, groups, embedded objects
/// and in-cell pictures, and finally the print setup and header/footer tables. BuildSheetPart first
/// stores an IndexMapper for the print range; later steps record hidden rows and columns in it and
/// anchor drawings through it. Cell and header/footer text goes through AddText and AddTextRuns,
/// which pass this object to FormattedTextEnumerators.CreateRuns, so the lock flag, cell size, font
/// and vertical alignment exposed through IPropertyHolder are set just before each piece of text is
/// added. Styles and formats go through the context's shared interners, so runs can be merged by
/// reference equality, and every image drawing is registered in the context's stream cache.
/// </summary>
internal sealed class SheetPrintBuilder : IPropertyHolder {
    private readonly GemBox.Spreadsheet.ExcelWorksheet worksheet;
    private readonly GemBox.Spreadsheet.NumberFormatParser.NumberFormatFactory numberFormatFactory;
    /// <summary>
    /// May be null; every check on it treats null as "no row limit", so a null limiter keeps all
    /// rows and never masks values.
    /// </summary>
    private readonly IRowLimiter rowLimiter;
    private readonly ExcelWriterContext context;
    /// <summary>
    /// Shared interner for text styles; styles built here are interned so equal styles end up as
    /// one reference, which AppendRuns and AddField rely on when they merge adjacent text.
    /// </summary>
    private readonly Interner<TextStyle3> textStyles;
    private readonly Interner<CellFormat> cellFormats;
    private readonly FontRegistry fontRegistry;
    /// <summary>
    /// Receives every image drawing built here (sheet pictures, in-cell pictures, embedded objects,
    /// group children, header/footer pictures), keyed by their data stream.
    /// </summary>
    private readonly KeyedItemCollection2<System.IO.Stream> streamCache;
    /// <summary>
    /// Scale factor passed unchanged into every CellFormat built by
    /// SpreadsheetConverter.BuildCellFormat.
    /// </summary>
    private readonly double formatScale;
    private readonly ImageOptions imageOptions;
    private readonly GemBox.IProgressTracker progressTracker;
    /// <summary>
    /// Forwarded to ParagraphFinisher.Finish for each paragraph; its negation is passed to the
    /// render options used to measure rotated cell content.
    /// </summary>
    private readonly bool isDraft;
    private readonly bool showZeroValues;
    private readonly bool showFormulas;
    private readonly bool printHeadings;
    private readonly GemBox.Spreadsheet.PaginatorOptions paginatorOptions;
    /// <summary>
    /// Set once by BuildWorksheetPart for the trimmed print range; AddColumns and AddRows record
    /// collapsed columns and rows in it, and drawings are anchored through it. It stays null for
    /// chart sheets.
    /// </summary>
    private IndexMapper sheetRange;
    /// <summary>
    /// This field, currentFont and verticalAlignment are per-text state. CreateCellParagraph sets
    /// them for each cell and CreateSection resets them for each header/footer section, before text
    /// is added. They are read back through the IPropertyHolder members at the end of the class.
    /// </summary>
    private ImageSize cellSize;
    private FontHandle currentFont;
    private VerticalAlignment4 verticalAlignment;
    /// <summary>
    /// Created lazily on first use and then shared by all shapes, form controls, groups and
    /// diagrams of this sheet; CreateShapeDrawing clears its per-shape overrides after use for that
    /// reason.
    /// </summary>
    private ParagraphConverter paragraphConverter;
    /// <summary>
    /// Exposed through IPropertyHolder and settable from outside through SetLocked; this class sets
    /// it back to true at the start of each cell and section, after each inserted line break, and
    /// after each header/footer picture.
    /// </summary>
    private bool isLocked = true;

    /// <summary>
    /// Copies the interners, font registry, stream cache, progress tracker, paginator options and
    /// draft flag out of the context. It also reads the sheet's zero-value, formula and heading
    /// flags once, so changes made to the worksheet afterwards do not reach this builder.
    /// </summary>
    public SheetPrintBuilder(
        GemBox.Spreadsheet.ExcelWorksheet worksheet,
        GemBox.Spreadsheet.NumberFormatParser.NumberFormatFactory numberFormatFactory,
        IRowLimiter rowLimiter,
        ExcelWriterContext context,
        double formatScale,
        ImageOptions imageOptions) {
        this.worksheet = worksheet;
        this.numberFormatFactory = numberFormatFactory;
        this.rowLimiter = rowLimiter;
        this.context = context;
        textStyles = context.styles;
        cellFormats = context.formats;
        fontRegistry = context.settings;
        streamCache = context.GetStreamCache();
        this.formatScale = formatScale;
        this.imageOptions = imageOptions;
        progressTracker = context.progressTracker;
        GemBox.Spreadsheet.ExcelViewOptions viewOptions = worksheet.ViewOptions;
        showZeroValues = viewOptions.ShowZeroValues;
        showFormulas = viewOptions.ShowFormulas;
        GemBox.Spreadsheet.ExcelPrintOptions printOptions = worksheet.PrintOptions;
        printHeadings = printOptions.PrintHeadings;
        paginatorOptions = context.paginatorOptions;
        isDraft = context.isDraft;
    }

    /// <summary>
    /// If a string contains either of these characters, AddText takes the line-splitting path
    /// instead of adding the text as one run.
    /// </summary>
    private static readonly char[] LineBreakChars = new char[] {
            '\n',
            '\r'
    };

    /// <summary>
    /// Separators used to split wrapped cell text into lines; the second and third labels are also
    /// the ones removed from unwrapped text in AddText.
    /// </summary>
    private static readonly string[] LineSeparators = new string[] {
            StringTable.GetLabel(-535736933),
            StringTable.GetLabel(-535622479),
            StringTable.GetLabel(-535377850)
    };

    public IndexMapper GetSheetRange() {
        return sheetRange;
    }

    private void SetSheetRange(IndexMapper value) {
        sheetRange = value;
    }

    /// <summary>
    /// Entry point. Returns null when a worksheet has no printable range after trimming, or ends up
    /// with no visible columns.
    /// </summary>
    public PrintPart BuildSheetPart() {
        if (worksheet.Type == GemBox.Spreadsheet.SheetType.Chart) {
            return BuildChartSheetPart();
        }
        return BuildWorksheetPart();
    }

    private PrintPart BuildWorksheetPart() {
        GemBox.Spreadsheet.CellRange printRange = worksheet.GetPrintRange();
        // When a limiter is present and does not allow all rows, a range that runs past row index
        // 149 is cut. A range whose first row index is above 150 is dropped, so the method returns
        // null. Otherwise the range is clipped to end at row 149; for example rows 10..400 become
        // 10..149, and columns stay unchanged.
        if (printRange != null && rowLimiter != null && printRange.LastRowIndex > 149 && !rowLimiter.AllowsAllRows()) {
            printRange = printRange.FirstRowIndex > 150 ? null : printRange.GetSubrangeAbsolute(printRange.FirstRowIndex, printRange.FirstColumnIndex, 149, printRange.LastColumnIndex);
        }
        if (printRange == null) {
            return null;
        }
        // Must be set before AddColumns and AddRows, which call HideColumn and HideRow on it, and
        // before drawings are anchored and the print setup is built from it.
        SetSheetRange(new IndexMapper(printRange, printHeadings));
        PrintPart part = new PrintPart(DefaultRangeProvider.Instance);
        // Builds the sheet's default cell style from the default column override's base style, or
        // the workbook default when no override exists; it serves as the template for unstyled
        // columns and missing cells.
        GemBox.Spreadsheet.Style defaultStyle = new GemBox.Spreadsheet.Style();
        defaultStyle.SetWorkbookStyles(worksheet.Parent.Styles);
        defaultStyle.ApplyStyle(worksheet.Columns.GetDefaultOverride()?.GetBaseStyle() ?? worksheet.Parent.Styles.GetDefaultBaseStyle());
        bool hasFill = StyleHelper.HasVisibleFill(defaultStyle);
        // The grid's second flag is tied to right-to-left column display; pending changes are
        // switched on before rows and columns are filled.
        CellGrid2 grid = new CellGrid2(worksheet);
        grid.SetPendingChanges(true);
        grid.SetSuspended(worksheet.ViewOptions.ShowColumnsFromRightToLeft);
        // Template cell with empty borders and the default vertical alignment and fill. As
        // ActiveCell it is reused by SetColumnStyle for columns without a style and by AddCells
        // for columns that lack a cell.
        GraphicsState3 defaultCell = new GraphicsState3();
        defaultCell.SetEnabled(true);
        defaultCell.SetFilters(new BorderSet2());
        defaultCell.SetFill(SpreadsheetConverter.ToLayoutVerticalAlignment(defaultStyle.VerticalAlignment));
        defaultCell.SetShadow(SpreadsheetConverter.CreateFill(defaultStyle.FillPattern, hasFill));
        grid.ActiveCell = defaultCell;
        part.GetChildren().Add(grid);
        int firstTitleRow, lastTitleRow, firstTitleColumn, lastTitleColumn;
        // All four values stay -1 when no print titles are defined; IsInRepeatRange then matches
        // no real row or column.
        GetPrintTitles(worksheet, out firstTitleRow, out lastTitleRow, out firstTitleColumn, out lastTitleColumn);
        // Runs before AddRows because CreateCell asks ConditionalFormatEvaluator for icon sets and
        // data bars.
        worksheet.ConditionalFormatting.Calculate();
        // Columns are added before rows: AddRows uses the border editor's count as the column
        // count, and the column templates it holds, for every row.
        AddColumns(printRange, grid.GetBorderEditor(), firstTitleColumn, lastTitleColumn);
        // Every column in the range was collapsed (and headings are off), so nothing is printable.
        if (grid.GetBorderEditor().Count == 0) {
            return null;
        }
        AddRows(printRange, grid, firstTitleRow, lastTitleRow);
        // Each top-level drawing goes to the builder for its concrete type. Types not listed are
        // skipped, and each builder skips drawings that IsEmptyDrawing reports as empty.
        foreach (GemBox.Spreadsheet.ExcelDrawing drawing in worksheet.GetDrawings()) {
            if (drawing is GemBox.Spreadsheet.ExcelPicture picture) {
                AddPicture(grid, picture);
            } else if (drawing is GemBox.Spreadsheet.ExcelShape shape) {
                AddShape(grid, shape);
            } else if (drawing is GemBox.Spreadsheet.Drawing.ExcelFormControl formControl) {
                AddFormControl(grid, formControl);
            } else if (drawing is GemBox.Spreadsheet.Charts.ExcelChart chart) {
                AddChart(grid, chart);
            } else if (drawing is GemBox.Spreadsheet.ExcelGroupShape group) {
                AddGroup(grid, group);
            } else if (drawing is ChartGroupWrapper diagram) {
                AddDiagram(grid, diagram);
            }
        }
        // Embedded objects and in-cell pictures are added after the regular drawings, so they
        // follow them in the grid's extras list.
        AddEmbeddedObjects(grid);
        AddCellPictures(grid);
        GemBox.Spreadsheet.SheetHeaderFooter headersFooters = worksheet.HasHeadersFooters ? worksheet.HeadersFooters : null;
        GemBox.Spreadsheet.ExcelPrintOptions printOptions = worksheet.PrintOptions;
        ApplyCentering(printOptions, grid);
        // Built after rows and columns so the sheet range passed in already holds every hidden row
        // and column.
        part.SetPrintSetup(SpreadsheetConverter.BuildPrintSetup(printOptions, paginatorOptions, worksheet.HorizontalPageBreaks, worksheet.VerticalPageBreaks, headersFooters, GetSheetRange()));
        if (headersFooters != null) {
            AddHeadersFooters(headersFooters, part, SpreadsheetConverter.CreateDefaultFontStyle(worksheet.Parent.Styles.Normal.Font, textStyles, fontRegistry.GetFontCache()));
        }
        return part;
    }

    /// <summary>
    /// Scans all allocated cells of the sheet, not only the print range, and adds a drawing for
    /// each cell whose rich value is a picture with a stream.
    /// </summary>
    private void AddCellPictures(CellGrid2 grid) {
        foreach (GemBox.Spreadsheet.ExcelCell cell in worksheet.Cells.EnumerateCells()) {
            GemBox.Spreadsheet.RichData.RichPictureValue pictureValue = GetRichValue(cell) as GemBox.Spreadsheet.RichData.RichPictureValue;
            if (pictureValue != null && pictureValue.PictureStream != null) {
                AddCellPicture(grid, cell, pictureValue);
            }
        }
    }

    /// <summary>
    /// The top-left cell of a merged range reports the merged range's rich value; every other cell
    /// reports its own.
    /// </summary>
    private static GemBox.Spreadsheet.RichData.RichValueBase GetRichValue(GemBox.Spreadsheet.ExcelCell cell) {
        if (cell.MergedRange != null && cell.MergedRange[0, 0] == cell) {
            return cell.MergedRange.RichValue;
        }
        return cell.RichValue;
    }

    private void AddCellPicture(CellGrid2 grid, GemBox.Spreadsheet.ExcelCell cell, GemBox.Spreadsheet.RichData.RichPictureValue pictureValue) {
        // When headings are printed, the extra heading row and column shift the cell by one in
        // both directions. These anchors use raw sheet indices plus that offset, not the sheet
        // range mapper.
        int headingOffset = worksheet.PrintOptions.PrintHeadings ? 1 : 0;
        int row = cell.Row.Index + headingOffset;
        int column = cell.Column.Index + headingOffset;
        double left, right, top, bottom;
        // Both anchors sit in the same row and column; the bounds give offsets inside the cell,
        // and the drawing size is their difference, e.g. left 2 and right 50 give width 48.
        pictureValue.GetBounds(cell, out left, out right, out top, out bottom);
        AnchorOffset from = new AnchorOffset(row, top, column, left);
        AnchorOffset to = new AnchorOffset(row, bottom, column, right);
        ImageDrawing drawing = new ImageDrawing(true, from, to, right - left, bottom - top, null, default(Brush3), default(Pen));
        drawing.SetDataKey(pictureValue.PictureStream);
        drawing.SetCodec((ImageCodec)pictureValue.PictureFormat);
        drawing.SetStream(pictureValue.PictureStream);
        drawing.SetOriginalStream(pictureValue.PictureStream);
        drawing.SetTag(pictureValue);
        drawing.Title = pictureValue.GetAltText();
        drawing.SetStyle(new DrawingTransform());
        // Registered like every other image so the stream cache owns the picture stream used as
        // data key.
        streamCache.AddItem(drawing);
        grid.GetOrCreateExtras().Add(drawing);
    }

    /// <summary>
    /// Chart sheets have no cell grid: the print setup gets a null sheet range, and each chart
    /// becomes one ChartPage inside a container kept together.
    /// </summary>
    private PrintPart BuildChartSheetPart() {
        PrintPart part = new PrintPart(DefaultRangeProvider.Instance);
        GemBox.Spreadsheet.SheetHeaderFooter headersFooters = worksheet.HasHeadersFooters ? worksheet.HeadersFooters : null;
        GemBox.Spreadsheet.ExcelPrintOptions printOptions = worksheet.PrintOptions;
        part.SetPrintSetup(SpreadsheetConverter.BuildPrintSetup(printOptions, paginatorOptions, worksheet.HorizontalPageBreaks, worksheet.VerticalPageBreaks, headersFooters, null));
        if (headersFooters != null) {
            AddHeadersFooters(headersFooters, part, SpreadsheetConverter.CreateDefaultFontStyle(worksheet.Parent.Styles.Normal.Font, textStyles, fontRegistry.GetFontCache()));
        }
        LayoutNode2 container = new LayoutNode2();
        container.GetFormat().SetKeepTogether(true);
        part.GetChildren().Add(container);
        foreach (GemBox.Spreadsheet.Charts.ExcelChart chart in worksheet.Charts) {
            container.Elements.AddElement(CreateChartPage(chart, context));
        }
        return part;
    }

    /// <summary>
    /// Sizes the chart to the printable area of the owner's page. For example, an 8.5 in page with
    /// 0.7 in left and right margins leaves 7.1 in, which converts to 511.2 pt.
    /// </summary>
    private static ChartPage CreateChartPage(GemBox.Spreadsheet.Charts.ExcelChart chart, ExcelWriterContext writerContext) {
        GemBox.Spreadsheet.ExcelPrintOptions printOptions = chart.ChartOwner.GetWorksheet().PrintOptions;
        double width = GemBox.Spreadsheet.LengthUnitConverter.Convert(printOptions.PageWidth - printOptions.LeftMargin - printOptions.RightMargin, GemBox.Spreadsheet.LengthUnit.Inch, GemBox.Spreadsheet.LengthUnit.Point);
        double height = GemBox.Spreadsheet.LengthUnitConverter.Convert(printOptions.PageHeight - printOptions.TopMargin - printOptions.BottomMargin, GemBox.Spreadsheet.LengthUnit.Inch, GemBox.Spreadsheet.LengthUnit.Point);
        ChartPage page = new ChartPage();
        page.SetChart(ChartConverter.ConvertChart(chart, writerContext));
        ChartPlacement placement = new ChartPlacement();
        // The chart is placed at zero offset from the margin on both axes, so it fills the area
        // computed above.
        placement.SetHorizontalOffset((TabStop)0d);
        placement.SetVerticalOffset((VerticalOffset)0d);
        placement.SetHorizontalReference(HorizontalReference.Margin);
        placement.SetVerticalReference(RulerOrigin.Margin);
        page.SetPlacement(placement);
        page.SetSize(new ImageSize(width, height));
        return page;
    }

    private void AddPicture(CellGrid2 grid, GemBox.Spreadsheet.ExcelPicture picture) {
        // A null result means an empty drawing or a picture without a stream; nothing is then
        // added or cached.
        ImageDrawing drawing = CreatePictureDrawing(picture, GetSheetRange(), picture.Hyperlink.Exists, context, null);
        if (drawing != null) {
            streamCache.AddItem(drawing);
            grid.GetOrCreateExtras().Add(drawing);
        }
    }

    /// <summary>
    /// Shared by top-level pictures and group children. When a group is given, the position comes
    /// from MapToGroup on the picture's own position, replacing the rotated one; TransformToGroup
    /// applies its own sideways handling.
    /// </summary>
    public static ImageDrawing CreatePictureDrawing(GemBox.Spreadsheet.ExcelPicture picture, IndexMapper mapper, bool withHyperlink, ExcelWriterContext writerContext, GemBox.Spreadsheet.ExcelGroupShape group) {
        if (IsEmptyDrawing(picture)) {
            return null;
        }
        GemBox.Spreadsheet.ExcelDrawingPosition position = GetRotatedPosition(picture, null);
        if (group != null) {
            position = MapToGroup(picture, group, null);
        }
        System.IO.MemoryStream pictureStream = picture.PictureStream;
        if (pictureStream == null) {
            return null;
        }
        System.IO.Stream stream = null;
        ImageCodec codec;
        object dataKey;
        double resolution;
        // In compact mode only format codes 4 and 5 and SVG are converted to PNG; all other
        // formats keep their source stream.
        bool convertToPng = writerContext.isCompact;
        if (convertToPng) {
            GemBox.Spreadsheet.ExcelPictureFormat format = picture.PictureFormat;
            int formatCode = (int)format;
            convertToPng = formatCode == 4 || formatCode == 5 || format == GemBox.Spreadsheet.ExcelPictureFormat.Svg;
        }
        if (convertToPng) {
            // A cached image is used as is with its cached format. Otherwise conversion is tried.
            // If it fails, the placeholder stream is used and still labelled PNG.
            if (picture.CachedImage != null) {
                codec = (ImageCodec)picture.CachedFormat;
                stream = picture.CachedImage.OpenStream();
            } else if (PictureDecoder.TryConvertToPng(picture.PictureStream, ref stream, (ImageCodec)picture.CachedFormat, out _)) {
                codec = ImageCodec.Png;
                // The converted stream is rewound so readers start at the first byte.
                stream.Seek(0L, System.IO.SeekOrigin.Begin);
            } else {
                codec = ImageCodec.Png;
                stream = GemBox.Spreadsheet.ExcelPicture.PlaceholderStream;
            }
            // For converted images, the converted stream itself becomes the data key, and
            // resolution 0 is passed instead of a source resolution.
            dataKey = stream;
            resolution = 0d;
        } else {
            ImageSource source = picture;
            dataKey = source.DataKey;
            codec = source.GetCodec();
            stream = source.GetStream();
            resolution = source.GetResolution();
        }
        // Anchors follow cells only in MoveAndSize mode; CreateAnchor receives the same flag for
        // both corners.
        bool moveAndSize = picture.Position.Mode == GemBox.Spreadsheet.PositioningMode.MoveAndSize;
        ImageDrawing drawing = new ImageDrawing(moveAndSize, SpreadsheetConverter.CreateAnchor(position.From, mapper, moveAndSize), SpreadsheetConverter.CreateAnchor(position.To, mapper, moveAndSize), position.Width, position.Height, withHyperlink ? SpreadsheetConverter.CreateHyperlink(picture.Hyperlink, null) : null, SpreadsheetDrawingMappings.ToBrush(picture.Fill, writerContext), SpreadsheetDrawingMappings.ToPen(picture.Outline, writerContext));
        drawing.SetDataKey(dataKey);
        drawing.SetCodec(codec);
        drawing.SetStream(stream);
        drawing.SetResolution(resolution);
        drawing.SetOriginalStream(pictureStream);
        // A transparent color is passed on as an ARGB int, or null when the picture has none.
        System.Nullable<GemBox.Spreadsheet.SpreadsheetColor> transparentColor = picture.TransparentColor;
        drawing.SetTransparentColor(transparentColor.HasValue ? new System.Nullable<int>(transparentColor.GetValueOrDefault().ToArgb()) : null);
        GemBox.Drawing.Imaging.BitmapEffects effects;
        // A transparency of exactly 1 means no bitmap effect at all; any other value becomes the
        // AlphaModFix of a fresh effects object.
        if (picture.GetEffects().Transparency == 1d) {
            effects = GemBox.Drawing.Imaging.BitmapEffects.None;
        } else {
            effects = new GemBox.Drawing.Imaging.BitmapEffects();
            effects.AlphaModFix = picture.GetEffects().Transparency;
        }
        drawing.SetEffects(effects);
        drawing.SetTag(picture);
        drawing.Title = picture.Metadata.Title;
        drawing.Description = picture.Metadata.Description;
        // Crop settings, flips and rotation are carried into the drawing's transform so the layout
        // engine applies them.
        drawing.SetCropping(picture.CropSettings.ToInsets());
        DrawingTransform transform = new DrawingTransform();
        transform.SetFlipHorizontal(picture.FlipHorizontal);
        transform.SetFlipVertical(picture.FlipVertical);
        transform.SetRotation(picture.Rotation);
        drawing.SetStyle(transform);
        return drawing;
    }

    private void AddShape(CellGrid2 grid, GemBox.Spreadsheet.ExcelShape shape) {
        if (!IsEmptyDrawing(shape)) {
            // The converter is created on the first shape or form control and reused for later
            // ones.
            grid.GetOrCreateExtras().Add(CreateShapeDrawing(shape, GetSheetRange(), shape.Hyperlink.Exists, paragraphConverter ?? (paragraphConverter = new ParagraphConverter(context)), context, null, TextRenderMode.Full));
        }
    }

    /// <summary>
    /// Hidden drawings are always empty. A drawing with zero width or height counts as empty only
    /// if it is a shape whose outline width is zero. So a flat line with a visible outline is kept,
    /// and a zero-size picture or chart is not treated as empty here.
    /// </summary>
    public static bool IsEmptyDrawing(GemBox.Spreadsheet.ExcelDrawing drawing) {
        if (drawing.Metadata != null && drawing.Metadata.IsHidden()) {
            return true;
        }
        GemBox.Spreadsheet.ExcelDrawingPosition position = drawing.Position;
        bool hasNoArea = position != null && (position.Width == 0d || position.Height == 0d);
        if (!hasNoArea) {
            return false;
        }
        GemBox.Spreadsheet.ExcelShape shape = drawing as GemBox.Spreadsheet.ExcelShape;
        return shape != null && shape.Outline.Width == (GemBox.Spreadsheet.Drawing.Length)0d;
    }

    /// <summary>
    /// Returns either a plain shape (ShadingFactory) or a text box drawing. Mode is Full for normal
    /// shapes; CreateDiagramDrawing uses DiscardText and TextOnly to draw geometry and text as two
    /// separate drawings.
    /// </summary>
    public static ShadingFactory CreateShapeDrawing(GemBox.Spreadsheet.ExcelShape shape, IndexMapper mapper, bool withHyperlink, ParagraphConverter converter, ExcelWriterContext writerContext, GemBox.Spreadsheet.ExcelGroupShape group, TextRenderMode mode) {
        // Shapes without paragraphs, lines and straight connectors, and every DiscardText request,
        // take the geometry-only path.
        if (shape.Text.Paragraphs.Count == 0 || mode == TextRenderMode.DiscardText || shape.ShapeType == GemBox.Spreadsheet.Drawing.ShapeType.Line || shape.ShapeType == GemBox.Spreadsheet.Drawing.ShapeType.StraightConnector) {
            GemBox.Spreadsheet.ExcelDrawingPosition position = GetRotatedPosition(shape, null);
            if (group != null) {
                position = MapToGroup(shape, group, null);
            }
            bool moveAndSize = shape.Position.Mode == GemBox.Spreadsheet.PositioningMode.MoveAndSize;
            // Geometry is built lazily through the lambda, always in Full mode on this path.
            ShadingFactory drawing = new ShadingFactory(moveAndSize, SpreadsheetConverter.CreateAnchor(position.From, mapper, moveAndSize), SpreadsheetConverter.CreateAnchor(position.To, mapper, moveAndSize), position.Width, position.Height, withHyperlink ? SpreadsheetConverter.CreateHyperlink(shape.Hyperlink, null) : null, () => CreateShapeGeometry(shape, shape.AdjustValues, TextRenderMode.Full), SpreadsheetDrawingMappings.ToBrush(shape.Fill, writerContext), SpreadsheetDrawingMappings.ToPen(shape.Outline, writerContext));
            drawing.SetTag(shape);
            DrawingTransform transform = new DrawingTransform();
            transform.SetFlipHorizontal(shape.FlipHorizontal);
            transform.SetFlipVertical(shape.FlipVertical);
            transform.SetRotation(shape.Rotation);
            drawing.SetStyle(transform);
            return drawing;
        }
        Brush3 fill;
        Pen outline;
        // TextOnly drawings get an empty brush and default pen, so only the text shows on top of
        // the separately drawn geometry.
        if (mode != TextRenderMode.TextOnly) {
            fill = SpreadsheetDrawingMappings.ToBrush(shape.Fill, writerContext);
            outline = SpreadsheetDrawingMappings.ToPen(shape.Outline, writerContext);
        } else {
            fill = Brush3.EmptyColor;
            outline = default(Pen);
        }
        GemBox.Spreadsheet.Drawing.TextBoxFormat format = shape.Text.Format;
        TextBoxDrawing textDrawing = CreateTextBoxDrawing(shape, shape.Text, mapper, withHyperlink, () => CreateShapeGeometry(shape, shape.AdjustValues, mode), fill, outline, group, mode);
        // With shrink-on-overflow and a line-space reduction, the converter's base font size is
        // set from that reduction for this shape only.
        if (format.AutoFit == GemBox.Spreadsheet.Drawing.TextAutoFit.ShrinkTextOnOverflow && format.HasLineSpaceReduction()) {
            converter.SetBaseFontSize(format.AutoFitShrinkTextLineSpaceReduction);
        }
        // Paragraph overrides and base font size are set on the shared converter for this shape's
        // paragraphs. They are cleared afterwards so the next shape does not inherit them.
        converter.SetParagraphOverrides(shape.Text.GetParagraphStyles());
        AddParagraphs(textDrawing, shape.Text, converter);
        converter.SetParagraphOverrides(null);
        converter.SetBaseFontSize(double.NaN);
        return textDrawing;
    }

    /// <summary>
    /// Builds the text box frame. In Full and DiscardText mode, it uses the drawing's rotated
    /// position, mapped into any group. In TextOnly mode, it uses the text position and rotation
    /// instead.
    /// </summary>
    private static TextBoxDrawing CreateTextBoxDrawing(GemBox.Spreadsheet.ExcelDrawing drawing, GemBox.Spreadsheet.Drawing.TextBox textBox, IndexMapper mapper, bool withHyperlink, System.Func<ShapeGeometry> geometryFactory, Brush3 fill, Pen outline, GemBox.Spreadsheet.ExcelGroupShape group, TextRenderMode mode) {
        ITransformable transformable = drawing as ITransformable;
        DrawingTransform transform = new DrawingTransform();
        transform.SetFlipHorizontal(transformable != null ? transformable.FlipHorizontal : false);
        transform.SetFlipVertical(transformable != null ? transformable.FlipVertical : false);
        transform.SetRotation(transformable != null ? transformable.Rotation : 0d);
        GemBox.Spreadsheet.ExcelDrawingPosition position;
        if (mode != TextRenderMode.TextOnly) {
            position = GetRotatedPosition(drawing, null);
            if (group != null) {
                GemBox.Spreadsheet.Drawing.ExcelFormControl formControl = drawing as GemBox.Spreadsheet.Drawing.ExcelFormControl;
                if (formControl == null) {
                    position = MapToGroup(drawing, group, null);
                } else {
                    // Inside a group, a form control is mapped from its original position when one
                    // exists, otherwise from its current position.
                    position = MapToGroup(drawing, group, formControl.GetOriginalPosition() ?? formControl.Position);
                }
            }
        } else {
            // In TextOnly mode the text box's own rotation is added to the shape's rotation; the
            // cast below holds because only CreateShapeDrawing passes TextOnly, with an
            // ExcelShape.
            transform.SetRotation(transform.GetRotation() + textBox.Format.Rotation);
            position = !UsesTextBoxPosition((GemBox.Spreadsheet.ExcelShape)drawing) ? drawing.Position : textBox.TextPosition;
            // The chosen position is turned sideways by the text rotation alone, then mapped into
            // the group using that explicit position.
            position = GetRotatedPosition(position, (double)textBox.Format.Rotation, drawing.Worksheet);
            if (group != null) {
                position = MapToGroup(drawing, group, position);
            }
        }
        GemBox.Spreadsheet.Drawing.TextBoxFormat format = textBox.Format;
        bool moveAndSize = drawing.Position.Mode == GemBox.Spreadsheet.PositioningMode.MoveAndSize;
        TextBoxDrawing result = new TextBoxDrawing(moveAndSize, SpreadsheetConverter.CreateAnchor(position.From, mapper, moveAndSize), SpreadsheetConverter.CreateAnchor(position.To, mapper, moveAndSize), position.Width, position.Height, withHyperlink ? SpreadsheetConverter.CreateHyperlink(drawing.Hyperlink, null) : null, geometryFactory, fill, outline);
        result.SetTextFormat(ParagraphConverter.ConvertTextBoxFormat(format));
        result.SetTag(drawing);
        result.SetStyle(transform);
        return result;
    }

    /// <summary>
    /// The separate text position is used only when shape and text rotations sum to zero and the
    /// shape is one of the five listed types; otherwise the shape's own position is used.
    /// </summary>
    private static bool UsesTextBoxPosition(GemBox.Spreadsheet.ExcelShape shape) {
        if (System.Math.Abs(shape.Rotation + shape.Text.Format.Rotation) != 0d) {
            return false;
        }
        return shape.ShapeType == GemBox.Spreadsheet.Drawing.ShapeType.Pie || shape.ShapeType == GemBox.Spreadsheet.Drawing.ShapeType.Rectangle || shape.ShapeType == GemBox.Spreadsheet.Drawing.ShapeType.RoundedRectangle || shape.ShapeType == GemBox.Spreadsheet.Drawing.ShapeType.LeftArrow || shape.ShapeType == GemBox.Spreadsheet.Drawing.ShapeType.RightArrow;
    }

    /// <summary>
    /// Each paragraph is converted with its index and the total count, so the converter knows its
    /// place in the list.
    /// </summary>
    private static void AddParagraphs(TextBoxDrawing drawing, GemBox.Spreadsheet.Drawing.TextBox textBox, ParagraphConverter converter) {
        for (int index = 0, count = textBox.Paragraphs.Count; index < count; index++) {
            drawing.GetChildren().Add(converter.ConvertParagraph(textBox.Paragraphs[index], index, count));
        }
    }

    /// <summary>
    /// In TextOnly mode any custom geometry is dropped. For non-custom shape types the preset
    /// geometry is then loaded from resources; a custom shape without data passes null to the
    /// builder.
    /// </summary>
    public static ShapeGeometry CreateShapeGeometry(GemBox.Spreadsheet.ExcelShape shape, System.Collections.Generic.IDictionary<string, double> adjustValues, TextRenderMode mode) {
        ChartData geometryData = shape.GetCustomGeometry();
        if (mode == TextRenderMode.TextOnly) {
            geometryData = null;
        }
        if (geometryData == null && shape.ShapeType != GemBox.Spreadsheet.Drawing.ShapeType.Custom) {
            geometryData = ResourceLoader.LoadResource((ShapeKind)shape.ShapeType);
        }
        ArrowedLineShape builder = new ArrowedLineShape(geometryData, adjustValues);
        // Begin and end arrows of the outline become the start and end caps.
        builder.SetStartCap(SpreadsheetConverter.CreateArrow(shape, shape.Outline.BeginArrow));
        builder.SetEndCap(SpreadsheetConverter.CreateArrow(shape, shape.Outline.EndArrow));
        return new ShapeGeometry((ShapeBuilderBase)builder);
    }

    private void AddFormControl(CellGrid2 grid, GemBox.Spreadsheet.Drawing.ExcelFormControl formControl) {
        if (!IsEmptyDrawing(formControl)) {
            grid.GetOrCreateExtras().Add(CreateFormControlDrawing(formControl, GetSheetRange(), paragraphConverter ?? (paragraphConverter = new ParagraphConverter(context)), context, null));
        }
    }

    /// <summary>
    /// Fill and outline come from the control's underlying shape when there is one; otherwise there
    /// is no fill and a default pen.
    /// </summary>
    public static ShadingFactory CreateFormControlDrawing(GemBox.Spreadsheet.Drawing.ExcelFormControl formControl, IndexMapper mapper, ParagraphConverter converter, ExcelWriterContext writerContext, GemBox.Spreadsheet.ExcelGroupShape group) {
        GemBox.Spreadsheet.ExcelShape fillShape = formControl.GetShape();
        GemBox.Spreadsheet.Drawing.FillFormat shapeFill = fillShape != null ? fillShape.Fill : null;
        Brush3 fill = shapeFill != null ? SpreadsheetDrawingMappings.ToBrush(shapeFill, writerContext) : Brush3.EmptyColor;
        GemBox.Spreadsheet.ExcelShape outlineShape = formControl.GetShape();
        GemBox.Spreadsheet.Drawing.LineFormat shapeOutline = outlineShape != null ? outlineShape.Outline : null;
        Pen outline = shapeOutline != null ? SpreadsheetDrawingMappings.ToPen(shapeOutline, writerContext) : default(Pen);
        // Buttons always get an opaque light gray fill; combo boxes get a white fill and a thin
        // black outline, replacing the shape's values.
        if (formControl is GemBox.Spreadsheet.Drawing.Button) {
            fill = new Brush3((byte)255, (byte)240, (byte)240, (byte)240);
        } else if (formControl is GemBox.Spreadsheet.Drawing.ComboBox) {
            fill = new Brush3((byte)255, (byte)255, (byte)255, (byte)255);
            outline = new Pen(new Brush3((byte)255, (byte)0, (byte)0, (byte)0), 0.3, LineCap3.Flat, LineJoin.Miter, 10d, default(DashPattern));
        }
        // Form controls never get a hyperlink here, and their geometry is an empty ShapeGeometry.
        TextBoxDrawing drawing = CreateTextBoxDrawing(formControl, formControl.ControlText, mapper, false, () => new ShapeGeometry(), fill, outline, group, TextRenderMode.Full);
        AddParagraphs(drawing, formControl.ControlText, converter);
        AddFormControlValue(formControl, drawing, writerContext);
        return drawing;
    }

    /// <summary>
    /// Adds a check box, option button or combo box value as an extra run at the end of the last
    /// paragraph; other controls are left unchanged.
    /// </summary>
    private static void AddFormControlValue(GemBox.Spreadsheet.Drawing.ExcelFormControl formControl, TextBoxDrawing drawing, ExcelWriterContext writerContext) {
        string text = null;
        System.Nullable<int> fontSize = null;
        GemBox.Spreadsheet.Drawing.CheckBox checkBox = formControl as GemBox.Spreadsheet.Drawing.CheckBox;
        // Check boxes and option buttons get the same margin and a 12 pt font, and a label chosen
        // by their checked state.
        if (checkBox != null) {
            drawing.GetTextFormat().SetMargin(new EdgeInsets(2d, 0d, 2d, 2d));
            fontSize = 12;
            text = checkBox.Checked == true ? StringTable.GetLabel(-535042378) : StringTable.GetLabel(-535042371);
        } else {
            GemBox.Spreadsheet.Drawing.OptionButton optionButton = formControl as GemBox.Spreadsheet.Drawing.OptionButton;
            if (optionButton != null) {
                drawing.GetTextFormat().SetMargin(new EdgeInsets(2d, 0d, 2d, 2d));
                fontSize = 12;
                text = optionButton.Checked ? StringTable.GetLabel(-535042344) : StringTable.GetLabel(-535042385);
            } else {
                GemBox.Spreadsheet.Drawing.ComboBox comboBox = formControl as GemBox.Spreadsheet.Drawing.ComboBox;
                if (comboBox != null) {
                    // The combo box text is the selected value's string, or null when nothing is
                    // selected.
                    text = comboBox.SelectedValue?.ToString();
                }
            }
        }
        // An empty or missing value adds nothing.
        if (string.IsNullOrEmpty(text)) {
            return;
        }
        // Appends an empty paragraph when the last child is not one, so the run always has a
        // paragraph to go into.
        if (!(drawing.GetChildren().LastItem is LayoutNode2)) {
            drawing.GetChildren().Append(new LayoutNode2());
        }
        LayoutNode2 paragraph = (LayoutNode2)drawing.GetChildren().LastItem;
        External.Rendering.DocumentObjectModel.FormattedText run = new External.Rendering.DocumentObjectModel.FormattedText();
        GemBox.Spreadsheet.Drawing.TextRun textRun = new GemBox.Spreadsheet.Drawing.TextRun();
        if (fontSize.HasValue) {
            textRun.Format.Size = (GemBox.Spreadsheet.Drawing.Length)(double)fontSize.Value;
        }
        // The run style comes from a default TextRun format with only the size changed, and the
        // first character is passed to ToTextStyle.
        run.Font = SpreadsheetDrawingMappings.ToTextStyle(textRun.Format, writerContext, text[0]);
        run.Elements.AddElement(new CharsetDetector(string.Concat(text, StringTable.GetLabel(-535622646)), false, null));
        paragraph.Elements.AppendElement(run);
    }

    private void AddChart(CellGrid2 grid, GemBox.Spreadsheet.Charts.ExcelChart chart) {
        if (!IsEmptyDrawing(chart)) {
            grid.GetOrCreateExtras().Add(CreateChartDrawing(chart, GetSheetRange(), chart.Hyperlink.Exists, context, null));
        }
    }

    /// <summary>
    /// Uses the chart's unrotated position; only group mapping changes it. The chart itself is
    /// converted right away through ChartConverter.
    /// </summary>
    public static DocumentElementFactory CreateChartDrawing(GemBox.Spreadsheet.Charts.ExcelChart chart, IndexMapper mapper, bool withHyperlink, ExcelWriterContext writerContext, GemBox.Spreadsheet.ExcelGroupShape group) {
        GemBox.Spreadsheet.ExcelDrawingPosition position = chart.Position;
        if (group != null) {
            position = MapToGroup(chart, group, null);
        }
        bool moveAndSize = chart.Position.Mode == GemBox.Spreadsheet.PositioningMode.MoveAndSize;
        DocumentElementFactory drawing = new DocumentElementFactory(ChartConverter.ConvertChart(chart, writerContext), moveAndSize, SpreadsheetConverter.CreateAnchor(position.From, mapper, moveAndSize), SpreadsheetConverter.CreateAnchor(position.To, mapper, moveAndSize), position.Width, position.Height, withHyperlink ? SpreadsheetConverter.CreateHyperlink(chart.Hyperlink, null) : null);
        drawing.SetTag(chart);
        return drawing;
    }

    private void AddGroup(CellGrid2 grid, GemBox.Spreadsheet.ExcelGroupShape group) {
        if (!IsEmptyDrawing(group)) {
            grid.GetOrCreateExtras().Add(CreateGroupDrawing(group, GetSheetRange(), null));
        }
    }

    private void AddDiagram(CellGrid2 grid, ChartGroupWrapper diagram) {
        if (!IsEmptyDrawing(diagram)) {
            grid.GetOrCreateExtras().Add(CreateDiagramDrawing(diagram, GetSheetRange(), null));
        }
    }

    /// <summary>
    /// Before building children, sets the inner group's child extent to the diagram's position and
    /// its absolute position to the possibly group-mapped one. TransformToGroup uses these to place
    /// the inner shapes. Without a parent group the two match and the scale is 1.
    /// </summary>
    public GroupDrawing CreateDiagramDrawing(ChartGroupWrapper diagram, IndexMapper mapper, GemBox.Spreadsheet.ExcelGroupShape parentGroup) {
        GemBox.Spreadsheet.ExcelDrawingPosition position = diagram.Position;
        if (parentGroup != null) {
            position = MapToGroup(diagram, parentGroup, null);
        }
        diagram.GetGroup().SetChildExtent(diagram.Position);
        diagram.GetGroup().AbsolutePosition = position;
        bool moveAndSize = diagram.Position.Mode == GemBox.Spreadsheet.PositioningMode.MoveAndSize;
        AnchorOffset from = SpreadsheetConverter.CreateAnchor(position.From, mapper, moveAndSize);
        AnchorOffset to = SpreadsheetConverter.CreateAnchor(position.To, mapper, moveAndSize);
        HyperlinkTarget hyperlink = diagram.Hyperlink.Exists ? SpreadsheetConverter.CreateHyperlink(diagram.Hyperlink, null) : null;
        GroupDrawing drawing = new GroupDrawing(moveAndSize, from, to, position.Width, position.Height, hyperlink);
        // Children are clipped to the diagram's own rectangle.
        drawing.SetClip(new ClipRegion(diagram.Position.Left, diagram.Position.Top, diagram.Position.Width, diagram.Position.Height));
        drawing.SetStyle(new DrawingTransform());
        if (paragraphConverter == null) {
            paragraphConverter = new ParagraphConverter(context);
        }
        foreach (GemBox.Spreadsheet.ExcelShape shape in diagram.GetGroup().Shapes) {
            if (IsEmptyDrawing(shape)) {
                continue;
            }
            // Shapes with their own text position are emitted twice: first the geometry without
            // text, then the text alone at its text position. Other shapes are emitted once in
            // Full mode.
            if (shape.Text.TextPosition != null) {
                drawing.GetChildren().Add(CreateShapeDrawing(shape, mapper, shape.Hyperlink.Exists, paragraphConverter, context, diagram.GetGroup(), TextRenderMode.DiscardText));
                drawing.GetChildren().Add(CreateShapeDrawing(shape, mapper, shape.Hyperlink.Exists, paragraphConverter, context, diagram.GetGroup(), TextRenderMode.TextOnly));
            } else {
                drawing.GetChildren().Add(CreateShapeDrawing(shape, mapper, shape.Hyperlink.Exists, paragraphConverter, context, diagram.GetGroup(), TextRenderMode.Full));
            }
        }
        return drawing;
    }

    /// <summary>
    /// Writes group.AbsolutePosition before handling children, because TransformToGroup reads it
    /// when mapping each child into this group. Nested groups repeat this with this group as
    /// parent.
    /// </summary>
    public GroupDrawing CreateGroupDrawing(GemBox.Spreadsheet.ExcelGroupShape group, IndexMapper mapper, GemBox.Spreadsheet.ExcelGroupShape parentGroup) {
        GemBox.Spreadsheet.ExcelDrawingPosition rotatedPosition = GetRotatedPosition(group, null);
        // A nested group is mapped into its parent from its unrotated position; a top-level group
        // uses its rotated position.
        if (parentGroup != null) {
            group.AbsolutePosition = MapToGroup(group, parentGroup, null);
        } else {
            group.AbsolutePosition = rotatedPosition;
        }
        bool moveAndSize = group.Position.Mode == GemBox.Spreadsheet.PositioningMode.MoveAndSize;
        AnchorOffset from = SpreadsheetConverter.CreateAnchor(group.AbsolutePosition.From, mapper, moveAndSize);
        AnchorOffset to = SpreadsheetConverter.CreateAnchor(group.AbsolutePosition.To, mapper, moveAndSize);
        HyperlinkTarget hyperlink = group.Hyperlink.Exists ? SpreadsheetConverter.CreateHyperlink(group.Hyperlink, null) : null;
        // The clip uses the child extent, falling back to the group's own position when none is
        // set.
        GemBox.Spreadsheet.ExcelDrawingPosition childExtent = group.ChildExtent ?? group.Position;
        GroupDrawing result = new GroupDrawing(moveAndSize, from, to, group.AbsolutePosition.Width, group.AbsolutePosition.Height, hyperlink);
        result.SetClip(new ClipRegion(childExtent.Left, childExtent.Top, childExtent.Width, childExtent.Height));
        DrawingTransform transform = new DrawingTransform();
        transform.SetFlipHorizontal(group.FlipHorizontal);
        transform.SetFlipVertical(group.FlipVertical);
        transform.SetRotation(group.Rotation);
        result.SetStyle(transform);
        if (paragraphConverter == null) {
            paragraphConverter = new ParagraphConverter(context);
        }
        // Children are handled recursively with this group as parent; empty children and unknown
        // drawing types add nothing.
        foreach (GemBox.Spreadsheet.ExcelDrawing child in group.GetDrawings()) {
            if (IsEmptyDrawing(child)) {
                continue;
            }
            PathSegment3 childDrawing = null;
            if (child is GemBox.Spreadsheet.ExcelPicture picture) {
                ImageDrawing image = CreatePictureDrawing(picture, mapper, picture.Hyperlink.Exists, context, group);
                if (image != null) {
                    // Group child pictures are cached here, as top-level pictures are in
                    // AddPicture.
                    streamCache.AddItem(image);
                    childDrawing = image;
                }
            } else if (child is GemBox.Spreadsheet.ExcelShape shape) {
                childDrawing = CreateShapeDrawing(shape, mapper, shape.Hyperlink.Exists, paragraphConverter, context, group, TextRenderMode.Full);
            } else if (child is GemBox.Spreadsheet.Drawing.ExcelFormControl formControl) {
                childDrawing = CreateFormControlDrawing(formControl, mapper, paragraphConverter, context, group);
            } else if (child is GemBox.Spreadsheet.Charts.ExcelChart chart) {
                childDrawing = CreateChartDrawing(chart, mapper, chart.Hyperlink.Exists, context, group);
            } else if (child is GemBox.Spreadsheet.ExcelGroupShape childGroup) {
                childDrawing = CreateGroupDrawing(childGroup, mapper, group);
            } else if (child is ChartGroupWrapper diagram) {
                childDrawing = CreateDiagramDrawing(diagram, mapper, group);
            }
            if (childDrawing != null) {
                result.GetChildren().Add(childDrawing);
            }
        }
        return result;
    }

    private static GemBox.Spreadsheet.ExcelDrawingPosition MapToGroup(GemBox.Spreadsheet.ExcelDrawing drawing, GemBox.Spreadsheet.ExcelGroupShape group, GemBox.Spreadsheet.ExcelDrawingPosition position) {
        return TransformToGroup(drawing, group, position);
    }

    /// <summary>
    /// Maps a child position from the group's child coordinate space onto the group's absolute
    /// position. Example: group at (100,200), size 50x40, child extent at (0,0), size 100x80, gives
    /// scale 0.5 both ways. A child at (20,10) sized 40x20 maps to (110,205) sized 20x10.
    /// </summary>
    internal static GemBox.Spreadsheet.ExcelDrawingPosition TransformToGroup(GemBox.Spreadsheet.ExcelDrawing drawing, GemBox.Spreadsheet.ExcelGroupShape group, GemBox.Spreadsheet.ExcelDrawingPosition position) {
        GemBox.Spreadsheet.ExcelDrawingPosition source = position ?? drawing.Position;
        double left = source.Left;
        double top = source.Top;
        double width = source.Width;
        double height = source.Height;
        double groupLeft = group.AbsolutePosition.Left;
        double groupTop = group.AbsolutePosition.Top;
        GemBox.Spreadsheet.ExcelDrawingPosition childExtent = group.ChildExtent;
        // A missing or zero-sized child extent leaves the scale at 1 on that axis, avoiding a
        // division by zero.
        double scaleX = childExtent != null && childExtent.Width > 0d ? group.AbsolutePosition.Width / group.ChildExtent.Width : 1d;
        double scaleY = childExtent != null && childExtent.Height > 0d ? group.AbsolutePosition.Height / group.ChildExtent.Height : 1d;
        if (group.ChildExtent != null) {
            left -= group.ChildExtent.Left;
            top -= group.ChildExtent.Top;
        }
        left = groupLeft + left * scaleX;
        top = groupTop + top * scaleY;
        // For a child turned sideways, its width and height are scaled by the other axis. Left and
        // top are then corrected by half the size times the scale difference, so the rotated box
        // keeps its scaled center. With equal scales the correction is zero.
        if (IsRotatedSideways(drawing)) {
            left += width / 2d * (scaleX - scaleY);
            top += height / 2d * (scaleY - scaleX);
            width *= scaleY;
            height *= scaleX;
        } else {
            width *= scaleX;
            height *= scaleY;
        }
        return new GemBox.Spreadsheet.ExcelDrawingPosition(drawing.Worksheet, left, top, width, height);
    }

    /// <summary>
    /// Returns the box that a sideways-rotated drawing covers, swapping width and height about the
    /// same center. Example: left 10, top 20, 100x40 gives shift 30, so left 40, top -10, 40x100,
    /// with the center still at (60,40).
    /// </summary>
    internal static GemBox.Spreadsheet.ExcelDrawingPosition GetRotatedPosition(GemBox.Spreadsheet.ExcelDrawing drawing, GemBox.Spreadsheet.ExcelDrawingPosition position) {
        if (position == null) {
            position = drawing.Position;
        }
        if (IsRotatedSideways(drawing)) {
            double width = position.Width;
            double height = position.Height;
            double shift = (width - height) / 2d;
            return new GemBox.Spreadsheet.ExcelDrawingPosition(drawing.Worksheet, position.Left + shift, position.Top - shift, height, width);
        }
        return position;
    }

    /// <summary>
    /// Same swap as above, but driven by an explicit rotation rather than the drawing's, for text
    /// box rotation.
    /// </summary>
    private static GemBox.Spreadsheet.ExcelDrawingPosition GetRotatedPosition(GemBox.Spreadsheet.ExcelDrawingPosition position, double rotation, GemBox.Spreadsheet.ExcelWorksheet sheet) {
        if (IsRotatedSideways(rotation)) {
            double width = position.Width;
            double height = position.Height;
            double shift = (width - height) / 2d;
            return new GemBox.Spreadsheet.ExcelDrawingPosition(sheet, position.Left + shift, position.Top - shift, height, width);
        }
        return position;
    }

    private static bool IsRotatedSideways(GemBox.Spreadsheet.ExcelDrawing drawing) {
        ITransformable transformable = drawing as ITransformable;
        if (transformable == null) {
            return false;
        }
        return IsRotatedSideways(transformable.Rotation);
    }

    /// <summary>
    /// Normalizes to 0..360 and calls 45..135 and 225..315 sideways. For example, -90 becomes 270,
    /// which is sideways; 30 and 180 are not.
    /// </summary>
    private static bool IsRotatedSideways(double rotation) {
        rotation %= 360d;
        if (rotation < 0d) {
            rotation += 360d;
        }
        return rotation >= 45d && rotation < 135d || rotation >= 225d && rotation < 315d;
    }

    /// <summary>
    /// Only embedded objects with both a preview picture and a position are drawn; the picture
    /// stream serves as data key, stream and original stream alike.
    /// </summary>
    private void AddEmbeddedObjects(CellGrid2 grid) {
        foreach (GemBox.Spreadsheet.ExcelEmbeddedObject embeddedObject in worksheet.EmbeddedObjects) {
            if (embeddedObject.Picture != null && embeddedObject.Position != null) {
                System.IO.MemoryStream stream = embeddedObject.Picture.PictureStream;
                bool moveAndSize = embeddedObject.Position.Mode == GemBox.Spreadsheet.PositioningMode.MoveAndSize;
                ImageDrawing drawing = new ImageDrawing(moveAndSize, SpreadsheetConverter.CreateAnchor(embeddedObject.Position.From, GetSheetRange(), moveAndSize), SpreadsheetConverter.CreateAnchor(embeddedObject.Position.To, GetSheetRange(), moveAndSize), embeddedObject.Position.Width, embeddedObject.Position.Height, null, default(Brush3), default(Pen));
                drawing.SetDataKey(stream);
                drawing.SetCodec((ImageCodec)embeddedObject.Picture.PictureFormat);
                drawing.SetStream(stream);
                drawing.SetOriginalStream(stream);
                drawing.SetTag(embeddedObject);
                drawing.SetStyle(new DrawingTransform());
                streamCache.AddItem(drawing);
                grid.GetOrCreateExtras().Add(drawing);
            }
        }
    }

    /// <summary>
    /// Adds one layout row per visible sheet row in the range, after the optional column-heading
    /// row. Each row gets its height rule, repeat flag, optional row heading and cells.
    /// </summary>
    private void AddRows(GemBox.Spreadsheet.CellRange range, CellGrid2 grid, int firstTitleRow, int lastTitleRow) {
        GemBox.Spreadsheet.ExcelRowCollection rows = worksheet.Rows;
        GemBox.Spreadsheet.ExcelColumnCollection columns = worksheet.Columns;
        GemBox.Spreadsheet.Style normalStyle = worksheet.Parent.Styles.Normal;
        // The Normal style's font, with no override color, is used for all heading text.
        TextStyle3 headingFont = SpreadsheetConverter.CreateFontStyle(normalStyle.Font, default(System.Nullable<GemBox.Spreadsheet.SpreadsheetColor>), textStyles, fontRegistry.GetFontCache());
        int rowCount = range.Height;
        // The heading row counts toward rowCount, which AddCells uses to limit vertical merge
        // spans.
        if (printHeadings) {
            AddColumnHeadingRow(columns, range.FirstColumnIndex, grid, normalStyle, headingFont);
            rowCount++;
        }
        for (int rowIndex = range.FirstRowIndex; rowIndex <= range.LastRowIndex; rowIndex++) {
            GemBox.Spreadsheet.ExcelRow row = rows[rowIndex];
            // Collapsed rows are recorded as hidden and skipped before the limit check, so they
            // never stop the loop.
            if (row.IsCollapsed()) {
                GetSheetRange().HideRow(rowIndex);
                continue;
            }
            // Rows past index 149 and past the limiter's maximum count end the loop when the
            // limiter does not allow all rows.
            if (rowLimiter != null && rowIndex > 149 && rowIndex > rowLimiter.GetMaxRowCount() && !rowLimiter.AllowsAllRows()) {
                break;
            }
            StyleOverride rowStyle = row.GetStyleData().GetOverride();
            bool isEmptyRow = false;
            // A row without cells or style (and with headings off) can share one Row object. The
            // first such row becomes ActiveRow, and later ones add that same instance again
            // instead of building new cells.
            if (row.AllocatedCells.Count == 0 && rowStyle == null && !printHeadings) {
                if (grid.ActiveRow != null) {
                    grid.GetRowCollection().Items.Add(grid.ActiveRow);
                    progressTracker?.TasksCompleted(44L);
                    continue;
                }
                isEmptyRow = true;
            }
            Row layoutRow = new Row();
            if (isEmptyRow) {
                grid.ActiveRow = layoutRow;
            }
            grid.GetRowCollection().Add(layoutRow);
            // Styled rows use their own height: Auto for default or non-custom heights, Exactly
            // otherwise. Unstyled rows use the sheet default as a minimum. Heights are divided by
            // 20, converting twips to points.
            if (rowStyle != null) {
                layoutRow.SetHeightRule(row.IsHeightDefault || !row.IsCustomHeight() ? LineSpacingRule.Auto : LineSpacingRule.Exactly);
                layoutRow.SetHeight(row.Height / 20d);
            } else {
                layoutRow.SetHeightRule(LineSpacingRule.AtLeast);
                layoutRow.SetHeight(worksheet.DefaultRowHeight / 20d);
            }
            // Rows inside the print-title range repeat at the top of each page.
            if (IsInRepeatRange(firstTitleRow, lastTitleRow, rowIndex)) {
                layoutRow.SetRepeatHeader(true);
            }
            if (printHeadings) {
                layoutRow.GetCells().Add(CreateHeadingCell(GemBox.Spreadsheet.ExcelRowCollection.RowIndexToName(rowIndex), normalStyle, headingFont));
            }
            // The column count is the editor's count, including the heading column. The rows-added
            // count is taken after this row is added, so AddCells can work out how many rows
            // remain below it.
            AddCells(row.AllocatedCells, columns, range.FirstColumnIndex, grid.GetBorderEditor().Count, rowCount, grid.GetRowCollection().Count, layoutRow.GetCells(), isEmptyRow, rowStyle?.GetBaseStyle() == null);
            progressTracker?.TasksCompleted(44L);
        }
    }

    /// <summary>
    /// The first cell is an empty corner above the row headings. Then a lettered cell is added for
    /// each visible column until the row has as many cells as the editor has columns; collapsed
    /// columns are skipped but advance the letter.
    /// </summary>
    private void AddColumnHeadingRow(GemBox.Spreadsheet.ExcelColumnCollection columns, int firstColumn, CellGrid2 grid, GemBox.Spreadsheet.CellStyle style, TextStyle3 font) {
        Row headingRow = new Row();
        headingRow.SetRepeatHeader(true);
        grid.GetRowCollection().Add(headingRow);
        headingRow.GetCells().Add(CreateHeadingCell(null, style, font));
        int cellIndex = 1;
        int columnIndex = firstColumn;
        while (cellIndex < grid.GetBorderEditor().Count) {
            if (columnIndex >= columns.Count || !columns[columnIndex].IsCollapsed()) {
                headingRow.GetCells().Add(CreateHeadingCell(GemBox.Spreadsheet.ExcelColumnCollection.ColumnIndexToName(columnIndex), style, font));
                cellIndex++;
            }
            columnIndex++;
        }
    }

    /// <summary>
    /// Heading cells are bottom-aligned and centered, with wrap left as the style gives it.
    /// </summary>
    private GraphicsState3 CreateHeadingCell(string text, GemBox.Spreadsheet.CellStyle style, TextStyle3 font) {
        GraphicsState3 cell = new GraphicsState3();
        cell.SetEnabled(true);
        cell.SetFill(VerticalAlignment4.Bottom);
        cell.DrawingExtensions().Add(CreateTextContent(text, null, font, TextAlignment.Center, style, false));
        return cell;
    }

    /// <summary>
    /// Fills one layout row in one of three ways. An empty row copies the column templates. A
    /// styled row creates a cell for every visible column. A plain row creates cells only where one
    /// is allocated and uses templates elsewhere.
    /// </summary>
    private void AddCells(GemBox.Spreadsheet.ExcelCellCollection cells, GemBox.Spreadsheet.ExcelColumnCollection columns, int firstColumn, int columnCount, int rowCount, int rowsAdded, ItemList2 target, bool isEmptyRow, bool hasNoRowStyle) {
        int headingOffset = printHeadings ? 1 : 0;
        int totalColumns = columnCount + headingOffset;
        // Limits for merge spans. With no headings, a 4-column grid and a 10-row range, the first
        // cell of the first row gets column span up to 3 and row span up to 9.
        int remainingRows = rowCount + headingOffset - rowsAdded;
        CellGrid2 grid = target.GetSource().GetTable().GetGrid();
        // Empty rows take each column's template straight from the editor.
        if (isEmptyRow) {
            for (int index = headingOffset; index < columnCount; index++) {
                target.Items.Add(grid.GetBorderEditor()[index].DataSource);
            }
            return;
        }
        // A row with a style creates a cell through the indexer for every visible column, even
        // where no cell is allocated, so the row style shows in each one.
        if (!hasNoRowStyle) {
            int cellIndex = headingOffset;
            int columnIndex = firstColumn;
            while (cellIndex < columnCount) {
                if (columnIndex >= columns.Count || !columns[columnIndex].IsCollapsed()) {
                    cellIndex++;
                    target.Add(CreateCell(cells[columnIndex], totalColumns - cellIndex, remainingRows));
                }
                columnIndex++;
            }
            return;
        }
        // Allocated cells are looked up by column index so sparse rows can fall back to column
        // templates.
        System.Collections.Generic.Dictionary<int, GemBox.Spreadsheet.ExcelCell> cellsByColumn = System.Linq.Enumerable.ToDictionary<GemBox.Spreadsheet.ExcelCell, int, GemBox.Spreadsheet.ExcelCell>((System.Collections.Generic.IEnumerable<GemBox.Spreadsheet.ExcelCell>)cells, cell => cell.ColumnIndex, cell => cell);
        int position = headingOffset;
        int column = firstColumn;
        while (position < columnCount) {
            if (column >= columns.Count || !columns[column].IsCollapsed()) {
                position++;
                GemBox.Spreadsheet.ExcelCell cell;
                if (cellsByColumn.TryGetValue(column, out cell)) {
                    target.Add(CreateCell(cell, totalColumns - position, remainingRows));
                } else {
                    // Columns without a cell use the column's template from the editor, falling
                    // back to ActiveCell. The editor is indexed by visible position here, not by
                    // sheet column.
                    target.Items.Add(position - 1 < grid.GetBorderEditor().Count ? grid.GetBorderEditor()[position - 1].DataSource : grid.ActiveCell);
                }
            }
            column++;
        }
    }

    /// <summary>
    /// Builds one layout cell from the cell's effective style: merge spans, vertical alignment,
    /// fill, borders, optional icon or data bar, and text content.
    /// </summary>
    private GraphicsState3 CreateCell(GemBox.Spreadsheet.ExcelCell cell, int maxColumnSpan, int maxRowSpan) {
        GemBox.Spreadsheet.CellStyle style = cell.GetEffectiveStyle();
        bool hasFill = StyleHelper.HasVisibleFill(style);
        GraphicsState3 layoutCell = new GraphicsState3();
        layoutCell.SetEnabled(true);
        // Spans exclude collapsed rows and columns and are capped by the limits AddCells computed.
        layoutCell.SetStartRow(GetMergedSpan(cell, false, maxColumnSpan));
        layoutCell.SetStartColumn(GetMergedSpan(cell, true, maxRowSpan));
        layoutCell.SetFill(SpreadsheetConverter.ToLayoutVerticalAlignment(style.VerticalAlignment));
        layoutCell.SetShadow(SpreadsheetConverter.CreateFill(style.FillPattern, hasFill));
        layoutCell.SetFilters(SpreadsheetConverter.ConvertBorders(style.Borders));
        bool iconOnly;
        // An icon-set or data-bar rule that hides the value suppresses the text content below.
        System.Nullable<GemBox.Spreadsheet.SpreadsheetIcon> icon = ConditionalFormatEvaluator.GetIconSet(cell, out iconOnly);
        if (icon.HasValue) {
            layoutCell.SetLayout(SpreadsheetConverter.CreateIconImage(icon.Value, cell));
        }
        bool barOnly;
        DataBarInfo dataBar = ConditionalFormatEvaluator.GetDataBar(cell, out barOnly);
        if (dataBar != null) {
            layoutCell.SetBorder(SpreadsheetConverter.CreateDataBar(dataBar));
        }
        // Center-across applies only when the cell has no merge span. It widens the cell over the
        // following empty center-across cells and takes the right border from the last of them.
        if (layoutCell.GetStartRow() == 0 && style.HorizontalAlignment == GemBox.Spreadsheet.HorizontalAlignmentStyle.CenterAcross) {
            GemBox.Spreadsheet.ExcelCell lastCell;
            int span = GetCenterAcrossSpan(cell, maxColumnSpan, out lastCell);
            layoutCell.SetStartRow(span);
            layoutCell.GetFilters()[BorderSide.Right] = SpreadsheetConverter.ConvertBorder(lastCell.Style.Borders[GemBox.Spreadsheet.IndividualBorder.Right]);
        }
        if (!iconOnly && !barOnly) {
            LayoutNode2 content = CreateCellContent(cell, style);
            if (content != null) {
                layoutCell.DrawingExtensions().Add(content);
            }
        }
        return layoutCell;
    }

    /// <summary>
    /// Counts the visible rows or columns after the cell up to the end of its merged range, capped
    /// at maxSpan. Example: merge B2:D2 with column C collapsed counts only D, giving 1. Indices
    /// past the collection count as visible.
    /// </summary>
    private int GetMergedSpan(GemBox.Spreadsheet.ExcelCell cell, bool byRows, int maxSpan) {
        if (cell == null) {
            return 0;
        }
        GemBox.Spreadsheet.CellRange mergedRange = cell.MergedRange;
        if (mergedRange == null) {
            return 0;
        }
        GemBox.Spreadsheet.ExcelRowColumnCollectionBase items;
        int start, end;
        if (byRows) {
            items = worksheet.Rows;
            start = cell.Row.Index;
            end = mergedRange.LastRowIndex;
        } else {
            items = worksheet.Columns;
            start = cell.Column.Index;
            end = mergedRange.LastColumnIndex;
        }
        int span = 0;
        for (int index = start + 1; index <= end; index++) {
            if (index >= items.Count || !items.GetItem(index).IsCollapsed()) {
                span++;
            }
        }
        return System.Math.Min(span, maxSpan);
    }

    /// <summary>
    /// Walks right from the cell. Empty center-across cells in visible columns add to the span,
    /// collapsed columns are skipped, and any other visible cell stops the walk. Merged cells,
    /// empty cells and cells not set to center across get 0.
    /// </summary>
    private static int GetCenterAcrossSpan(GemBox.Spreadsheet.ExcelCell cell, int maxSpan, out GemBox.Spreadsheet.ExcelCell lastCell) {
        lastCell = cell;
        if (cell == null || cell.Value == null || cell.Style.HorizontalAlignment != GemBox.Spreadsheet.HorizontalAlignmentStyle.CenterAcross) {
            return 0;
        }
        if (cell.MergedRange != null) {
            return 0;
        }
        int span = 0;
        int columnIndex = cell.Column.Index + 1;
        for (; columnIndex <= cell.Row.Cells.LastColumnIndex; columnIndex++) {
            GemBox.Spreadsheet.ExcelCell next = cell.Row.Cells[columnIndex];
            if (next.Value == null && next.Style.HorizontalAlignment == GemBox.Spreadsheet.HorizontalAlignmentStyle.CenterAcross && !next.Column.IsCollapsed()) {
                span++;
            } else if (!next.Column.IsCollapsed()) {
                break;
            }
        }
        // After a stop, the index points at the stopping cell, so lastCell is the one before it.
        // Example: A1 holds text, B1 is empty center-across and C1 has a value, giving span 1 and
        // lastCell B1.
        lastCell = cell.Row.Cells[columnIndex - 1];
        return System.Math.Min(span, maxSpan);
    }

    /// <summary>
    /// The paragraph is finished before any rotation, so rotated cells are measured with final
    /// content.
    /// </summary>
    private LayoutNode2 CreateCellContent(GemBox.Spreadsheet.ExcelCell cell, GemBox.Spreadsheet.CellStyle style) {
        LayoutNode2 paragraph = CreateCellParagraph(cell, style);
        ParagraphFinisher.Finish(paragraph, isDraft);
        if (cell.Style.Rotation != 0) {
            return CreateRotatedContent(cell, paragraph);
        }
        return paragraph;
    }

    /// <summary>
    /// Builds the cell paragraph. It picks the display text, wraps it in a hyperlink when there is
    /// one, fills text or rich-text runs, then fixes the alignment and direction and interns the
    /// format.
    /// </summary>
    private LayoutNode2 CreateCellParagraph(GemBox.Spreadsheet.ExcelCell cell, GemBox.Spreadsheet.CellStyle style) {
        // Masking applies only when the limiter allows all rows but masks those at or beyond its
        // maximum row count.
        bool maskValue = rowLimiter != null && cell.Row.Index >= rowLimiter.GetMaxRowCount() && rowLimiter.AllowsAllRows() && rowLimiter.MasksExcessRows();
        TextAlignment3 numberAlignment = TextAlignment3.Left;
        System.Nullable<GemBox.Spreadsheet.SpreadsheetColor> numberColor = null;
        string text = string.Empty;
        if (cell != null) {
            // Display text rules: formulas win when formulas are shown; a cell with a rich value
            // gets no text; zero values stay empty unless zeros are shown; otherwise the formatted
            // value, or the mask text, is used.
            if (showFormulas && cell.Formula != null) {
                text = cell.Formula;
            } else if (GetRichValue(cell) != null) {
                text = null;
            } else if (showZeroValues || !GemBox.Spreadsheet.Utilities.IsZero(cell.Value)) {
                // Formatting also returns the alignment and color that the number format implies;
                // they feed the font color and horizontal alignment below.
                text = maskValue ? IRowLimiter.MaskText : numberFormatFactory.GetOrCreateFormattedValue(cell.Value, style.CurrentCultureNumberFormat, cell.ValueType == GemBox.Spreadsheet.CellValueType.DateTime, out numberAlignment, out numberColor);
                // Only leading tab characters are removed; other whitespace is kept.
                text = text.TrimStart(new char[]{'\t'});
            }
        }
        GemBox.Spreadsheet.SpreadsheetHyperlink hyperlink = cell != null && cell.HasHyperlink() ? cell.Hyperlink : null;
        LayoutNode2 paragraph = new LayoutNode2();
        ElementList target = paragraph.Elements;
        HyperlinkTarget link = SpreadsheetConverter.CreateHyperlink(hyperlink, null);
        if (link != null) {
            paragraph.Elements.AddElement(link);
            target = link.Elements;
        }
        GemBox.Spreadsheet.ExcelFont font = style.Font;
        TextStyle3 textStyle = SpreadsheetConverter.CreateFontStyle(font, numberColor, textStyles, fontRegistry.GetFontCache());
        // A symbol font counts only when font resolution kept the requested name, so a substituted
        // font's text is not remapped.
        bool isSymbolFont = textStyle.GetFontName() == font.Name && font.IsSymbolFont();
        // Rotated cells ignore the style and number alignment and use the cell's default alignment
        // instead.
        TextAlignment alignment = style.Rotation == 0 ? SpreadsheetConverter.ToLayoutHorizontalAlignment(style.HorizontalAlignment, numberAlignment, style.IsTextVertical) : SpreadsheetConverter.GetCellDefaultAlignment(cell);
        CellFormat format = SpreadsheetConverter.BuildCellFormat(style, textStyle, alignment, formatScale, worksheet.ViewOptions.ShowColumnsFromRightToLeft);
        // Wrap is switched off for a single-row merge in a row of default height.
        if (cell != null && cell.MergedRange != null && cell.MergedRange.Height == 1 && worksheet.Rows[cell.Row.Index].IsHeightDefault) {
            format.SetWrapText(false);
        }
        // Per-cell state read through IPropertyHolder is refreshed before any text is added, so
        // the runs created next see this cell's size, font and vertical alignment.
        isLocked = true;
        cellSize = GetCellSize(cell);
        currentFont = textStyle.ResolveFont(fontRegistry);
        verticalAlignment = SpreadsheetConverter.ToLayoutVerticalAlignment(style.VerticalAlignment);
        // Rich text is used only when not masked; each run takes its own font when it has one,
        // otherwise the cell font.
        TextRuns richText = cell.RichTextData as TextRuns;
        if (richText != null && !maskValue) {
            foreach (FontSpec run in richText) {
                TextStyle3 runStyle = textStyle;
                bool runIsSymbolFont = isSymbolFont;
                if (run.HasFont()) {
                    GemBox.Spreadsheet.ExcelFont runFont = run.GetFont();
                    runStyle = SpreadsheetConverter.CreateFontStyle(runFont, numberColor, textStyles, fontRegistry.GetFontCache());
                    runIsSymbolFont = runStyle.GetFontName() == runFont.Name && runFont.IsSymbolFont();
                }
                this.AddText(run.GetName(), style.GetKeepEmptyText(), style.IsTextVertical, format, runIsSymbolFont, runStyle, target);
            }
        } else {
            this.AddText(text, style.GetKeepEmptyText(), style.IsTextVertical, format, isSymbolFont, textStyle, target);
        }
        // Distributed alignment with only one word is shown centered.
        if (style.HorizontalAlignment == GemBox.Spreadsheet.HorizontalAlignmentStyle.Distributed && FormattedTextEnumerators.HasSingleWord(target)) {
            format.SetAlignment(TextAlignment.Center);
        }
        // If the first text run contains an action element, the format is forced to left
        // alignment.
        External.Rendering.DocumentObjectModel.FormattedText firstRun = System.Linq.Enumerable.FirstOrDefault((System.Collections.Generic.IEnumerable<DocumentElement>)target, element => element is External.Rendering.DocumentObjectModel.FormattedText) as External.Rendering.DocumentObjectModel.FormattedText;
        bool hasAction = firstRun != null && System.Linq.Enumerable.Any((System.Collections.Generic.IEnumerable<DocumentElement>)firstRun.Elements, element => element is ActionNode);
        if (hasAction) {
            format.SetAlignment(TextAlignment.Left);
        }
        // The default text direction is decided from the paragraph content; explicit directions
        // override it.
        if (style.TextDirection == default(GemBox.Spreadsheet.TextDirection)) {
            format.SetRightToLeft(ParagraphFinisher.IsRightToLeft(paragraph));
        } else {
            format.SetRightToLeft(style.TextDirection == GemBox.Spreadsheet.TextDirection.RightToLeft);
        }
        // Frozen before interning, so the format is not changed after the interner may hand it to
        // other paragraphs.
        format.Freeze();
        paragraph.SetFormat(cellFormats.Intern(format));
        return paragraph;
    }

    /// <summary>
    /// Wraps rotated content in a clipped, locked container with a 2 pt margin and a
    /// flip-plus-rotation transform, measures it by rendering once, and places it in a new
    /// paragraph with the cell's horizontal alignment.
    /// </summary>
    private LayoutNode2 CreateRotatedContent(GemBox.Spreadsheet.ExcelCell cell, LayoutNode2 content) {
        bool rightToLeft = cell.Worksheet.ViewOptions.ShowColumnsFromRightToLeft;
        LayoutContext container = new LayoutContext(DefaultRangeProvider.Instance);
        container.GetChildren().Add(content);
        ConversionOptions options = new ConversionOptions();
        options.SetIsLocked(true);
        options.SetIsClipped(true);
        options.SetMargin(new EdgeInsets(2d));
        container.SetOptions(options);
        DrawingTransform transform = new DrawingTransform();
        transform.SetFlipHorizontal(true);
        transform.SetRotation(GetRotationAngle(cell.Style.Rotation, rightToLeft));
        container.SetTransform(transform);
        // Wrapped text at plus or minus 90 degrees gets the cell's size with width and height
        // swapped, so it wraps along the rotated cell before measuring.
        if (cell.Style.WrapText && System.Math.Abs(cell.Style.Rotation) == 90) {
            container.GetOptions().SetIsVisible(true);
            container.GetOptions().SetIsSmoothed(true);
            ImageSize size = GetCellSize(cell);
            container.SetSize(new ImageSize(size.GetHeight(), size.GetWidth()));
        }
        // A throwaway render pass with an unbounded clip measures the container; its bounds become
        // the container size.
        RenderOptions2 renderOptions = new RenderOptions2(imageOptions, fontRegistry, streamCache, null, null, false, !isDraft);
        using (RenderOptions2.RenderScope scope = renderOptions.BeginRender(null, GemBox.Drawing.Text.Formatting.TextFormattingMode.Default, RendererMode.Default)) {
            DrawItem item = DrawItem.Create(container, renderOptions, new NameRegistry(new System.Collections.Generic.Dictionary<string, NameRegistry.StyleEntry>()), null, new ClipRegion(0d, 0d, double.MaxValue, double.MaxValue), false);
            container.SetSize(item.GetBounds().GetSize());
        }
        container.GetOptions().SetIsVisible(true);
        CellFormat format = new CellFormat();
        // The outer paragraph keeps the inner paragraph's wrap setting.
        format.SetAlignment(SpreadsheetConverter.GetCellHorizontalAlignment(cell, rightToLeft));
        format.SetWrapText(content.GetFormat().GetWrapText());
        format.Freeze();
        LayoutNode2 result = new LayoutNode2();
        result.SetFormat(cellFormats.Intern(format));
        result.Elements.AddElement(container);
        return result;
    }

    /// <summary>
    /// Width sums column widths in points across the merged range or the single cell; height sums
    /// row heights converted from twips to points.
    /// </summary>
    private ImageSize GetCellSize(GemBox.Spreadsheet.ExcelCell cell) {
        GemBox.Spreadsheet.CellRange range = cell.MergedRange ?? cell.GetCellRange();
        double width = 0d;
        for (int column = 0; column < range.Width; column++) {
            width += range[0, column].Column.GetWidth(GemBox.Spreadsheet.LengthUnit.Point);
        }
        double height = 0d;
        for (int row = 0; row < range.Height; row++) {
            height += GemBox.Spreadsheet.LengthUnitConverter.Convert(range[row, 0].Row.Height, GemBox.Spreadsheet.LengthUnit.Twip, GemBox.Spreadsheet.LengthUnit.Point);
        }
        return new ImageSize(width, height);
    }

    /// <summary>
    /// Left-to-right sheets, and rotations of exactly 90 or -90, use NormalizeAngle of 360 minus
    /// the rotation, e.g. 45 becomes 315. Other right-to-left rotations pass through unchanged.
    /// </summary>
    private static double GetRotationAngle(int rotation, bool rightToLeft) {
        bool normalize = !rightToLeft || rotation == -90 || rotation == 90;
        return normalize ? PointFactory.NormalizeAngle((float)(360 - rotation)) : rotation;
    }

    /// <summary>
    /// Used for heading cells; it builds the paragraph like a cell paragraph but without number
    /// formatting, rich text or per-cell state, and finishes it immediately.
    /// </summary>
    private LayoutNode2 CreateTextContent(string text, GemBox.Spreadsheet.SpreadsheetHyperlink hyperlink, TextStyle3 font, TextAlignment alignment, GemBox.Spreadsheet.CellStyle style, bool disableWrap) {
        LayoutNode2 paragraph = new LayoutNode2();
        ElementList target = paragraph.Elements;
        HyperlinkTarget link = SpreadsheetConverter.CreateHyperlink(hyperlink, null);
        if (link != null) {
            paragraph.Elements.AddElement(link);
            target = link.Elements;
        }
        CellFormat format = SpreadsheetConverter.BuildCellFormat(style, font, alignment, formatScale, worksheet.ViewOptions.ShowColumnsFromRightToLeft);
        if (disableWrap) {
            format.SetWrapText(false);
        }
        GemBox.Spreadsheet.ExcelFont styleFont = style.Font;
        this.AddText(text, style.GetKeepEmptyText(), style.IsTextVertical, format, font.GetFontName() == styleFont.Name && styleFont.IsSymbolFont(), font, target);
        if (style.HorizontalAlignment == GemBox.Spreadsheet.HorizontalAlignmentStyle.Distributed && FormattedTextEnumerators.HasSingleWord(target)) {
            format.SetAlignment(TextAlignment.Center);
        }
        format.Freeze();
        paragraph.SetFormat(cellFormats.Intern(format));
        ParagraphFinisher.Finish(paragraph, isDraft);
        return paragraph;
    }

    /// <summary>
    /// Adds cell or heading text to the target list. It handles empty text, symbol-font remapping,
    /// and line breaks according to the wrap setting.
    /// </summary>
    private void AddText(string text, bool keepEmptyText, bool isVertical, CellFormat format, bool isSymbolFont, TextStyle3 font, ElementList target) {
        if (string.IsNullOrEmpty(text)) {
            // Empty text adds no run; unless empty text is kept, the font is stored on the format
            // instead.
            if (!keepEmptyText) {
                format.SetEmptyFont(font);
            }
            return;
        }
        // Each character below 61440 is raised by 61440, e.g. 'A' (65) becomes 61505; characters
        // already at or above it stay.
        if (isSymbolFont) {
            text = new string(System.Array.ConvertAll<char, char>(text.ToCharArray(), ch => ch >= 61440 ? ch : (char)(ch + 61440)));
        }
        if (text.IndexOfAny(LineBreakChars) == -1) {
            AddTextRuns(text, font, isVertical, target);
            return;
        }
        // With wrap on, each separator-delimited line becomes its own runs with a line break
        // element between lines. The lock flag is set again after every break.
        if (format.GetWrapText()) {
            bool isFirstLine = true;
            foreach (string line in text.Split(LineSeparators, System.StringSplitOptions.None)) {
                if (isFirstLine) {
                    isFirstLine = false;
                } else {
                    target.AddElement(new BreakElement(ControlCharKind.LineBreak, null));
                    isLocked = true;
                }
                AddTextRuns(line, font, isVertical, target);
            }
            return;
        }
        // Without wrap, the second and third separator labels are removed and the rest stays as
        // one string.
        AddTextRuns(text.Replace(StringTable.GetLabel(-535622479), string.Empty).Replace(StringTable.GetLabel(-535377850), string.Empty), font, isVertical, target);
    }

    /// <summary>
    /// Splits text into segments that one font can render. Each segment gets its own interned
    /// style, so equal styles compare by reference in AppendRuns.
    /// </summary>
    private void AddTextRuns(string text, TextStyle3 font, bool isVertical, ElementList target) {
        foreach (System.Collections.Generic.KeyValuePair<string, FontCacheKey> segment in fontRegistry.GetFontCache().SplitByFont(text, font.GetFontName(), font.IsItalic(), font.IsBold())) {
            TextStyle3 segmentStyle = font.WithFontKey(segment.Value);
            // A segment that keeps the original style needs no interning.
            if (!object.ReferenceEquals(segmentStyle, font)) {
                segmentStyle = textStyles.Intern(segmentStyle);
            }
            // Vertical text puts a line break between font segments after the first.
            if (isVertical && target.GetCount() > 0) {
                target.AddElement(new BreakElement(ControlCharKind.LineBreak, null));
            }
            // This builder is passed to CreateRuns as the IPropertyHolder whose state was set by
            // the caller.
            AppendRuns(target, segmentStyle, FormattedTextEnumerators.CreateRuns(segment.Key, isVertical, this));
        }
    }

    /// <summary>
    /// Appends to the last FormattedText when its font is the same reference; otherwise starts a
    /// new one. So only consecutive text in the identical style object shares a run.
    /// </summary>
    private static void AppendRuns(ElementList target, TextStyle3 font, System.Collections.Generic.IEnumerable<Cell> runs) {
        External.Rendering.DocumentObjectModel.FormattedText formattedText = target.LastElement as External.Rendering.DocumentObjectModel.FormattedText;
        if (formattedText == null || !object.ReferenceEquals(formattedText.Font, font)) {
            formattedText = new External.Rendering.DocumentObjectModel.FormattedText(){Font = font};
            target.AddElement(formattedText);
        }
        foreach (Cell run in runs) {
            formattedText.Elements.AddElement(run);
        }
    }

    /// <summary>
    /// Adds a heading column when requested, then one column per range index. Collapsed existing
    /// columns are hidden instead. Indices past the column collection use the default width; e.g. 5
    /// columns and range 3..8 give 3 and 4 from the collection and 5..8 at default width.
    /// </summary>
    private void AddColumns(GemBox.Spreadsheet.CellRange range, CellBorderEditor editor, int firstTitleColumn, int lastTitleColumn) {
        if (printHeadings) {
            AddRowHeadingColumn(range.LastRowIndex - range.FirstRowIndex + 1, worksheet.Parent.MaximumDigitWidth, editor);
        }
        GemBox.Spreadsheet.ExcelColumnCollection columns = worksheet.Columns;
        int columnIndex = range.FirstColumnIndex;
        for (; columnIndex <= range.LastColumnIndex && columnIndex < columns.Count; columnIndex++) {
            if (columns[columnIndex].IsCollapsed()) {
                GetSheetRange().HideColumn(columnIndex);
            } else {
                AddColumn(editor, firstTitleColumn, lastTitleColumn, columnIndex, columns[columnIndex].GetWidth(GemBox.Spreadsheet.LengthUnit.Point));
            }
        }
        columnIndex = System.Math.Max(columns.Count, range.FirstColumnIndex);
        if (columnIndex <= range.LastColumnIndex) {
            double defaultWidth = worksheet.GetDefaultColumnWidth(GemBox.Spreadsheet.LengthUnit.Point);
            for (; columnIndex <= range.LastColumnIndex; columnIndex++) {
                AddColumn(editor, firstTitleColumn, lastTitleColumn, columnIndex, defaultWidth);
            }
        }
    }

    /// <summary>
    /// Width is in points; columns inside the title range are marked through SetEnabled.
    /// </summary>
    private void AddColumn(CellBorderEditor editor, int firstTitleColumn, int lastTitleColumn, int columnIndex, double width) {
        LayoutParameters column = new LayoutParameters();
        column.SetScaleX(width);
        CellGrid2 grid = editor.GetGrid();
        SetColumnStyle(grid, column, columnIndex);
        if (IsInRepeatRange(firstTitleColumn, lastTitleColumn, columnIndex)) {
            column.SetEnabled(true);
        }
        editor.Add(column);
    }

    /// <summary>
    /// Unstyled columns and the heading column (index -1) share the grid's ActiveCell template. A
    /// styled column gets its own template built from the column's base style.
    /// </summary>
    private void SetColumnStyle(CellGrid2 grid, LayoutParameters column, int columnIndex) {
        StyleOverrides columnStyle = columnIndex >= 0 ? worksheet.Columns.GetColumnOverride(columnIndex)?.GetBaseStyle() : null;
        if (columnStyle == null) {
            column.DataSource = grid.ActiveCell;
            return;
        }
        GemBox.Spreadsheet.Style style = new GemBox.Spreadsheet.Style();
        style.SetWorkbookStyles(worksheet.Parent.Styles);
        style.ApplyStyle(columnStyle);
        bool hasFill = StyleHelper.HasVisibleFill(style);
        GraphicsState3 cellTemplate = new GraphicsState3();
        cellTemplate.SetEnabled(true);
        cellTemplate.SetFilters(new BorderSet2());
        cellTemplate.SetFill(SpreadsheetConverter.ToLayoutVerticalAlignment(style.VerticalAlignment));
        cellTemplate.SetShadow(SpreadsheetConverter.CreateFill(style.FillPattern, hasFill));
        column.DataSource = cellTemplate;
    }

    /// <summary>
    /// Inclusive on both ends; with both ends -1 no real row or column matches.
    /// </summary>
    private static bool IsInRepeatRange(int first, int last, int index) {
        return index >= first && index <= last;
    }

    /// <summary>
    /// Width fits the digit count of the range height plus padding, in device pixels converted to
    /// points. Example: 150 rows give log10 of 150 = 2.17, so 3 digits.
    /// </summary>
    private void AddRowHeadingColumn(int rowCount, int maxDigitWidth, CellBorderEditor editor) {
        int digits = (int)System.Math.Log10((double)rowCount) + 1;
        LayoutParameters column = new LayoutParameters();
        column.SetScaleX(GemBox.Spreadsheet.LengthUnitConverter.Convert(digits * maxDigitWidth + GemBox.Spreadsheet.LengthUnitConverter.GetWidthPadding(maxDigitWidth), GemBox.Spreadsheet.LengthUnit.DevicePixel, GemBox.Spreadsheet.LengthUnit.Point));
        column.SetEnabled(true);
        CellGrid2 grid = editor.GetGrid();
        SetColumnStyle(grid, column, -1);
        editor.Add(column);
    }

    /// <summary>
    /// Horizontal centering is set on the row collection, vertical centering on the column editor.
    /// </summary>
    private static void ApplyCentering(GemBox.Spreadsheet.ExcelPrintOptions printOptions, CellGrid2 grid) {
        if (printOptions.HorizontalCentered) {
            grid.GetRowCollection().SetHorizontalAlignment(TablePlacement.Center);
        }
        grid.GetBorderEditor().SetVerticallyCentered(printOptions.VerticalCentered);
    }

    /// <summary>
    /// Headers and footers are built separately; each gets default, first and even page variants
    /// when those pages exist and define that part.
    /// </summary>
    private void AddHeadersFooters(GemBox.Spreadsheet.SheetHeaderFooter headersFooters, PrintPart part, TextStyle3 font) {
        SetHeaderFooter(headersFooters.HasDefaultPage() && headersFooters.DefaultPage.HasHeader() ? headersFooters.DefaultPage.Header : null, headersFooters.HasFirstPage && headersFooters.FirstPage.HasHeader() ? headersFooters.FirstPage.Header : null, headersFooters.HasEvenPage && headersFooters.EvenPage.HasHeader() ? headersFooters.EvenPage.Header : null, false, headersFooters.ScaleWithDoc, font, part.GetHeaders());
        SetHeaderFooter(headersFooters.HasDefaultPage() && headersFooters.DefaultPage.HasFooter() ? headersFooters.DefaultPage.Footer : null, headersFooters.HasFirstPage && headersFooters.FirstPage.HasFooter() ? headersFooters.FirstPage.Footer : null, headersFooters.HasEvenPage && headersFooters.EvenPage.HasFooter() ? headersFooters.EvenPage.Footer : null, true, headersFooters.ScaleWithDoc, font, part.GetFooters());
    }

    /// <summary>
    /// A variant that exists but produces no content still gets an empty holder, so its slot is
    /// filled rather than left unset.
    /// </summary>
    private void SetHeaderFooter(GemBox.Spreadsheet.HeaderFooter defaultPage, GemBox.Spreadsheet.HeaderFooter firstPage, GemBox.Spreadsheet.HeaderFooter evenPage, bool isFooter, bool scaleWithDocument, TextStyle3 font, HeaderFooterSet target) {
        if (defaultPage != null) {
            target.SetDefault(CreateHeaderFooter(defaultPage, isFooter, scaleWithDocument, font) ?? new OptionsHolder(true));
        }
        if (firstPage != null) {
            target.SetFirst(CreateHeaderFooter(firstPage, isFooter, scaleWithDocument, font) ?? new OptionsHolder(true));
        }
        if (evenPage != null) {
            target.SetEven(CreateHeaderFooter(evenPage, isFooter, scaleWithDocument, font) ?? new OptionsHolder(true));
        }
    }

    /// <summary>
    /// Returns null for an empty header/footer or one with no section content.
    /// </summary>
    private OptionsHolder CreateHeaderFooter(GemBox.Spreadsheet.HeaderFooter headerFooter, bool isFooter, bool scaleWithDocument, TextStyle3 font) {
        if (headerFooter.IsEmpty()) {
            return null;
        }
        HeaderFooterTable table = CreateHeaderFooterTable(headerFooter, isFooter, scaleWithDocument, font);
        if (table == null) {
            return null;
        }
        OptionsHolder holder = new OptionsHolder(true);
        holder.GetNotifier().Add(table);
        return holder;
    }

    /// <summary>
    /// Any alignment other than left, center or right throws ArgumentOutOfRangeException.
    /// </summary>
    private static TextAlignment ToTextAlignment(GemBox.Spreadsheet.HeaderFooterAlignment alignment) {
        switch (alignment) {
        case GemBox.Spreadsheet.HeaderFooterAlignment.Left:
            return TextAlignment.Left;
        case GemBox.Spreadsheet.HeaderFooterAlignment.Center:
            return TextAlignment.Center;
        case GemBox.Spreadsheet.HeaderFooterAlignment.Right:
            return TextAlignment.Right;
        default:
            throw new System.ArgumentOutOfRangeException(nameof(alignment));
        }
    }

    /// <summary>
    /// Optional header or footer styling from the extended options sets borders, background and
    /// per-section alignment; without it, sections align left, center and right.
    /// </summary>
    private HeaderFooterTable CreateHeaderFooterTable(GemBox.Spreadsheet.HeaderFooter headerFooter, bool isFooter, bool scaleWithDocument, TextStyle3 font) {
        HeaderFooterTable table = new HeaderFooterTable();
        table.SetIsFooter(isFooter);
        table.SetScaleWithDocument(scaleWithDocument);
        GemBox.Spreadsheet.HeaderFooterStyle sectionStyle = null;
        if (paginatorOptions?.Extended != null) {
            GemBox.Spreadsheet.ExtendedSaveOptions extended = paginatorOptions.Extended;
            sectionStyle = isFooter ? (extended.HasFooterStyle() ? extended.FooterStyle : null) : (extended.HasHeaderStyle() ? extended.HeaderStyle : null);
            if (sectionStyle != null) {
                table.SetBorders(sectionStyle.HasBorders() ? SpreadsheetConverter.ConvertBorders(sectionStyle.Borders) : null);
                table.SetBackground(SpreadsheetConverter.ToColor(sectionStyle.BackgroundColor));
            }
        }
        if (headerFooter.HasLeftSection()) {
            TextAlignment leftAlignment = sectionStyle != null ? ToTextAlignment(sectionStyle.LeftSectionAlignment) : TextAlignment.Left;
            table.LeftSection = CreateSection(headerFooter.LeftSection, leftAlignment, font);
        }
        if (headerFooter.HasCenterSection()) {
            TextAlignment centerAlignment = sectionStyle != null ? ToTextAlignment(sectionStyle.CenterSectionAlignment) : TextAlignment.Center;
            table.CenterSection = CreateSection(headerFooter.CenterSection, centerAlignment, font);
        }
        if (headerFooter.HasRightSection()) {
            TextAlignment rightAlignment = sectionStyle != null ? ToTextAlignment(sectionStyle.RightSectionAlignment) : TextAlignment.Right;
            table.RightSection = CreateSection(headerFooter.RightSection, rightAlignment, font);
        }
        // A table with no sections yields null, and SetHeaderFooter replaces it with an empty
        // holder.
        if (table.GetChildren().Count <= 0) {
            return null;
        }
        return table;
    }

    /// <summary>
    /// Parses one header/footer section into a paragraph. Text, page fields and pictures are
    /// appended, while format codes change the current style. Each change builds and interns a new
    /// style, so later text starts a new run.
    /// </summary>
    private LayoutNode2 CreateSection(GemBox.Spreadsheet.HeaderFooterSection section, TextAlignment alignment, TextStyle3 font) {
        // Section text has no cell: the IPropertyHolder state is reset to an empty size, no font
        // and top alignment before runs are created.
        isLocked = true;
        cellSize = default(ImageSize);
        currentFont = null;
        verticalAlignment = VerticalAlignment4.Top;
        FieldCodeParser parser = new FieldCodeParser(section.Content);
        LayoutNode2 paragraph = new LayoutNode2();
        CellFormat format = new CellFormat();
        format.SetAlignment(alignment);
        format.SetFont(font);
        paragraph.SetFormat(cellFormats.Intern(format));
        TextStyle3 style = font.Copy();
        while (parser.MoveNext()) {
            string token = parser.CurrentToken();
            switch (parser.GetCurrentKind()) {
            case FieldCodeParser.FieldCode.None:
                AddTextRuns(token, style, false, paragraph.Elements);
                break;
            case FieldCodeParser.FieldCode.CurrentPage:
                AddField(paragraph, style, new PageNumberField());
                break;
            case FieldCodeParser.FieldCode.TotalPages:
                AddField(paragraph, style, new PageCountField());
                break;
            case FieldCodeParser.FieldCode.FontSize:
                // The token's first character is dropped and the rest is parsed as an integer in
                // invariant culture; a non-numeric remainder makes int.Parse throw.
                style = textStyles.Intern(new TextStyle3(style.IsSuperscript(), style.IsSubscript(), style.IsStrikethrough(), style.IsHidden(), false, int.Parse(token.Substring(1, token.Length - 1), System.Globalization.CultureInfo.InvariantCulture), style.GetFontKey(), style.GetColor(), style.GetBackground(), style.GetDecorationColor(), style.GetUnderline(), DefaultOptions.Default));
                break;
            case FieldCodeParser.FieldCode.TextFontColor:
                // A '-' or '+' at the fifth character of the token gives black. Otherwise a hex
                // color is read from the token after its first two characters, prefixed with a
                // label. The brush is opaque and also becomes the decoration color.
                GemBox.Spreadsheet.SpreadsheetColor color = token[4] == '-' || token[4] == '+' ? GemBox.Spreadsheet.SpreadsheetColor.FromName(GemBox.Spreadsheet.ColorName.Black) : GemBox.Spreadsheet.SpreadsheetColor.FromHexString(string.Concat(StringTable.GetLabel(-535671930), token.Substring(2, token.Length - 2)));
                Brush3 brush = new Brush3((byte)255, color.R, color.G, color.B);
                style = textStyles.Intern(new TextStyle3(style.IsSuperscript(), style.IsSubscript(), style.IsStrikethrough(), style.IsHidden(), false, style.GetFontSize(), style.GetFontKey(), brush, style.GetBackground(), brush, style.GetUnderline(), DefaultOptions.Default));
                break;
            case FieldCodeParser.FieldCode.Strikethrough:
                // Strikethrough, superscript and subscript flip their current state each time
                // their code appears.
                style = textStyles.Intern(new TextStyle3(style.IsSuperscript(), style.IsSubscript(), !style.IsStrikethrough(), style.IsHidden(), false, style.GetFontSize(), style.GetFontKey(), style.GetColor(), style.GetBackground(), style.GetDecorationColor(), style.GetUnderline(), DefaultOptions.Default));
                break;
            case FieldCodeParser.FieldCode.Superscript:
                style = textStyles.Intern(new TextStyle3(!style.IsSuperscript(), style.IsSubscript(), style.IsStrikethrough(), style.IsHidden(), false, style.GetFontSize(), style.GetFontKey(), style.GetColor(), style.GetBackground(), style.GetDecorationColor(), style.GetUnderline(), DefaultOptions.Default));
                break;
            case FieldCodeParser.FieldCode.Subscript:
                style = textStyles.Intern(new TextStyle3(style.IsSuperscript(), !style.IsSubscript(), style.IsStrikethrough(), style.IsHidden(), false, style.GetFontSize(), style.GetFontKey(), style.GetColor(), style.GetBackground(), style.GetDecorationColor(), style.GetUnderline(), DefaultOptions.Default));
                break;
            case FieldCodeParser.FieldCode.Underline:
                // Underline codes set the underline kind directly rather than toggling it.
                style = textStyles.Intern(new TextStyle3(style.IsSuperscript(), style.IsSubscript(), style.IsStrikethrough(), style.IsHidden(), false, style.GetFontSize(), style.GetFontKey(), style.GetColor(), style.GetBackground(), style.GetDecorationColor(), LineDashStyle.Single, DefaultOptions.Default));
                break;
            case FieldCodeParser.FieldCode.DoubleUnderline:
                style = textStyles.Intern(new TextStyle3(style.IsSuperscript(), style.IsSubscript(), style.IsStrikethrough(), style.IsHidden(), false, style.GetFontSize(), style.GetFontKey(), style.GetColor(), style.GetBackground(), style.GetDecorationColor(), LineDashStyle.Double, DefaultOptions.Default));
                break;
            case FieldCodeParser.FieldCode.TabName:
                AddTextRuns(worksheet.Name, style, false, paragraph.Elements);
                break;
            case FieldCodeParser.FieldCode.FontName:
                // The font name is the text from the third character up to the first comma; the
                // token must contain a comma.
                style = textStyles.Intern(new TextStyle3(style.IsSuperscript(), style.IsSubscript(), style.IsStrikethrough(), style.IsHidden(), false, style.GetFontSize(), fontRegistry.GetFontCache().GetFontKey(token.Substring(2, token.IndexOf(',') - 2), style.IsItalic(), style.IsBold()), style.GetColor(), style.GetBackground(), style.GetDecorationColor(), style.GetUnderline(), DefaultOptions.Default));
                break;
            case FieldCodeParser.FieldCode.Bold:
                // Bold, Italic and BoldItalic keep the current font name and set the matching
                // flags; no code here turns bold or italic off except Regular.
                style = textStyles.Intern(new TextStyle3(style.IsSuperscript(), style.IsSubscript(), style.IsStrikethrough(), style.IsHidden(), false, style.GetFontSize(), FontCacheKey.Create(style.GetFontName(), style.IsItalic(), true), style.GetColor(), style.GetBackground(), style.GetDecorationColor(), style.GetUnderline(), DefaultOptions.Default));
                break;
            case FieldCodeParser.FieldCode.Regular:
                // Regular drops every earlier change and starts again from a copy of the section's
                // base font.
                style = font.Copy();
                break;
            case FieldCodeParser.FieldCode.Italic:
                style = textStyles.Intern(new TextStyle3(style.IsSuperscript(), style.IsSubscript(), style.IsStrikethrough(), style.IsHidden(), false, style.GetFontSize(), FontCacheKey.Create(style.GetFontName(), true, style.IsBold()), style.GetColor(), style.GetBackground(), style.GetDecorationColor(), style.GetUnderline(), DefaultOptions.Default));
                break;
            case FieldCodeParser.FieldCode.BoldItalic:
                style = textStyles.Intern(new TextStyle3(style.IsSuperscript(), style.IsSubscript(), style.IsStrikethrough(), style.IsHidden(), false, style.GetFontSize(), FontCacheKey.Create(style.GetFontName(), true, true), style.GetColor(), style.GetBackground(), style.GetDecorationColor(), style.GetUnderline(), DefaultOptions.Default));
                break;
            // Date and time use the local clock when the section is built, formatted with the
            // current culture.
            case FieldCodeParser.FieldCode.Date:
                AddTextRuns(System.DateTime.Now.ToShortDateString(), style, false, paragraph.Elements);
                break;
            case FieldCodeParser.FieldCode.Time:
                AddTextRuns(System.DateTime.Now.ToShortTimeString(), style, false, paragraph.Elements);
                break;
            // The picture is added at this point in the paragraph, and the lock flag is set again
            // afterwards.
            case FieldCodeParser.FieldCode.Picture:
                AddSectionPicture(section, paragraph);
                isLocked = true;
                break;
            case FieldCodeParser.FieldCode.Ampersand:
                AddTextRuns(StringTable.GetLabel(-535714242), style, false, paragraph.Elements);
                break;
            case FieldCodeParser.FieldCode.FilePath:
                // A workbook without a file path prints nothing for path or file name.
                AddTextRuns(worksheet.Parent.GetFilePath() ?? string.Empty, style, false, paragraph.Elements);
                break;
            case FieldCodeParser.FieldCode.FileName:
                AddTextRuns(System.IO.Path.GetFileName(worksheet.Parent.GetFilePath() ?? string.Empty), style, false, paragraph.Elements);
                break;
            }
        }
        ParagraphFinisher.Finish(paragraph, isDraft);
        if (ParagraphFinisher.IsRightToLeft(paragraph)) {
            paragraph.GetFormat().SetRightToLeft(true);
        }
        return paragraph;
    }

    /// <summary>
    /// Sections without a picture add nothing. Otherwise the picture stream is data key, stream and
    /// original stream, sized as the section reports, and registered in the stream cache.
    /// </summary>
    private void AddSectionPicture(GemBox.Spreadsheet.HeaderFooterSection section, LayoutNode2 paragraph) {
        if (!section.HasPicture()) {
            return;
        }
        ImageCodec codec;
        double width, height;
        System.IO.Stream stream = section.GetPicture(out codec, out width, out height);
        EmbeddedPicture picture = new EmbeddedPicture();
        picture.SetDataKey(stream);
        picture.SetCodec(codec);
        picture.SetStream(stream);
        picture.SetOriginalStream(stream);
        picture.SetSize(new ImageSize(width, height));
        streamCache.AddItem(picture);
        paragraph.Elements.AddElement(picture);
    }

    /// <summary>
    /// Appends a page field to the last run when it has the same font reference; otherwise wraps it
    /// in a new run.
    /// </summary>
    private static void AddField(LayoutNode2 paragraph, TextStyle3 font, Cell field) {
        External.Rendering.DocumentObjectModel.FormattedText last = paragraph.Elements.LastElement as External.Rendering.DocumentObjectModel.FormattedText;
        if (last != null && object.ReferenceEquals(last.Font, font)) {
            last.Elements.AddElement(field);
            return;
        }
        ElementList target = paragraph.Elements;
        External.Rendering.DocumentObjectModel.FormattedText formattedText = new External.Rendering.DocumentObjectModel.FormattedText(){Font = font};
        formattedText.Elements.AddElement(field);
        target.AddElement(formattedText);
    }

    /// <summary>
    /// Tries the sheet's defined name first and parses its reference into rows and columns.
    /// Otherwise it uses a sheet-level named range, setting only rows or only columns.
    /// </summary>
    private static void GetPrintTitles(GemBox.Spreadsheet.ExcelWorksheet sheet, out int firstRow, out int lastRow, out int firstColumn, out int lastColumn) {
        firstRow = lastRow = firstColumn = lastColumn = -1;
        int nameIndex;
        if (sheet.Parent.TryFindDefinedName(sheet.Name, StringTable.GetLabel(-535511346), out nameIndex)) {
            string sheetName;
            CellReferenceParser.ParseRangeReference(sheet.Parent.DefinedNames[nameIndex].Value, out sheetName, out firstColumn, out lastColumn, out firstRow, out lastRow);
            return;
        }
        GemBox.Spreadsheet.NamedRange titles = sheet.NamedRanges[StringTable.GetLabel(-535511346)];
        if (titles != null) {
            GemBox.Spreadsheet.CellRange range = titles.Range;
            // A range ending at column index 16383 supplies title rows; a range ending at row
            // index 1048575 supplies title columns; other ranges leave all four at -1.
            if (range.LastColumnIndex == 16383) {
                firstRow = range.FirstRowIndex;
                lastRow = range.LastRowIndex;
                return;
            }
            if (range.LastRowIndex == 1048575) {
                firstColumn = range.FirstColumnIndex;
                lastColumn = range.LastColumnIndex;
            }
        }
    }

    /// <summary>
    /// These members expose the per-text state to FormattedTextEnumerators.CreateRuns, which
    /// receives this builder from AddTextRuns.
    /// </summary>
    bool IPropertyHolder.IsLocked() {
        return isLocked;
    }

    void IPropertyHolder.SetLocked(bool value) {
        isLocked = value;
    }

    ImageSize IPropertyHolder.GetBag() {
        return cellSize;
    }

    FontHandle IPropertyHolder.GetValueSet() {
        return currentFont;
    }

    VerticalAlignment4 IPropertyHolder.GetOptionSet() {
        return verticalAlignment;
    }

    /// <summary>
    /// Full draws geometry and text together; DiscardText draws only the geometry; TextOnly draws
    /// only the text at its own position, without fill or outline.
    /// </summary>
    internal enum TextRenderMode {
        Full,
        DiscardText,
        TextOnly,
    }
}
