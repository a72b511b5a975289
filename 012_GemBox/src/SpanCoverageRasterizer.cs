/// <summary>
/// Fills axis-aligned rectangles of one component's spans into an integer tile buffer. The
/// constructor counts the spans for each component. The first FillCoverage call for a component
/// runs BuildSpans, which keeps the spans that overlap the node's area, clamps them to
/// area-relative coordinates and stores them in a SpanTable. While isx marks that component as
/// built, later calls reuse the table and write value into every covered cell, clipped to the tile.
/// </summary>
sealed class SpanCoverageRasterizer : SpanRasterizerBase
{
    /// <summary>
    /// BuildSpans allocates new arrays on each call, so the SpanTable built for another component
    /// keeps its own.
    /// </summary>
    private int[] spanLefts;
    private int[] spanTops;
    private int[] spanRights;
    private int[] spanBottoms;
    private int[] spanCounts;
    private SpanTable[] spanTables;
    private bool[] spanFound;

    public SpanCoverageRasterizer(SpanDescriptor[] spans, int componentCount)
        : base(spans, componentCount)
    {
        int n = spans.Length;
        this.spanCounts = new int[componentCount];
        this.spanTables = new SpanTable[componentCount];
        this.spanFound = new bool[componentCount];
        for (var i = n - 1; i >= 0; i--)
            this.spanCounts[spans[i].afax]++;
    }

    public override bool FillCoverage(
        IntGrid grid, CurveNode node, int value, int component)
    {
        // grid.Width and grid.Height act as the tile's position, and grid.Channels and
        // grid.TileSize as the row length and row count of data.
        int i = grid.Width;
        int j = grid.Height;
        int width = grid.Channels;
        int height = grid.TileSize;
        int[] data = grid.GetData();
        int left = 0;
        int top = 0;
        int right = 0;
        int bottom = 0;
        // Spans are built once per component and cached; spanFound records each component's
        // build result.
        if (!this.isx[component])
        {
            this.BuildSpans(node, value, component);
            this.isx[component] = true;
        }
        // When this component's build found no overlapping span, nothing is written and false is
        // returned.
        if (!this.spanFound[component])
            return false;
        SpanTable table = (SpanTable)this.spanTables[component].__n8084b515291e3f7b8164ba80(i, j);
        int[] lefts = table.ksj;
        int[] tops = table.ksk;
        int[] rights = table.ksl;
        int[] bottoms = table.ksm;
        int last = lefts.Length - 1;
        // These offsets shift from the table's origin, aknf and akng, to this tile, so span edges
        // become tile-relative.
        int offsetX = i - table.aknf;
        int offsetY = j - table.akng;
        for (int spanIndex = last; spanIndex >= 0; --spanIndex)
        {
            // Clamping turns a span lying wholly off the tile into an empty one. A span left of
            // the tile gets left 0 and right -1, so rowLength is -1 and no column is written; a
            // span above it gets top 0 and bottom -1, so no row is written.
            left = lefts[spanIndex] - offsetX;
            if (left < 0)
                left = 0;
            else if (left >= width)
                left = width;
            top = tops[spanIndex] - offsetY;
            if (top < 0)
                top = 0;
            else if (top >= height)
                top = height;
            right = rights[spanIndex] - offsetX;
            if (right < 0)
                right = -1;
            else if (right >= width)
                right = width - 1;
            bottom = bottoms[spanIndex] - offsetY;
            if (bottom < 0)
                bottom = -1;
            else if (bottom >= height)
                bottom = height - 1;
            // Filling runs backward from the bottom-right cell, and rowSkip then moves to the
            // previous row's right end. With width 10, left 2, right 4, top 1 and bottom 3,
            // writing starts at 34, then 33 and 32, lands on 31 and skips 7 to 24, for three rows.
            int position = width * bottom + right;
            int rowLength = right - left;
            int rowSkip = width - rowLength - 1;
            for (int row = bottom - top; row >= 0; --row)
            {
                for (int column = rowLength; column >= 0; --column)
                    data[position--] = value;
                position -= rowSkip;
            }
        }
        return true;
    }

    public override string ToString() => StringResources.GetString(1104386966);

    /// <summary>
    /// Size becomes an inclusive right or bottom edge before the overlap test. With area x 10 and
    /// width 5 (cells 10 to 14), a span at 8 with width 4 (cells 8 to 11) gets relative edges -2
    /// and 1, clamped to 0 and 1.
    /// </summary>
    public override void BuildSpans(CurveNode node, int value, int component)
    {
        int count = this.spanCounts[component];
        int areaX = node.abnl;
        int areaY = node.abnm;
        int areaWidth = node.abnp;
        int areaHeight = node.abnq;
        SpanDescriptor[] isv = this.isv;
        this.spanLefts = new int[count];
        this.spanTops = new int[count];
        this.spanRights = new int[count];
        this.spanBottoms = new int[count];
        int found = 0;
        for (int index = isv.Length - 1; index >= 0; --index)
        {
            if (isv[index].afax == component)
            {
                int spanLeft = isv[index].afay;
                int spanTop = isv[index].afaz;
                int spanRight = isv[index].afba + spanLeft - 1;
                int spanBottom = isv[index].afbb + spanTop - 1;
                if (spanLeft <= areaX + areaWidth - 1 && spanTop <= areaY + areaHeight - 1 && spanRight >= areaX && spanBottom >= areaY)
                {
                    int relativeLeft = spanLeft - areaX;
                    int relativeRight = spanRight - areaX;
                    int relativeTop = spanTop - areaY;
                    int relativeBottom = spanBottom - areaY;
                    int clampedLeft = relativeLeft < 0 ? 0 : relativeLeft;
                    int clampedTop = relativeTop < 0 ? 0 : relativeTop;
                    int clampedRight = relativeRight > areaWidth - 1 ? areaWidth - 1 : relativeRight;
                    int clampedBottom = relativeBottom > areaHeight - 1 ? areaHeight - 1 : relativeBottom;
                    this.spanLefts[found] = clampedLeft;
                    this.spanTops[found] = clampedTop;
                    this.spanRights[found] = clampedRight;
                    this.spanBottoms[found] = clampedBottom;
                    ++found;
                }
            }
        }
        // isy holds only the latest build's result, whichever component that was, while spanFound
        // keeps the result for each component.
        if (found == 0)
            this.isy = false;
        else
            this.isy = true;
        this.spanFound[component] = found != 0;
        this.spanTables[component] = new SpanTable(node, this.spanLefts, this.spanTops, this.spanRights, this.spanBottoms, found);
    }
}
