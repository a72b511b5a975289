/*
 * Gathers several separate helpers used during loading and rendering. DocumentLoader copies an
 * incoming stream into a shared-strings part of a lazily built document. VisualHolder receives a
 * flattened DrawingVisual when its writer closes. JpegQuantTables estimates quality from 64-entry
 * tables and scales them. TableGrid keeps a columns list, a rows list and a cells matrix in step:
 * the cells matrix is indexed first by column position and then by row position. Every row or
 * column insert or removal edits both the list and that matrix, and a negative offset in a covered
 * cell counts back to the cell that anchors a merged area.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
/// <summary>
/// Loader bound to one identity Guid; the document is created on the first Load and reused by later
/// loads on the same instance.
/// </summary>
sealed class DocumentLoader : DocumentHandler {
    readonly Guid identity;
    Document3 document;
    /// <summary>
    /// Sets up the registry and history before any document exists; CreateDocument registers the
    /// new document with both.
    /// </summary>
    public DocumentLoader(Guid sharedStringTablePartIdentity): base()
    {
        identity = sharedStringTablePartIdentity;
        bdzn = new DocumentRegistry();
        bdzo = new DocumentHistory();
    }
    protected override Document3 Document {
        get {
            return document;
        }
    }
    /// <summary>
    /// Stamps the identity on the new document, then hands it to the history and the registry, so
    /// both see a document that already carries its identity.
    /// </summary>
    void CreateDocument()
    {
        document = new Document3();
        document.xtz().aecy(identity);
        bdzo.bpbu(document);
        bdzn.aioq(document);
    }
    /// <summary>
    /// The clone gets the same identity but a fresh registry, history and no document, so it shares
    /// no loaded state with this instance.
    /// </summary>
    protected override DocumentHandler Clone()
    {
        return new DocumentLoader(identity);
    }
    /// <summary>
    /// Runs the base load first, then makes sure a document exists before its parts are touched; a
    /// null stream is rejected by Guard2 before anything else runs.
    /// </summary>
    public override void Load(System.IO.MemoryStream stream, string baseUri)
    {
        Guard2.NotNull(stream, "stream");
        base.Load(stream, baseUri);
        if (document == null)
            this.CreateDocument();
        BlobStream sharedStringTable;
        // Reuses an existing shared-strings relationship part when xno finds one and creates it
        // with xnm otherwise, so repeated loads write to one part.
        if (!document.xtz().xno("http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings", out sharedStringTable))
            sharedStringTable = document.xtz().xnm("http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings");
        // The bytes read from the stream are written into the part and then wrapped in a read-only
        // MemoryStream for the next step, so that step cannot change the stored bytes.
        var stf = FileOpener.bzqn(stream);
        sharedStringTable.WriteAll(stf);
        this.__n98b8b72b63a24aafb3eecebc(new MemoryStream(stf, false));
    }
}
/// <summary>
/// Stateless singleton: the private constructor and the static instance give one shared object,
/// while Create hands out a new ColorSettings2 on each call.
/// </summary>
sealed class EmptyDocumentFormat : IFactory<ColorSettings2>, IDocumentNode {
    static readonly EmptyDocumentFormat instance = new EmptyDocumentFormat();
    EmptyDocumentFormat()
    {
    }
    public static EmptyDocumentFormat GetInstance()
    {
        return instance;
    }
    public string __n6f32276defb12aad013cbbe5()
    {
        return "https://www.gemboxsoftware.com/support/integrations/72";
    }
    public string Description()
    {
        return "https://www.gemboxsoftware.com/presentation/documentation/api-static-start-properties-and-settings-supportedoperationsettings";
    }
    public IEnumerable<string> Extensions()
    {
        return NameLists.adly;
    }
    public IEnumerable<string> MimeTypes()
    {
        return NameLists.SecondaryNames;
    }
    public ColorSettings2 Create()
    {
        return new ColorSettings2();
    }
}
/// <summary>
/// The visual stays null until a writer made by CreateWriter is closed; each Close replaces any
/// earlier visual.
/// </summary>
sealed class VisualHolder {
    System.Windows.Media.DrawingVisual visual;
    public VisualHolder()
    {
    }
    public System.Windows.Media.DrawingVisual GetVisual()
    {
        return visual;
    }
    internal void SetVisual(System.Windows.Media.DrawingVisual value)
    {
        visual = value;
    }
    public RenderTarget CreateWriter(GlyphDrawingContext drawingDocument)
    {
        return new VisualWriter(this, drawingDocument);
    }
    sealed class VisualWriter : VisualWriterBase {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly VisualHolder owner;
        public VisualWriter(VisualHolder owner, GlyphDrawingContext drawingDocument): base(drawingDocument, true)
        {
            this.owner = owner;
        }
        /// <summary>
        /// The base Close runs first so that ajgw is complete before it is drawn; disposing the
        /// DrawingContext at the end of the using block commits the drawing into the visual, and
        /// only then is it stored on the owner.
        /// </summary>
        public override void Close()
        {
            base.Close();
            System.Windows.Media.DrawingVisual visual;
            visual = new System.Windows.Media.DrawingVisual();
            using (var drawingContext = visual.RenderOpen())
            {
                DrawingContextExtensions.DrawFlattened(drawingContext, ajgw, true);
            }
            owner.SetVisual(visual);
        }
    }
}
/// <summary>
/// Colour transform that treats the first component of the input as a luminance, scales the fixed
/// colour by it and passes the result through a transform chain built from the colour and its
/// optional thumb colour.
/// </summary>
sealed class LuminanceGammaTransform : ChromaticAdaptationBase {
    readonly Color2 color;
    readonly double? exponent;
    readonly TransformChain chain;
    public LuminanceGammaTransform(Color2 oneColor, Color2? oneColorThumb, double? exponentiation)
    {
        color = oneColor;
        // An exponent of 1.0 or none is stored as null, so ApplyAdaptation skips Math.Pow when the
        // power would change nothing.
        exponent = (exponentiation is 1.0 or null) ? null : exponentiation;
        chain = TransformChain.blcr(oneColor, oneColorThumb);
    }
    public override Color2 ApplyAdaptation(Color2 inputColor)
    {
        // Only sta is read; the other components of the input are ignored. With exponent 2 and sta
        // 0.5, the colour is scaled by 0.25.
        var oldLuminance = inputColor.sta;
        if (exponent != null)
            oldLuminance = Math.Pow(oldLuminance, exponent.GetValueOrDefault());
        inputColor = oldLuminance * color;
        return chain.ApplyAdaptation(inputColor);
    }
    /// <summary>
    /// Reads and writes only index 0 of each span. The gray input is mapped back to one value with
    /// weights 0.30, 0.59 and 0.11; these add up to 1.0, so a result with three equal components
    /// keeps its value.
    /// </summary>
    public void ApplyToLuminance(Span<double> source, Span<double> destination)
    {
        var newColor = ApplyAdaptation(new Color2(source[0], source[0], source[0]));
        destination[0] = (0.30 * newColor.sta) + (0.59 * newColor.stb) + (0.11 * newColor.stc);
    }
}
/// <summary>
/// Holds two fixed 64-entry byte tables, a quality estimate computed from a block of coefficients
/// against one of them, and tables scaled for a chosen quality.
/// </summary>
static class JpegQuantTables {
    /// <summary>
    /// A new array is built on each call; callers index it from 0 to 63.
    /// </summary>
    public static ReadOnlySpan<byte> LuminanceTable()
    {
        return new byte[] {
            16,
            11,
            10,
            16,
            24,
            40,
            51,
            61,
            12,
            12,
            14,
            19,
            26,
            58,
            60,
            55,
            14,
            13,
            16,
            24,
            40,
            57,
            69,
            56,
            14,
            17,
            22,
            29,
            51,
            87,
            80,
            62,
            18,
            22,
            37,
            56,
            68,
            109,
            103,
            77,
            24,
            35,
            55,
            64,
            81,
            104,
            113,
            92,
            49,
            64,
            78,
            87,
            103,
            121,
            120,
            101,
            72,
            92,
            95,
            98,
            112,
            100,
            103,
            99
        };
    }
    public static ReadOnlySpan<byte> ChromaTable()
    {
        return new byte[] {
            17,
            18,
            24,
            47,
            99,
            99,
            99,
            99,
            18,
            21,
            26,
            66,
            99,
            99,
            99,
            99,
            24,
            26,
            56,
            99,
            99,
            99,
            99,
            99,
            47,
            66,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99,
            99
        };
    }
    /// <summary>
    /// Averages, over all 64 entries, each coefficient as a percentage of its table entry, then
    /// maps that average to a quality from 1 to 100. When block.zvh(1) is true, 100 is returned at
    /// once.
    /// </summary>
    public static int EstimateQuality(ref FloatPlane block, ReadOnlySpan<byte> quantizationTable)
    {
        double num;
        var sum = 0.0;

        if (block.zvh(1))
            return 100;

        for (var index = 0; index < 64; ++index)
        {
            // A coefficient whose integer part is 0 counts as 999.99, which drags the average up
            // and the quality down. If all 64 are zero, the average is 999.99 and the result is
            // round(5000 / 999.99) = 5.
            if ((int)block[index] != 0)
                num = 100.0 * (block[index] / quantizationTable[index]);
            else
                num = 999.99;

            sum += num;
        }

        var quality = sum / 64.0;
        // An average up to 100 maps linearly: an average of 50 gives (200 - 50) / 2 = 75. A larger
        // average maps to 5000 / average, and acyp then bounds the result with limits 1 and 100.
        var result = quality <= 100.0 ? (int)Math.Round((200.0 - quality) / 2.0) : (int)Math.Round(5000.0 / quality);
        return AlphaPremultiplier.acyp(result, 1, 100);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int EstimateLuminanceQuality(ref FloatPlane block)
    {
        return EstimateQuality(ref block, LuminanceTable());
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int EstimateChromaQuality(ref FloatPlane block)
    {
        return EstimateQuality(ref block, ChromaTable());
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static int ScaleFactor(int quality)
    {
        return quality >= 50 ? 200 - (quality * 2) : 5000 / quality;
    }
    /// <summary>
    /// Scales each of the 64 entries by scaleFactor percent, rounded half up through the +50. For
    /// example, an entry of 20 at factor 50 gives (1000 + 50) / 100 = 10. acyp then bounds the
    /// entry to 1..255, which matters at factor 0, where every raw value is 0.
    /// </summary>
    static FloatPlane BuildTable(int scaleFactor, ReadOnlySpan<byte> basicTable)
    {
        FloatPlane qualityTable;
        qualityTable = default;
        for (var index = 0; index < 64; index++)
        {
            var num = ((basicTable[index] * scaleFactor) + 50) / 100;
            qualityTable[index] = AlphaPremultiplier.acyp(num, 1, 255);
        }

        return qualityTable;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static FloatPlane LuminanceTableFor(int quality)
    {
        var num = ScaleFactor(quality);
        return BuildTable(num, LuminanceTable());
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static FloatPlane ChromaTableFor(int quality)
    {
        var num = ScaleFactor(quality);
        return BuildTable(num, ChromaTable());
    }
}
/// <summary>
/// Grid of columns, rows and per-cell span data. cells[c][r] belongs to Columns()[c] and Rows()[r].
/// A span anchor holds positive extents, and each cell it covers holds negative offsets back to
/// that anchor.
/// </summary>
abstract class TableGrid : LayoutItem {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly LazyCache<double> widthCache;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly LazyCache<double> heightCache;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly List<Column> columns = new List<Column>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly List<LayoutItem2> rows = new List<LayoutItem2>();
    bool hidden;
    ReadOnlyCollection<Column> columnsView;
    ReadOnlyCollection<LayoutItem2> rowsView;
    public abstract RenderStyle GetLayoutInfo();
    public abstract void SetLayoutInfo(RenderStyle p0);
    public abstract double GetDefaultSize();
    [global::System.Runtime.CompilerServices.SpecialName]
    public abstract Host __ndee1453d0dc1d52d3c874b88();
    public abstract CellBorder Transform(CellBorder p0);
    public abstract double GetSideSize(Side p0, bool p1);
    public abstract double GetSideMargin(Side p0);
    readonly List<List<CellData>> cells = new List<List<CellData>>();
    private protected TableGrid() : base()
    {
        // Width and height are cached lazily, each with a condition delegate that reads IsHidden;
        // SetHidden resets both caches when the flag changes.
        this.widthCache = new LazyCache<double>(this.ComputeWidth, this.WidthCacheCondition);
        this.heightCache = new LazyCache<double>(this.ComputeHeight, this.HeightCacheCondition);
        // The read-only views wrap the live lists, so callers see later inserts and removals
        // without the views being rebuilt.
        this.SetColumnsView(new ReadOnlyCollection<Column>(this.columns));
        this.SetRowsView(new ReadOnlyCollection<LayoutItem2>(this.rows));
    }
    public ReadOnlyCollection<Column> Columns()
    {
        return columnsView;
    }
    void SetColumnsView(ReadOnlyCollection<Column> value)
    {
        columnsView = value;
    }
    public ReadOnlyCollection<LayoutItem2> Rows()
    {
        return rowsView;
    }
    void SetRowsView(ReadOnlyCollection<LayoutItem2> value)
    {
        rowsView = value;
    }
    public bool IsHidden()
    {
        return hidden;
    }
    /// <summary>
    /// The caches are reset only on an actual change, but the flag is pushed to every column and
    /// row on every call.
    /// </summary>
    public void SetHidden(bool value)
    {
        if (this.hidden != value)
        {
            this.widthCache.Reset();
            this.heightCache.Reset();
        }

        this.hidden = value;
        foreach (var rowHeight in this.Columns())
            rowHeight.ancz(this.hidden);
        foreach (var columnWidth in this.Rows())
            columnWidth.SetExpanded(this.hidden);
    }
    public double GetWidth()
    {
        return widthCache.GetValue();
    }
    public double GetHeight()
    {
        return heightCache.GetValue();
    }
    double ComputeWidth()
    {
        // Width is the left and right side sizes plus the sum of GetSize over Rows(); height below
        // is the top and bottom sides plus the column values from andf.
        return this.GetSideSize(Side.Left, true) + this.Rows().Sum(row => row.GetSize()) + this.GetSideSize(Side.Right, true);
    }
    double ComputeHeight()
    {
        return this.GetSideSize(Side.Top, true) + this.Columns().Sum(column => column.andf()) + this.GetSideSize(Side.Bottom, true);
    }
    public bool IsEmpty()
    {
        return (this.Columns().Count == 0) || (this.Rows().Count == 0);
    }
    public bool HasFixedSize()
    {
        return this.GetLayoutInfo().GetVisible();
    }
    public double GetFixedSize()
    {
        return this.GetLayoutInfo().GetOpacity();
    }
    /// <summary>
    /// The first index selects from Columns() and the outer cells list, and the second selects from
    /// Rows() and the inner list; both must already exist, because this indexer never grows the
    /// grid.
    /// </summary>
    [IndexerName("Cell")]
    public GridCell this[int rowIndex, int columnIndex] {
        get
        {
            return GridCell.Create((this.Columns())[rowIndex], (this.Rows())[columnIndex], this.cells[rowIndex][columnIndex]);
        }
    }
    /// <summary>
    /// Adds a default cell at the same position in every column's list, so each inner list stays as
    /// long as the rows list.
    /// </summary>
    void InsertRowAt(int index)
    {
        this.rows.Insert(index, LayoutItem2.Create(this, index));

        foreach (var row in cells)
            row.Insert(index, CellData.btjs());
    }
    void EnsureRowCount(int count)
    {
        while (count > this.Rows().Count)
            this.InsertRowAt(this.Rows().Count);
    }
    /// <summary>
    /// The column and its cell list are inserted at the same index to keep columns and cells
    /// aligned. Each later column is passed to Column.ands after the insert. New cells are default
    /// cells unless createCell supplies one per row index.
    /// </summary>
    Column InsertColumnAt(int index, Func<int, CellData> createCell)
    {
        Column item;
        this.columns.Insert(index, item = Column.andq(this, index));
        for (int num = index + 1; num < this.columns.Count; num++)
            Column.ands(this.columns[num]);
        var list = new List<CellData>(this.Rows().Count);
        for (int i = 0; i < this.Rows().Count; i++)
            list.Add(createCell == null ? CellData.btjs() : createCell(i));
        this.cells.Insert(index, list);
        return item;
    }
    void EnsureColumnCount(int count)
    {
        while (count > this.Columns().Count)
            this.InsertColumnAt(this.Columns().Count, null);
    }
    /// <summary>
    /// rowCount is the required number of Columns entries and columnCount the required number of
    /// Rows entries, which matches the order of the indexer.
    /// </summary>
    void EnsureSize(int rowCount, int columnCount)
    {
        this.EnsureRowCount(columnCount);
        this.EnsureColumnCount(rowCount);
    }
    /// <summary>
    /// Grows the grid on demand, so asking for index 5 of a 2-row grid appends rows 2 to 5 first.
    /// </summary>
    public LayoutItem2 GetRow(int index)
    {
        this.EnsureRowCount(index + 1);
        return this.Rows()[index];
    }
    public Column GetColumn(int index)
    {
        this.EnsureColumnCount(index + 1);
        return this.Columns()[index];
    }
    public GridCell GetCell(int rowIndex, int columnIndex)
    {
        this.EnsureSize(rowIndex + 1, columnIndex + 1);
        return this[rowIndex, columnIndex];
    }
    /// <summary>
    /// With rescaleOthers, every merged area that crosses the removed row is shrunk by one before
    /// the cell is dropped from each column. Without it, cells are only removed, and no span data
    /// is touched.
    /// </summary>
    void RemoveRowAt(int index, bool rescaleOthers)
    {
        var columnWidth = this.Rows()[index];
        LayoutItem2.RemoveFromOwner(columnWidth);
        this.rows.RemoveAt(index);

        if (rescaleOthers)
        {
            {
                CellData columnGrid;
                for (var k = cells.Count - 1; k >= 0; k--)
                {
                    var list = cells[k];

                    columnGrid = list[index];
                    // A covered cell: num is its anchor's row position, and the anchor sits in
                    // this column or the one its other offset points to. Covered cells after the
                    // removed row move one step closer to the anchor, and when the anchor is in
                    // this same column, its extent shrinks by one.
                    if (columnGrid.btji() < 0)
                    {
                        var num = index + columnGrid.btji();
                        var columnGrid2 = (this.cells[k + Math.Min(columnGrid.btjk(), 0)])[num];
                        for (var j = index + 1; j <= (num + columnGrid2.btji()); j++)
                        {
                            var columnGrid3 = list[j];
                            columnGrid3.btjj(columnGrid3.btji() + 1);
                        }

                        if (columnGrid.btjk() == 0)
                            columnGrid2.btjj(columnGrid2.btji() - 1);
                    }
                    else if (columnGrid.btji() > 0)
                    {
                        list[index + 1].btjj(columnGrid.btji() - 1);
                        for (var j = index + 2; j <= (index + columnGrid.btji()); j++)
                        {
                            var columnGrid3 = list[j];
                            columnGrid3.btjj(columnGrid3.btji() + 1);
                        }
                    }

                    list.RemoveAt(index);
                }
            }
        }
        else
        {
            foreach (var cellList in cells)
                cellList.RemoveAt(index);
        }
    }
    /// <summary>
    /// Removes the last row with no span adjustment, so any span reaching into it is left as it
    /// was.
    /// </summary>
    public void RemoveLastRow()
    {
        this.RemoveRowAt(this.Rows().Count - 1, false);
    }
    /// <summary>
    /// Mirror of RemoveRowAt across columns: btjk holds the column offset, and every row of the
    /// removed column is visited before its cell list is dropped.
    /// </summary>
    void RemoveColumnAt(int index, bool rescaleOthers)
    {
        var rowHeight = this.Columns()[index];
        Column.andr(rowHeight);
        this.columns.RemoveAt(index);

        if (rescaleOthers)
        {
            for (var k = this.rows.Count - 1; k >= 0; k--)
            {
                var rowGrid = this.cells[index][k];
                if (rowGrid.btjk() < 0)
                {
                    var num = index + rowGrid.btjk();
                    var rowHeight2 = (this.cells[num])[k + Math.Min(rowGrid.btji(), 0)];
                    for (var i = index + 1; i <= (num + rowHeight2.btjk()); i++)
                    {
                        var rowGrid3 = (this.cells[i])[k];
                        rowGrid3.btjl(rowGrid3.btjk() + 1);
                    }

                    if (rowGrid.btji() == 0)
                        rowHeight2.btjl(rowHeight2.btjk() - 1);
                }
                else if (rowGrid.btjk() > 0)
                {
                    (this.cells[index + 1])[k].btjl(rowGrid.btjk() - 1);
                    for (var i = index + 2; i <= (index + rowGrid.btjk()); i++)
                    {
                        var rowGrid3 = (this.cells[i])[k];
                        rowGrid3.btjl(rowGrid3.btjk() + 1);
                    }
                }
            }
        }

        this.cells.RemoveAt(index);
    }
    /// <summary>
    /// Before removing the last column, each anchor whose span reaches into it loses one column of
    /// extent. For example, an anchor two columns back with extent 2 drops to 1. The removal itself
    /// then skips rescaling.
    /// </summary>
    public void RemoveLastColumn()
    {
        var index = this.Columns().Count - 1;
        var rowHeight = this.Columns()[index];
        for (var k = 0; k < rowHeight.anco().Count; k++)
        {
            var dimensionGrid = rowHeight.anco()[k];
            if (dimensionGrid.GetRowOffset() < 0)
            {
                var rowGrid = (this.cells[index + dimensionGrid.GetRowOffset()])[k];
                if (rowGrid.btjk() > 0)
                    rowGrid.btjl(rowGrid.btjk() - 1);
            }
        }

        this.RemoveColumnAt(index, false);
    }
    /// <summary>
    /// Visits rows from last to first, so removing one never shifts the index of a row still to be
    /// checked; it returns how many rows were removed.
    /// </summary>
    internal int CollapseRows()
    {
        var num = 0;
        for (var k = this.rows.Count - 1; k >= 0; k--)
        {
            if (this.CanCollapseRow(k, out var minIndex, out var maxIndex))
            {
                this.CollapseRow(k, minIndex, maxIndex);
                num++;
            }
        }

        return num;
    }
    /// <summary>
    /// A row can be removed only when every cell in it is covered by a span, with no anchor and no
    /// free cell. The out values give the row range of all spans touching it, from the earliest
    /// anchor to the furthest extent. With no columns, the loop does not run and the method returns
    /// true.
    /// </summary>
    bool CanCollapseRow(int columnIndex, out int minColumnIndex, out int maxColumnIndex)
    {
        minColumnIndex = maxColumnIndex = columnIndex;
        for (var i = 0; i < this.cells.Count; i++)
        {
            var rowGrid = (this.cells[i])[columnIndex];
            if (rowGrid.btji() >= 0)
                return false;

            var num = columnIndex + rowGrid.btji();
            if (num < minColumnIndex)
                minColumnIndex = num;

            num += (this.cells[i + Math.Min(rowGrid.btjk(), 0)][num]).btji();
            if (num > maxColumnIndex)
                maxColumnIndex = num;
        }

        return true;
    }
    /// <summary>
    /// When the removed row has a point size, that size is shared among the other point-sized rows
    /// in the span range in proportion to their sizes. For example, removing 20 with others of 30
    /// and 10 gives a factor of 1 + 20/40 = 1.5, so they become 45 and 15, keeping the total of 60.
    /// </summary>
    void CollapseRow(int columnIndex, int minColumnIndex, int maxColumnIndex)
    {
        int num6;
        var num3 = 0.0;
        LayoutItem2 column;
        double num5;
        var bvdrnqw = this.rows[columnIndex].GetLayoutInfo().bnqw();
        if (bvdrnqw.tdm() == MeasureMode.Point)
        {
            for (var i = minColumnIndex; i <= maxColumnIndex; i++)
                if (i != columnIndex)
                {
                    var bnqw = (this.rows[i]).GetLayoutInfo().bnqw();
                    if (bnqw.tdm() == MeasureMode.Point)
                        num3 += bnqw.tdk();
                }

            if (num3 > 0.0)
            {
                num5 = 1.0 + (bvdrnqw.tdk() / num3);
                for (num6 = minColumnIndex; num6 <= maxColumnIndex; num6++)
                    if (num6 != columnIndex)
                    {
                        column = (this.rows[num6]);
                        var columnWidth = column.GetLayoutInfo().bnqw();
                        if (columnWidth.tdm() == MeasureMode.Point)
                            column.GetLayoutInfo().bnqx(new AlignmentKind(num5 * columnWidth.tdk(), MeasureMode.Point));

                    }
            }
        }

        this.RemoveRowAt(columnIndex, true);
    }
    /// <summary>
    /// Same bottom-up pass as CollapseRows, applied to columns.
    /// </summary>
    internal int CollapseColumns()
    {
        var num = 0;
        for (var k = this.columns.Count - 1; k >= 0; k--)
        {
            if (this.CanCollapseColumn(k, out var minIndex, out var maxIndex))
            {
                this.CollapseColumn(k, minIndex, maxIndex);
                num++;
            }
        }

        return num;
    }
    bool CanCollapseColumn(int rowIndex, out int minRowIndex, out int maxRowIndex)
    {
        minRowIndex = maxRowIndex = rowIndex;
        for (var j = 0; j < this.rows.Count; j++)
        {
            var rowGrid = (this.cells[rowIndex])[j];
            if (rowGrid.btjk() >= 0)
                return false;

            var num = rowIndex + rowGrid.btjk();
            if (num < minRowIndex)
                minRowIndex = num;

            num += (this.cells[num])[j + Math.Min(rowGrid.btji(), 0)].btjk();
            if (num > maxRowIndex)
                maxRowIndex = num;
        }

        return true;
    }
    /// <summary>
    /// Like CollapseRow, except that lengths whose bklx is not gro.Absolute are scaled, and each
    /// keeps its own unit kind.
    /// </summary>
    void CollapseColumn(int rowIndex, int minRowIndex, int maxRowIndex)
    {
        int num6;
        var num3 = 0.0;
        Column row;
        double num5;
        var andqnqx = this.columns[rowIndex].ancq().bpvf();
        if (andqnqx.bklx() != gro.Absolute)
        {
            for (var i = minRowIndex; i <= maxRowIndex; i++)
                if (i != rowIndex)
                {
                    var ancqnqx = (this.columns[i]).ancq().bpvf();
                    if (ancqnqx.bklx() != gro.Absolute)
                        num3 += ancqnqx.bklv();
                }

            if (num3 > 0.0)
            {
                num5 = 1.0 + (andqnqx.bklv() / num3);
                for (num6 = minRowIndex; num6 <= maxRowIndex; num6++)
                    if (num6 != rowIndex)
                    {
                        row = (this.columns[num6]);
                        var rowHeight = row.ancq().bpvf();
                        if (rowHeight.bklx() != gro.Absolute)
                            row.ancq().bpvg(new LengthSpec(num5 * rowHeight.bklv(), rowHeight.bklx()));
                    }
            }
        }

        this.RemoveColumnAt(rowIndex, true);
    }
    /// <summary>
    /// For the first column whose ancq().bpvn() is true, reads the largest row offset among its
    /// cells, or among its linked source column's cells when cfkb is set. If fewer columns remain
    /// from there than that offset, all columns from it to the end are removed. Max throws
    /// InvalidOperationException when that column has no cells.
    /// </summary>
    public int TrimTrailingSpans()
    {
        var count = this.Columns().Count;
        var num = 0;
        for (var i = 0; i < count; i++)
        {
            var row = this.Columns()[i];
            if (row.ancq().bpvn())
            {
                if (row.cfkb != null)
                    row = row.cfkb;
                var maxOffset = (from cell in row.anco() select cell.GetRowOffset()).Max();
                if (count - i < maxOffset)
                {
                    num = count - i;
                    for (var num3 = count - 1; num3 >= i; num3--)
                        this.RemoveLastColumn();
                    break;
                }
            }
        }

        return num;
    }
    /// <summary>
    /// Copies cells from the source column's own grid, row by row, so the source needs at least as
    /// many rows as this grid. The new column is linked to its source through cfkb and takes three
    /// of its settings.
    /// </summary>
    Column InsertColumnAt(int index, Column contentSource, Func<CellData, CellData> createCell)
    {
        var createCell2 = createCell;
        var columnGrid = contentSource.anck().cells[contentSource.ancm()];
        var column = this.InsertColumnAt(index, i => createCell2(columnGrid[i]));
        column.cfkb = contentSource;
        column.ancr(contentSource.ancq());
        column.anct(contentSource.ancs());
        column.ancx(contentSource.ancw());
        return column;
    }
    /// <summary>
    /// Appends one column whose cells are new default cells built from each source cell's btjo
    /// value.
    /// </summary>
    public Column AddLinkedColumn(Column contentSource)
    {
        return this.InsertColumnAt(this.Columns().Count, contentSource, 
            (CellData gf) => CellData.btjs(gf.btjo())
        );
    }
    /// <summary>
    /// Inserts the given columns at positions 0, 1, 2 and so on, ahead of existing columns, passing
    /// the source cells through unchanged.
    /// </summary>
    public void AddColumns(IEnumerable<Column> contentSource)
    {
        var index = 0;
        foreach (var data in contentSource)
            this.InsertColumnAt(index++, data, (CellData gf) => gf);
    }
    /// <summary>
    /// Depth-first walk: yields each ElementItem in cell content in column order, and steps into
    /// nested grids to yield their items in place. Cells with no alignment content are skipped.
    /// </summary>
    internal IEnumerable<ElementItem> EnumerateItems()
    {
        foreach (var column in this.columns)
            foreach (var cell in column.anco())
            {
                if (cell.GetAlignment()?.__n64cf5277ffad446bb40b5469() == null)
                    continue;

                foreach (var item in cell.GetAlignment().__n64cf5277ffad446bb40b5469().avca())
                {
                    if (item is ElementItem element)
                    {
                        yield return element;
                        continue;
                    }

                    if (!(item is TableGrid grid))
                        continue;

                    foreach (var shape in grid.EnumerateItems())
                        yield return shape;
                }
            }
    }
    /// <summary>
    /// Sets a span of i extra cells along the rows list and j extra columns from the cell's
    /// position, growing the grid first. The anchor gets (i, j), and each covered cell gets its
    /// negative distance back. With i = 1 and j = 1, the three covered cells get (-1, 0), (0, -1)
    /// and (-1, -1). The call does nothing when both extents already match.
    /// </summary>
    public void SetSpan(GridCell cell, int i, int j)
    {
        if ((i == cell.GetColumnOffset()) && (j == cell.GetRowOffset()))
            return;

        this.EnsureSize(cell.GetPosition().ancm() + j + 1,
            cell.GetSheet().GetIndex() + i + 1);

        var l = cell.GetPosition().ancm();
        for (var rowIndex = 0; rowIndex <= j; rowIndex++)
        {
            CellData grid;
            var k = cell.GetSheet().GetIndex();
            for (var columnIndex = 0; columnIndex <= i; columnIndex++)
            {
                grid = (this.cells[l])[k];
                if ((rowIndex == 0) && (columnIndex == 0))
                {
                    grid.btjj(i);
                    grid.btjl(j);
                }
                else
                {
                    grid.btjj(-columnIndex);
                    grid.btjl(-rowIndex);
                }

                k++;
            }

            l++;
        }
    }
    bool WidthCacheCondition()
    {
        return this.IsHidden();
    }
    bool HeightCacheCondition()
    {
        return this.IsHidden();
    }
}
/// <summary>
/// Property store for one PDF graphics-state value: it reads and writes the value through FifthPart
/// of a PropertySet, and compares and hashes values with the values' own Equals and GetHashCode.
/// </summary>
sealed class HandleComparer : IPropertyStore {
    public HandleComparer()
    {
    }
    [global::System.Runtime.CompilerServices.SpecialName]
    public VersionedName GetColorTable()
    {
        return Annotation2.bafg;
    }
    /// <summary>
    /// Applies the highlight appearance as the soft mask, and when the target is a
    /// GraphicsContentWriter, also updates its state from the same value.
    /// </summary>
    public void ApplyRule(ColorRange field, Annotation2 property)
    {
        var value = property.GetHighlightAppearance();
        GraphicsStateExtensions.SetSoftMask(field, value, true);
        if (field is GraphicsContentWriter targetState)
            targetState.SyncStateFromDictionary(value);
    }
    public PdfValue GetProperty(PropertySet source)
    {
        return source.FifthPart().ztl();
    }
    public void SetProperty(PropertySet target, PdfValue value)
    {
        target.FifthPart().ztm(value);
    }
    public bool IsSameValue(PdfValue leftValue, PdfValue rightValue)
    {
        return leftValue.Equals(rightValue);
    }
    public int ComputeHash(PdfValue a)
    {
        return a.GetHashCode();
    }
}
