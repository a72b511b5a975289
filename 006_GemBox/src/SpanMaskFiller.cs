/*
 * Fills rectangular mask segments into a pixel matrix, grouped by plane. The constructor counts
 * the segments in each plane. ApplyRun runs on a plane's first use: it clips that plane's segments
 * to a node's rectangle, stores the clipped bounds in a QuadrantLayout and records whether any are
 * left. ProcessRun then locates the layout region for the matrix position, clips each rectangle
 * again to the matrix and writes the color into every covered pixel. visited, finished and
 * segments come from the base state and are shared by these methods.
 */
#nullable disable
using GemBox.Document;


internal sealed class SpanMaskFiller : ChunkedStateBase
{
    private int[] lefts;
    private int[] tops;
    private int[] rights;
    private int[] bottoms;
    private int[] segmentCounts;
    private QuadrantLayout[] layouts;
    private bool[] planeHasSegments;

    public SpanMaskFiller(MaskSegment[] segments, int planeCount): base(segments, planeCount)
    {
        int n = segments.Length;
        segmentCounts = new int[planeCount];
        layouts = new QuadrantLayout[planeCount];
        planeHasSegments = new bool[planeCount];
        
        for (int i = n-1; i>=0; i--)
        {
            // These counts size the arrays in ApplyRun exactly; a Plane value outside 0 to
            // planeCount - 1 throws here.
            segmentCounts[segments[i].Plane]++;
        }
    }

    public override bool ProcessRun(IntegerMatrix matrix, TreeNodeBase node, int color, int plane)
    {
        int segmentIndex, rowIndex, columnIndex, startColumn, startRow, endColumn, endRow, index, span, skip;
        QuadrantLayout layout;

        // Below, x and y serve as the matrix origin and width and height as its size, taken from
        // the matrix properties exactly as assigned here.
        int x = matrix.Depth;
        int y = matrix.Width;
        int width = matrix.Height;
        int height = matrix.Stride;

        int[] pixels = matrix.GetPixels();

        #region initialize pp variable

        startColumn = 0;
        startRow = 0;
        endColumn = 0;
        endRow = 0;
        // Clipping runs once per plane, and later calls reuse the stored layout, so the first node
        // seen for a plane sets that plane's clip rectangle.
        if (!visited[plane])
        {
            ApplyRun(node, color, plane);
            visited[plane] = true;
        }
                           
        // A plane that has no segments overlapping its first node returns false and leaves the
        // pixels untouched.
        finished = planeHasSegments[plane];
        if (!finished)
            return false;

        layout = (QuadrantLayout)layouts[plane].Locate(x, y);

        #endregion

        #region define varaibles

        int[] columnStarts = layout.Lefts;
        int[] rowStarts = layout.Tops;
        int[] columnEnds = layout.Rights;
        int[] rowEnds = layout.Bottoms;
        int last = columnStarts.Length - 1;
        // Moves the origin into the layout's coordinates so that rectangle bounds and matrix
        // position can be compared directly.
        x -= layout.OffsetX;
        y -= layout.OffsetY;

        #endregion

        #region fill matrix linear array with starting values

        for (segmentIndex = last; segmentIndex >= 0; segmentIndex--)
        {
            // Start bounds are clamped to 0 through width or height, and end bounds to -1 through
            // width - 1 or height - 1.
            startColumn = columnStarts[segmentIndex] - x;
            if (startColumn < 0)
            {
                startColumn = 0;
            }
            else if (startColumn >= width)
            {
                startColumn = width;
            }
            startRow = rowStarts[segmentIndex] - y;
            if (startRow < 0)
            {
                startRow = 0;
            }
            else if (startRow >= height)
            {
                startRow = height;
            }

            endColumn = columnEnds[segmentIndex] - x;
            if (endColumn < 0)
            {
                endColumn = -1;
            }
            else if (endColumn >= width)
            {
                endColumn = width - 1;
            }
            endRow = rowEnds[segmentIndex] - y;
            if (endRow < 0)
            {
                endRow = -1;
            }
            else if (endRow >= height)
            {
                endRow = height - 1;
            }

            // Filling runs backwards from the bottom-right pixel of the rectangle; e.g. with width
            // 10, endRow 2 and endColumn 4 it starts at index 24.
            index = (width * endRow) + endColumn;

            span = endColumn - startColumn;
            // After span + 1 pixels are written, subtracting skip moves to endColumn on the row
            // above. With width 10, startColumn 2 and endColumn 4, span is 2 and skip is 7: index
            // goes from 24 to 21, then 21 - 7 = 14, which is row 1, column 4.
            skip = width - span - 1;

            for (rowIndex = endRow - startRow; rowIndex >= 0; rowIndex--)
            {
                for (columnIndex = span; columnIndex >= 0; columnIndex--)
                {
                    pixels[index] = color;
                    index--;
                }
                index -= skip;
            }
        }

        #endregion

        return true;
    }

    public override string ToString()
    {
        return ResourceStrings.GetString(-1865209447);
    }
    
    public override void ApplyRun(TreeNodeBase node, int color, int plane)
    {
        int count = segmentCounts[plane], j, ci, rowIndex, hi;
        int x = node.Left;
        int y = node.Top;
        int width = node.Width;
        int height = node.Height;

        MaskSegment[] segments = this.segments;

        #region initialize array for column/row and set the number of element
        lefts = new int[count];
        tops = new int[count];
        rights = new int[count];
        bottoms = new int[count];
        // count is reused as the write position; the arrays stay sized for every segment in the
        // plane, so entries past the final count are unused.
        count = 0;
        #endregion
        

        for (j = segments.Length - 1; j >= 0; j--)
        {
            if (segments[j].Plane == plane)
            {
                ci = segments[j].X;
                rowIndex = segments[j].Y;
                hi = (segments[j].Width + ci) - 1;
                int yi = (segments[j].Height + rowIndex) - 1;
                //intersection
                if (!(ci <= x + width - 1 && rowIndex <= y + height - 1 && hi >= x && yi >= y))
                    continue;
                //make them relative to the plane where intersection happen
                ci -= x;
                hi -= x;
                rowIndex -= y;
                yi -= y;
                // Clamping after the intersection test keeps each bound inside the node. E.g. a
                // node at x 10 with width 5 and a segment at X 8 with width 4 give ci 8 - 10 = -2,
                // clamped to 0, and hi 1, so columns 0 to 1 are kept.
                ci = (ci < 0) ? 0 : ci;
                rowIndex = (rowIndex < 0) ? 0 : rowIndex;
                hi = (hi > width - 1) ? width - 1 : hi;
                yi = (yi > height - 1) ? height - 1 : yi;
                lefts[count] = ci;
                tops[count] = rowIndex;
                rights[count] = hi;
                bottoms[count] = yi;
                
                count++;
            }
        }
        if (count == 0)
        {
            finished = false;
        }
        else
        {
            finished = true;
        }
        
        planeHasSegments[plane] = finished;
        // The layout gets count as the number of valid entries in the four arrays.
        layouts[plane] = new QuadrantLayout(node, lefts, tops, rights, bottoms, count);
    }
}
