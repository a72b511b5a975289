/*
 * Holds the state shared while rendering an ExcelFile into ImageOptions: the font registry,
 * interned text styles and cell formats, a stream cache and per-sheet entries. ConvertWorkbook
 * builds one PrintPart per visible worksheet, or only for the active one, and records each part's
 * position and index mapper in sheetEntries. ResolveHyperlinks then reads those entries to attach
 * internal hyperlinks to rendered cells, so it runs only after every part is built. ConvertDrawing
 * renders a single picture, shape or chart inside a print part set up from its worksheet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GemBox;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Charts;

internal sealed class ExcelWriterContext
{
    #region Static Fields

    /// <summary>
    /// Runs once before the type is first used, configuring the shared graphics context and font
    /// fallback for every instance.
    /// </summary>
    static ExcelWriterContext()
    {
        GraphicsState3.SetSharedContext(DefaultRangeProvider.Instance);
        FontFallback.Initialize(Defaults.Standard);
    }

    #endregion

    #region Fields

    private readonly ExcelFile file;
    private readonly bool allWorksheets;
    internal readonly FontRegistry settings;

    internal readonly IProgressTracker progressTracker;

    internal readonly PaginatorOptions paginatorOptions;

    internal readonly bool isDraft;

    internal readonly bool isCompact;

    /// <summary>
    /// Keyed by worksheet Index. Each value holds the position of that sheet's part in the options
    /// context and the mapper from sheet coordinates to grid positions.
    /// </summary>
    private readonly Dictionary<int, SheetEntry> sheetEntries = new Dictionary<int, SheetEntry>();

    /// <summary>
    /// Passed, together with the glyph collector, when the default font style is created, and
    /// shared by all sheets rendered through this context.
    /// </summary>
    internal readonly Interner<TextStyle3> styles = new Interner<TextStyle3>();

    internal readonly Interner<CellFormat> formats = new Interner<CellFormat>();

    /// <summary>
    /// Picture drawings produced by ConvertDrawing are added here.
    /// </summary>
    private readonly KeyedItemCollection2<Stream> streamCache = new KeyedItemCollection2<Stream>(null);

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ExcelWriterContext" /> class.
    /// </summary>
    /// <param name="file">The file.</param>
    /// <param name="allWorksheets">if set to <c>true</c>, all visible worksheets are converted.</param>
    /// <param name="settings">The font registry.</param>
    /// <param name="progressTracker">The progress tracker.</param>
    /// <param name="isCompact">The compact flag.</param>
    /// <param name="paginatorOptions">The options passed by user.</param>
    /// <param name="isDraft">The draft flag.</param>
    public ExcelWriterContext(ExcelFile file, bool allWorksheets, FontRegistry settings, IProgressTracker progressTracker = null, bool isCompact = false, PaginatorOptions paginatorOptions = null, bool isDraft = false)
    {
        this.file = file;
        this.allWorksheets = allWorksheets;
        this.settings = settings;
        this.progressTracker = progressTracker;
        this.isCompact = isCompact;
        this.paginatorOptions = paginatorOptions;
        this.isDraft = isDraft;
    }

    public KeyedItemCollection2<Stream> GetStreamCache()
    {
        return this.streamCache;
    }

    /// <summary>
    /// Converts the drawing.
    /// </summary>
    /// <param name="drawing">The drawing.</param>
    /// <returns></returns>
    public ImageOptions ConvertDrawing(ExcelDrawing drawing, out PathSegment3 result)
    {
        // The drawing's own worksheet supplies the print options, page breaks and headers/footers
        // for the print part that wraps it.
        var currentWorksheet = drawing.Worksheet;
        var options = new ImageOptions(DefaultRangeProvider.Instance);
        {
            options.SetPrimaryHandler(SpreadsheetConverter.CreateDefaultFontStyle(this.file.Styles.Normal.Font, this.styles, this.settings.GetGlyphCollector()));
            var parts = options.GetContext();
            var printPart = new PrintPart(DefaultRangeProvider.Instance);
            printPart.SetPrintSetup(
                SpreadsheetConverter.BuildPrintSetup(
                    currentWorksheet.PrintOptions,
                    this.paginatorOptions,
                    currentWorksheet.HorizontalPageBreaks,
                    currentWorksheet.VerticalPageBreaks,
                    currentWorksheet.HeadersFooters,
                    null));

            parts.Add(printPart);
        }

        // Creator and producer both start as the product title; ConvertWorkbook may later
        // overwrite them from document properties.
        var info = options.GetDefaults();
        string title = SpreadsheetInfo.Title;
        info.SetCreator(title);
        info.SetProducer(title);

        AddDrawingMetadata(drawing.Metadata, options.GetDefaults());

        // Picture, shape and chart are tried in turn. Any other drawing type gives a null result,
        // but the prepared options are still returned.
        var picture = drawing as ExcelPicture;
        if (picture != null)
        {
            ImageDrawing imageDrawing = SheetPrintBuilder.CreatePictureDrawing(picture, null, false, this, null);

            this.GetStreamCache().AddItem(imageDrawing);

            result = imageDrawing;
        }
        else
        {
            var shape = drawing as ExcelShape;
            if (shape != null)
            {
                // A ParagraphConverter is only supplied when the shape has text paragraphs.
                result = SheetPrintBuilder.CreateShapeDrawing(
                    shape,
                    null,
                    false,
                    shape.Text.Paragraphs.Count > 0 ? new ParagraphConverter(this) : null,
                    this,
                    null,
                    SheetPrintBuilder.TextRenderMode.Full);
            }
            else
            {
                var chart = drawing as ExcelChart;
                if (chart != null)
                {
                    result = SheetPrintBuilder.CreateChartDrawing(
                        chart,
                        null,
                        false,
                        this,
                        null);
                }
                else
                {
                    result = null;
                }
            }
        }

        return options;
    }

    public ImageOptions ConvertWorkbook()
    {
        // A workbook with no worksheets is rejected before any rendering objects are created.
        if (this.file.Worksheets.Count == 0)
        {
            throw new SpreadsheetException(StringTable.GetLabel(-535516114));
        }

        var options = new ImageOptions(DefaultRangeProvider.Instance);
        {
            options.SetPrimaryHandler(SpreadsheetConverter.CreateDefaultFontStyle(this.file.Styles.Normal.Font, this.styles, this.settings.GetGlyphCollector()));
            options.SetReadOnly(true);
        }

        var info = options.GetDefaults();
        string title = SpreadsheetInfo.Title;
        info.SetCreator(title);
        info.SetProducer(title);

        // Runs after the title defaults so that an Application built-in property or a matching
        // custom property can replace producer or creator.
        AddDocumentProperties(this.file.DocumentProperties, info);

        NumberFormatParser.NumberFormatFactory numberFormatFactory = new NumberFormatParser.NumberFormatFactory(this.file.Use1904DateSystem, true);
        // No limiter is used when the product is licensed and the file checksum equals KeyPart1*47
        // + KeyPart2*59; otherwise a limiter for this file restricts the sheets rendered.
        IRowLimiter rowLimiter = (SpreadsheetInfo.IsLicensed && this.file.Checksum == this.file.KeyPart1 * 47 + this.file.KeyPart2 * 59) ? null : new IRowLimiter(this.file);

        // Three times the file's scale factor, converted from device pixels to points. This one
        // value is passed to every sheet builder.
        var devicePixelsToPoints = LengthUnitConverter.Convert(this.file.GetScaleFactor() * 3, LengthUnit.DevicePixel, LengthUnit.Point);
        if (this.allWorksheets)
        {
            int visibleWorksheetCount = 0;
            foreach (var visibleWorksheet in this.file.Worksheets)
            {
                if (visibleWorksheet.Visibility == SheetVisibility.Visible)
                {
                    // Only visible sheets are counted. From the sixth visible sheet on, when a
                    // limiter exists, rendering stops if it has no capacity; otherwise its limit
                    // is set to 0 before that sheet is built.
                    if (++visibleWorksheetCount > 5 && rowLimiter != null)
                    {
                        if (!rowLimiter.HasCapacity())
                        {
                            break;
                        }

                        rowLimiter.SetLimit(0);
                    }

                    // CreateSheetPart returns null for a sheet that produces no part. Parts are
                    // added in the same order their entries are recorded, so each entry index
                    // matches the part's position in the context.
                    var sheetPart = this.CreateSheetPart(visibleWorksheet, numberFormatFactory, rowLimiter, devicePixelsToPoints, options);
                    if (sheetPart != null)
                    {
                        options.GetContext().Add(sheetPart);
                    }
                }
            }
        }
        else
        {
            // Only the active worksheet is rendered here, and its visibility is not checked.
            var activePart = this.CreateSheetPart(this.file.Worksheets.ActiveWorksheet, numberFormatFactory, rowLimiter, devicePixelsToPoints, options);
            if (activePart != null)
            {
                options.GetContext().Add(activePart);
            }
        }

        // Clears the file's render cache once all sheets are built.
        this.file.RenderCache = null;

        // Throws when nothing was rendered, for example when no worksheet is visible or every
        // builder returned null.
        if (options.GetContext().Count == 0)
        {
            throw new SpreadsheetException(StringTable.GetLabel(-535042125));
        }

        // resolve internal hyperlinks
        this.ResolveHyperlinks(options);
        return options;
    }

    /// <summary>
    /// Title goes to the standard properties and description to the custom properties, each only
    /// when non-empty.
    /// </summary>
    private static void AddDrawingMetadata(ExcelDrawingMetadata metadata, DocumentInfo info)
    {
        if (!string.IsNullOrEmpty(metadata.Title))
        {
            info.GetStandardProperties().Add(StringTable.GetLabel(-535459469), metadata.Title);
        }

        if (!string.IsNullOrEmpty(metadata.Description))
        {
            info.GetCustomProperties().Add(StringTable.GetLabel(-535778456), metadata.Description);
        }
    }

    /// <summary>
    /// The Application built-in becomes the producer, and other built-ins are stored under their
    /// enum name. Custom keys are matched case-insensitively against two labels that set creator
    /// and language, and everything else is copied as a custom property.
    /// </summary>
    private static void AddDocumentProperties(DocumentProperties propertyBag, DocumentInfo info)
    {
        foreach (var builtInProperty in propertyBag.BuiltIn)
        {
            if (builtInProperty.Key == BuiltInDocumentProperties.Application)
            {
                info.SetProducer(builtInProperty.Value);
            }
            else
            {
                info.GetStandardProperties().Add(builtInProperty.Key.ToString(), builtInProperty.Value);
            }
        }

        foreach (var customProperty in propertyBag.Custom)
        {
            if (customProperty.Key.Equals(StringTable.GetLabel(-535545000), StringComparison.OrdinalIgnoreCase))
            {
                info.SetCreator(customProperty.Value.ToString());
            }
            else if (customProperty.Key.Equals(StringTable.GetLabel(-535042065), StringComparison.OrdinalIgnoreCase))
            {
                info.Language = customProperty.Value.ToString() ?? string.Empty;
            }
            else
            {
                info.GetCustomProperties().Add(customProperty.Key, customProperty.Value);
            }
        }
    }

    private void ResolveHyperlinks(ImageOptions options)
    {
        foreach (var worksheet in this.file.Worksheets)
        {
            foreach (var hyperlink in worksheet.Hyperlinks)
            {
                // Skips external links, locations that do not parse, and target sheets that have
                // no entry because they were not rendered.
                if (hyperlink.IsExternal ||
                    !SpreadsheetHyperlink.TryParseLocation(hyperlink.Location, this.file.Worksheets, out var sheetIndex, out var columnIndex, out var rowIndex) ||
                    !this.sheetEntries.TryGetValue(sheetIndex, out var sheetEntry))
                {
                    continue;
                }

                // The first drawing extension of the sheet's part is expected to be the cell grid.
                var grid = (CellGrid2)options.GetContext()[sheetEntry.GetIndex()].DrawingExtensions().First;
                // Maps the sheet column and row to grid row and cell positions; the range checks
                // below skip targets that fall outside the rendered grid.
                sheetEntry.GetPart().MapCell(columnIndex, rowIndex, out int rowPosition, out int cellPosition);
                if (rowPosition < 0 || rowPosition >= grid.GetRowCollection().Count)
                {
                    continue;
                }

                var row = grid.GetRowCollection()[rowPosition];
                if (cellPosition < 0 || cellPosition >= row.GetCells().Count)
                {
                    continue;
                }

                var cell = row.GetCells()[cellPosition];
                // Only a cell that already has content can carry the link. A HyperlinkNode with
                // the location is appended to its first layout node.
                if (cell == null || cell.DrawingExtensions().Count <= 0)
                {
                    continue;
                }

                ((LayoutNode2)cell.DrawingExtensions().First).Elements.Add(new HyperlinkNode(hyperlink.Location, null));

                // Marks the grid for recalculation after one of its cells has changed.
                grid.SetRecalculating(true);
            }
        }
    }

    private PrintPart CreateSheetPart(ExcelWorksheet worksheet, NumberFormatParser.NumberFormatFactory numberFormatFactory, IRowLimiter rowLimiter, double devicePixelsToPoints, ImageOptions options)
    {
        var builder = new SheetPrintBuilder(worksheet, numberFormatFactory, rowLimiter, this, devicePixelsToPoints, options);
        var part = builder.BuildSheetPart();
        if (part != null)
        {
            // The entry is recorded only for a non-null part, with an index equal to the number of
            // entries so far. Dictionary.Add throws if the same worksheet index is added twice.
            this.sheetEntries.Add(worksheet.Index, new SheetEntry(this.sheetEntries.Count, builder.GetSheetRange()));
        }

        return part;
    }

    #region type: SheetEntry

    /// <summary>
    /// Stores the part index and the index mapper of a sheet.
    /// </summary>
    private sealed class SheetEntry
    {
        /// <summary>
        /// Position of the sheet's part within the options context.
        /// </summary>
        private int index;
        /// <summary>
        /// Maps worksheet column and row indices to row and cell positions in the rendered grid.
        /// </summary>
        private IndexMapper part;

        #region Constructors
        public SheetEntry(int index, IndexMapper part)
        {
            this.SetIndex(index);
            this.SetPart(part);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the index.
        /// </summary>
        public int GetIndex()
        {
            return this.index;
        }

        private void SetIndex(int value)
        {
            this.index = value;
        }

        /// <summary>
        /// Gets the index mapper.
        /// </summary>
        public IndexMapper GetPart()
        {
            return this.part;
        }

        private void SetPart(IndexMapper value)
        {
            this.part = value;
        }

        #endregion
    }

    #endregion
}
