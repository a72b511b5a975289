/*
 * Lays out a grid of cells and positions and draws tiled items inside a clip region. Cells are
 * addressed as [i, j], through the columns array and then each entry's own indexer. Merged cells
 * are encoded by offsets: a cell flagged invalid stores relative steps back to its origin, which
 * ResolveCell follows and on which FindNeighbor and AreSameCell rely. ApplyTextOverflow widens
 * cells whose text overflows along j and records the result with MergeOverflowCells. The nested
 * LayoutVisitor feeds a fixed width into a layout pass and captures the first shape it produces.
 */
using System;
using System.Numerics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class GridLayout {
    private TileLayout tileLayout;
    private ScalingContext[] columns;
    private ZoomState[] rows;
    private ScalingContext currentColumn;
    private IList<IBorderItem> matches;
    private bool isExpanded;
    private bool isRightToLeft;
    private ClipRegion layout;
    private CellGrid2 style;
    /// <summary>
    /// Factor used by GetOffset and DrawItem; at 1.0 no scaling transform is added.
    /// </summary>
    internal double scale;
    public ScalingContext[] GetColumns() { return this.columns; }
    private void SetColumns(ScalingContext[] value) { this.columns = value; }
    public ZoomState[] GetRows() { return this.rows; }
    private void SetRows(ZoomState[] value) { this.rows = value; }
    public ScalingContext CurrentColumn {
        get { return this.currentColumn; }
        private set { this.currentColumn = value; }
    }
    public IList<IBorderItem> GetMatches() { return this.matches; }
    private void SetMatches(IList<IBorderItem> value) { this.matches = value; }
    public bool GetIsExpanded() { return this.isExpanded; }
    private void SetIsExpanded(bool value) { this.isExpanded = value; }
    public bool GetIsRightToLeft() { return this.isRightToLeft; }
    private void SetIsRightToLeft(bool value) { this.isRightToLeft = value; }
    public ClipRegion GetLayout() { return this.layout; }
    private void SetLayout(ClipRegion value) { this.layout = value; }
    public CellGrid2 GetStyle() { return this.style; }
    private void SetStyle(CellGrid2 value) { this.style = value; }
    /// <summary>
    /// Adds the segment only when bounds.paw accepts its range. The bounds start at (1, 1) in
    /// right-to-left mode and at (0, 0) otherwise, and are sized by the row and column counts.
    /// </summary>
    private void AddMatchIfInRange(PathSegment3 segment) {
        int offset = (this.isRightToLeft ? 1 : 0);
        var bounds = new FilterDefaults(offset, offset, this.rows.Length, this.columns.Length);
        var start = segment.GetStartPoint();
        var end = segment.GetEndPoint();
        // Each count is end minus start plus one because both end points are inclusive: a start of
        // 2 and an end of 4 give a count of 3.
        var range = new FilterDefaults(start.ahdw(), start.ahdu(), end.ahdw() - start.ahdw() + 1, end.ahdu() - start.ahdu() + 1);
        if (bounds.paw(range)) {
            this.matches.Add(IBorderItem.caup(segment));
        }
    }
    private bool IsHorizontallyCentered() { return this.style.GetRowCollection().bghk() == arb.Center; }
    private bool IsVerticallyCentered() { return this.style.GetBorderEditor().ojz(); }
    public int GetCellCount() { return this.tileLayout.GetCount(); }
    public bool IsMirrored() { return this.style.GetSuspended(); }
    /// <summary>
    /// Reads go through the columns array first, so i must be below columns.Length.
    /// </summary>
    [IndexerName("Cell")]
    public CellLayout this[int i, int j] {
        get { return this.columns[i][j]; }
        private set { this.columns[i][j] = value; }
    }
    /// <summary>
    /// Returns a reference to the stored slot, so a caller can assign a new cell in place without
    /// the private setter.
    /// </summary>
    public ref CellLayout GetCellRef(int i, int j) {
        return ref this.columns[i][j];
    }
    /// <summary>
    /// Sums count + 1 items, from start through start + count inclusive; start 2 with count 1 adds
    /// items 2 and 3. The caller must keep start + count inside the array, or indexing throws.
    /// </summary>
    private static double SumExtent(int start, int count, ContextBase[] items) {
        double total = 0.0;
        for (var i = 0; i <= count; ++i) {
            total += items[start + i].__n26e0686709147e6a6e79b197();
        }
        return total;
    }
    /// <summary>
    /// Picks a height by the row's spacing rule. Exactly ignores the measurement. AtLeast takes the
    /// larger of the measurement and the row's value, using fallback when that value is not
    /// positive: measured 10, value 0 and fallback 12 give 12. Auto uses fallback only when the
    /// measurement is 0. Any other rule returns -1.0.
    /// </summary>
    private static double ResolveHeight(Row row, double measured, double fallback) {
        switch (row.zfs()) {
        case LineSpacingRule.Exactly:
            return row.zfq();
        case LineSpacingRule.AtLeast:
            return Math.Max(measured, (row.zfq() > 0.0) ? row.zfq() : fallback);
        case LineSpacingRule.Auto:
            return (measured == 0.0) ? fallback : measured;
        default:
            return -1.0;
        }
    }
    /// <summary>
    /// Collects, across all tiles, the first entry of each non-empty btcx and btcy array into two
    /// sets, so duplicates collapse. Index 0 is removed from both sets, and the pair is stored
    /// through options.bihq() under this grid's style.
    /// </summary>
    private void CollectSplitIndices(RenderOptions2 options) {
        var firstIndices = new HashSet<int>();
        var secondIndices = new HashSet<int>();
        var enumerator = this.tileLayout.GetEnumerator();
        while (enumerator.MoveNext()) {
            var renderer = enumerator.Current();
            if (renderer.btcx() != null && renderer.btcx().Length > 0) {
                firstIndices.Add(renderer.btcx()[0]);
            }
            if (renderer.btcy() != null && renderer.btcy().Length > 0) {
                secondIndices.Add(renderer.btcy()[0]);
            }
        }
        secondIndices.Remove(0);
        firstIndices.Remove(0);
        options.bihq()[this.style] = new Tuple<ISet<int>, ISet<int>>(firstIndices, secondIndices);
    }
    /// <summary>
    /// GetOffset already multiplies the item's extent by scale, so the translation is used as
    /// computed, and the scale transform is added only when scale is not 1.0. Push and Pop bracket
    /// both transforms and the render.
    /// </summary>
    public void DrawItem(DrawingContext2 context, int index, RenderOptions2 options, NameRegistry names) {
        var renderer = this.tileLayout[index];
        var offset = this.GetOffset(renderer);
        context.Push();
        context.PrependTransform(Matrix3x2.CreateTranslation(offset.X, offset.Y));
        if (this.scale != 1.0) {
            context.PrependTransform(PointFactory.bpim(this.scale, this.scale));
        }
        renderer.Render(context, options, names);
        context.Pop();
    }
    /// <summary>
    /// Horizontal centring is checked before mirroring and wins over it. With zon 10, zor 100,
    /// extent 40 and scale 0.5, centring gives x = 10 + (100 - 20) / 2 = 50, and mirroring without
    /// centring gives x = 10 + 100 - 20 = 90.
    /// </summary>
    private Vector2 GetOffset(GridBorderRenderer renderer) {
        var size = renderer.ComputeExtent();
        double x;
        if (!this.IsHorizontallyCentered()) {
            if (!this.IsMirrored())
            {
                x = this.layout.zon();
            }
            else
            {
                x = this.layout.zon() + this.layout.zor() - size.anzn() * this.scale;
            }
        } else {
            x = this.layout.zon() + (this.layout.zor() - size.anzn() * this.scale) / 2.0;
        }
        // Vertical placement follows the same pattern with zop and zot, centring only when the
        // border editor's ojz() is true.
        var y = this.IsVerticallyCentered() ? (this.layout.zop() + (this.layout.zot() - size.anzp() * this.scale) / 2.0) : this.layout.zop();
        return PointFactory.bpiv(x, y);
    }
    public double SumRowExtent(int start, int count) {
        return SumExtent(start, count, this.rows);
    }
    public double SumColumnExtent(int start, int count) {
        return SumExtent(start, count, this.columns);
    }
    /// <summary>
    /// Top and Bottom return the cell's own style outright when alki is set. Otherwise Top and Left
    /// return unset when alkg or alkf, respectively, is negative. Bottom and Right resolve the
    /// origin cell and return its style only when this cell's offset is the exact negation of the
    /// origin's value on that axis. For a cell that resolves to itself, that holds only when the
    /// value is 0.
    /// </summary>
    public BorderEdge FindNeighbor(int i, int j, BorderSide side) {
        var cell = this[i, j];
        switch (side) {
        case BorderSide.Top:
            if (cell.alki) {
                return cell.GetCellStyle(side);
            }
            if (cell.alkg < 0) {
                return BorderEdge.unset;
            }
            return cell.GetCellStyle(side);
        case BorderSide.Left:
            if (cell.alkf < 0) {
                return BorderEdge.unset;
            }
            return cell.GetCellStyle(side);
        case BorderSide.Bottom:
            if (cell.alki) {
                return cell.GetCellStyle(side);
            }
            var bottomOrigin = this.ResolveCell(cell, i, j);
            if (-cell.alkg != bottomOrigin.alkg) {
                return BorderEdge.unset;
            }
            return bottomOrigin.GetCellStyle(side);
        case BorderSide.Right:
            var rightOrigin = this.ResolveCell(cell, i, j);
            if (-cell.alkf != rightOrigin.alkf) {
                return BorderEdge.unset;
            }
            return rightOrigin.GetCellStyle(side);
        default:
            return BorderEdge.unset;
        }
    }
    /// <summary>
    /// Two positions count as the same cell when both resolve to the same origin coordinates, so
    /// any two parts of one merged block compare true.
    /// </summary>
    public bool AreSameCell(int i1, int j1, int i2, int j2) {
        this.ResolveCell(i1, j1, out int firstI, out int firstJ);
        this.ResolveCell(i2, j2, out int secondI, out int secondJ);
        return firstI == secondI && firstJ == secondJ;
    }
    public CellLayout ResolveCell(int i, int j, out int originI, out int originJ) {
        return this.ResolveCell(this[i, j], i, j, out originI, out originJ);
    }
    private CellLayout ResolveCell(CellLayout cell, int i, int j) {
        int originI = default(int);
        int originJ = default(int);
        return this.ResolveCell(cell, i, j, out originI, out originJ);
    }
    /// <summary>
    /// A cell reporting IsInvalid stores its offsets to the origin in alkg along i and alkf along
    /// j. A cell at (3, 5) with alkg 0 and alkf -2 resolves to (3, 3). Only one step is followed,
    /// and valid cells return themselves with their own coordinates.
    /// </summary>
    private CellLayout ResolveCell(CellLayout cell, int i, int j, out int originI, out int originJ) {
        if (cell.IsInvalid()) {
            originI = i + cell.alkg;
            originJ = j + cell.alkf;
            return this[originI, originJ];
        }
        originI = i;
        originJ = j;
        return cell;
    }
    /// <summary>
    /// Returns the largest width among the j = 0 cells over every i, or 0.0 when there are no
    /// entries or none is positive.
    /// </summary>
    private double GetMaxFirstCellWidth() {
        double result = 0.0;
        for (var i = 0; i < this.columns.Length; ++i) {
            double width = this[i, 0].GetWidth();
            if (width > result) {
                result = width;
            }
        }
        return result;
    }
    /// <summary>
    /// Skips the entry equal to currentColumn. Every other cell whose text is wider than
    /// rows[j].Scale() is extended over neighbours along j according to its mirror-adjusted
    /// alignment, and those neighbours are then merged into it.
    /// </summary>
    private void ApplyTextOverflow() {
        for (var i = 0; i < this.columns.Length; ++i) {
            if (this.columns[i] != this.currentColumn) {
                for (var j = 0; j < this.rows.Length; ++j) {
                    var cell = this[i, j];
                    var width = this.rows[j].Scale();
                    double textWidth;
                    if (cell.TryGetOverflowWidth(width, out textWidth)) {
                        var alignment = this.ResolveAlignment(cell.GetAlignment());
                        switch (alignment) {
                        // Left-aligned text spills toward higher j only. The transform receives
                        // the cell width plus the covered neighbour widths, and in mirrored mode
                        // -3.75 is passed to __n6c9b347fa4507696d6537e42.
                        case TextAlignment.Left: {
                            var overflow = textWidth - width;
                            double spanWidth;
                            var count = this.CountRightOverflow(i, j, overflow, out spanWidth);
                            cell.GetTransform().__ndbc9f62806d34596010d0ee8(spanWidth + width);
                            if (this.IsMirrored()) {
                                cell.GetTransform().__n6c9b347fa4507696d6537e42(-3.75);
                            }
                            this.MergeOverflowCells(i, j, count, cell);
                            break;
                        }
                        // Centred text needs half the excess on each side, and the cell grows
                        // symmetrically by the smaller covered side. Width 50 with text 110 needs
                        // 30 each way. Left neighbours of 20 and 20 cover 40, and right ones of 25
                        // and 25 cover 50. The width becomes 2 * 40 + 50 = 130, the offset 40 - 40
                        // = 0 less 1.875, and four cells merge from j - 2.
                        case TextAlignment.Center: {
                            var overflow = (textWidth - width) / 2.0;
                            double leftWidth;
                            var leftCount = this.CountLeftOverflow(i, j, overflow, out leftWidth);
                            double rightWidth;
                            var rightCount = this.CountRightOverflow(i, j, overflow, out rightWidth);
                            var count = leftCount + rightCount;
                            var spanWidth = Math.Min(leftWidth, rightWidth);
                            cell.GetTransform().__ndbc9f62806d34596010d0ee8(2.0 * spanWidth + width);
                            cell.GetTransform().__n6c9b347fa4507696d6537e42(leftWidth - spanWidth);
                            EditorContext transform = cell.GetTransform();
                            transform.__n6c9b347fa4507696d6537e42(transform.__n7fde14e6bc13069f581f134e() - 1.875);
                            this.MergeOverflowCells(i, j - leftCount, count, cell);
                            break;
                        }
                        // Right-aligned text spills toward lower j, and the merge starts at the
                        // leftmost neighbour taken. When the neighbours cover less than the
                        // excess, spanWidth - overflow (the negative shortfall) is passed as the
                        // offset.
                        case TextAlignment.Right: {
                            var overflow = textWidth - width;
                            double spanWidth;
                            var count = this.CountLeftOverflow(i, j, overflow, out spanWidth);
                            cell.GetTransform().__ndbc9f62806d34596010d0ee8(spanWidth + width);
                            if (!this.IsMirrored()) {
                                cell.GetTransform().__n6c9b347fa4507696d6537e42(-3.75);
                            }
                            if (overflow > spanWidth) {
                                cell.GetTransform().__n6c9b347fa4507696d6537e42(spanWidth - overflow);
                            }
                            this.MergeOverflowCells(i, j - count, count, cell);
                            break;
                        }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// In mirrored mode Left and Right swap; Center and any other value pass through unchanged.
    /// </summary>
    private TextAlignment ResolveAlignment(TextAlignment alignment) {
        if (!this.IsMirrored()) {
            return alignment;
        }
        var result = alignment;
        switch (alignment) {
        case TextAlignment.Left:
            result = TextAlignment.Right;
            break;
        case TextAlignment.Right:
            result = TextAlignment.Left;
            break;
        }
        return result;
    }
    /// <summary>
    /// Walks from j - 1 toward 0, adding each neighbour's rows width until needed is reached. It
    /// stops at index 0 or at the first neighbour whose HasVisibleText is false. The last cell
    /// taken counts whole, so covered can exceed needed; when nothing is taken both results stay 0.
    /// </summary>
    private int CountLeftOverflow(int i, int j, double needed, out double covered) {
        covered = 0.0;
        var count = 0;
        --j;
        while (covered < needed && j >= 0) {
            var cell = this[i, j];
            if (!cell.HasVisibleText()) {
                break;
            }
            ++count;
            covered += this.rows[j].Scale();
            --j;
        }
        return count;
    }
    /// <summary>
    /// Same walk toward higher j; the pre-increment in the condition moves to j + 1 before checking
    /// it against rows.Length.
    /// </summary>
    private int CountRightOverflow(int i, int j, double needed, out double covered) {
        covered = 0.0;
        var count = 0;
        while (covered < needed && ++j < this.rows.Length) {
            var cell = this[i, j];
            if (!cell.HasVisibleText()) {
                break;
            }
            ++count;
            covered += this.rows[j].Scale();
        }
        return count;
    }
    /// <summary>
    /// Places source at j with a span of count and rewrites the next count cells with offsets -1 to
    /// -count back to it, which ResolveCell later follows. The first cell's left edge is read
    /// before it is overwritten and restored afterwards. The right edge moves from the last covered
    /// cell onto the merged cell, and the last cell's right edge is left unset.
    /// </summary>
    private void MergeOverflowCells(int i, int j, int count, CellLayout source) {
        if (count <= 0) {
            return;
        }
        var first = this[i, j];
        var leftEdge = first.GetCellStyle(BorderSide.Left);
        var merged = this[i, j] = source.WithRow(count);
        for (var k = 1; k <= count; ++k) {
            this[i, j + k] = this[i, j + k].WithRow(-k, null);
        }
        first = this[i, j];
        first.SetCellStyle(BorderSide.Left, leftEdge);
        var last = this[i, j + count];
        merged.SetCellStyle(BorderSide.Right, last.GetCellStyle(BorderSide.Right));
        last.SetCellStyle(BorderSide.Right, BorderEdge.unset);
    }
    /// <summary>
    /// Answers the layout pass started in Resolve with one request of fixed width and unbounded
    /// height, and keeps the first shape handed back.
    /// </summary>
    private sealed class LayoutVisitor : RecordBase3 {
        private readonly NameRegistry names;
        private readonly RenderOptions2 options;
        private bool pending;
        private double width;
        private LayoutItem result;
        public LayoutVisitor(NameRegistry names, RenderOptions2 options) {
            this.names = names;
            this.options = options;
        }
        /// <summary>
        /// Resets its state on every call, so one visitor can be reused. It returns null when the
        /// content has nothing to lay out or no shape is delivered.
        /// </summary>
        public LayoutItem Resolve(double width, TextStyleScaler content) {
            this.pending = true;
            this.width = width;
            this.result = null;
            if (HasLayoutContent<ContentGeometry>(content)) {
                new sa(this, this.options, content, true).quz(null);
            }
            return this.result;
        }
        /// <summary>
        /// Depth-first search that returns true on the first item of a layout-relevant kind,
        /// recursing into the children of container kinds. Other items are skipped, and an empty
        /// sequence gives false.
        /// </summary>
        private static bool HasLayoutContent<T>(kn<T> items) where T : StyleBase2 {
            foreach (var item in items) {
                if (item is CharsetDetector || item is BreakElement) {
                    return true;
                }
                var node = item as LayoutNode2;
                if (node != null) {
                    if (node.GetFormat().aquc() != null || HasLayoutContent<DocumentElement>(node.Elements)) {
                        return true;
                    }
                    continue;
                }
                var formattedText = item as External.Rendering.DocumentObjectModel.FormattedText;
                if (formattedText != null) {
                    if (HasLayoutContent<DocumentElement>(formattedText.Elements)) {
                        return true;
                    }
                    continue;
                }
                var hyperlink = item as HyperlinkTarget;
                if (hyperlink != null) {
                    if (HasLayoutContent<DocumentElement>(hyperlink.Elements)) {
                        return true;
                    }
                    continue;
                }
                var context = item as LayoutContext;
                if (context != null) {
                    if (HasLayoutContent<ContentGeometry>(context.__n15bfc476d5e70c7c838830cc())) {
                        return true;
                    }
                    continue;
                }
                if (item is hdb) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Gives out the request rectangle only on the first call after Resolve; later calls return
        /// null.
        /// </summary>
        EditorContext RecordBase3.__n6a16e58d67645f9dcb1eacdd() {
            if (this.pending) {
                this.pending = false;
                return new EditorRect(0.0, 0.0, this.width, double.MaxValue);
            }
            return null;
        }
        EditorContext RecordBase3.__n7097f117b5b0dbeb1bb8aa43() {
            return null;
        }
        NameRegistry RecordBase3.__n4909bcc720f97ecb82afceea() {
            return this.names;
        }
        ISpatialQuery RecordBase3.__n2877d774dfe9270cc9c9d05f() {
            return null;
        }
        bool RecordBase3.__nc88bad3effbbde0561067605() {
            return false;
        }
        EditorMode RecordBase3.__nbdbdb5a844cfcf7a7e5b24a3(EditorContent content) {
            return EditorMode.None;
        }
        /// <summary>
        /// Keeps the first shape only; a later call replaces the earlier result, and an empty list
        /// throws.
        /// </summary>
        void RecordBase3.__nfa226e468564eb4685ab0a03(IList<Shape> shapes) {
            this.result = (LayoutItem)(object)shapes[0];
        }
    }
}
