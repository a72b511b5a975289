/// <summary>
/// Builds a quadtree node from a QuadTreeNode's bounds and four per-entry integer arrays. When the
/// source node has children, it halves every entry into low and high ranges and recursively builds
/// four child nodes from the source's quadrants. The parity of the source's sizeX and sizeY decides
/// which half takes the extra unit when a value is odd.
/// </summary>
internal sealed class SubdivisionNode : QuadTreeNode2 {
    public int[] xStarts;
    public int[] yStarts;
    public int[] xEnds;
    public int[] yEnds;
    /// <summary>
    /// Stores the four arrays as given, without copying; num is the number of entries read from
    /// each.
    /// </summary>
    public SubdivisionNode(QuadTreeNode obj, int[] widths, int[] heights, int[] clientWidths, int[] clientHeights, int num) : base(obj.x, obj.y, obj.width, obj.height) {
        this.xStarts = widths;
        this.yStarts = heights;
        this.xEnds = clientWidths;
        this.yEnds = clientHeights;
        if (obj.HasChildren) {
            bfim = true;
            // Start values follow the parity of the source size, since the integer divisions
            // truncate. With an even size and start value 7, offsets 1 and 0 give low (7 + 1 - 1)
            // / 2 = 3 and high 7 / 2 = 3. With an odd size they give (7 - 1) / 2 = 3 and (7 + 1 -
            // 0) / 2 = 4.
            var parityX = obj.sizeX % 2;
            var parityY = obj.sizeY % 2;
            var firstPoint = obj.GetFirstFilter();
            var secondPoint = obj.__nedd05a0c2b98e91cd937255a();
            var xStartA = firstPoint.__n68fef76a79ae639974c12665();
            var xStartB = firstPoint.__n574c4da46beb4562aecdaf69();
            var xEndA = firstPoint.__na603abdfb9819e27bbbd9c86();
            var xEndB = firstPoint.__n1f88b220c0d7cc7cbcc07b59();
            var yStartA = secondPoint.__n68fef76a79ae639974c12665();
            var yStartB = secondPoint.__n574c4da46beb4562aecdaf69();
            var yEndA = secondPoint.__na603abdfb9819e27bbbd9c86();
            var yEndB = secondPoint.__n1f88b220c0d7cc7cbcc07b59();
            var lowXStarts = new int[num];
            var lowYStarts = new int[num];
            var lowXEnds = new int[num];
            var lowYEnds = new int[num];
            var highXStarts = new int[num];
            var highYStarts = new int[num];
            var highXEnds = new int[num];
            var highYEnds = new int[num];
            for (var j = num - 1; j >= 0; j--) {
                var xValue = widths[j];
                if (parityX == 0) {
                    lowXStarts[j] = (xValue + 1 - xStartA) / 2;
                    highXStarts[j] = (xValue - xStartB) / 2;
                } else {
                    lowXStarts[j] = (xValue - xStartA) / 2;
                    highXStarts[j] = (xValue + 1 - xStartB) / 2;
                }
                var yValue = heights[j];
                if (parityY == 0) {
                    lowYStarts[j] = (yValue + 1 - yStartA) / 2;
                    highYStarts[j] = (yValue - yStartB) / 2;
                } else {
                    lowYStarts[j] = (yValue - yStartA) / 2;
                    highYStarts[j] = (yValue + 1 - yStartB) / 2;
                }
                xValue = clientWidths[j];
                if (parityX == 0) {
                    // End values use the same parity rule with the extra unit on the other half:
                    // an even size gives low (v + xEndA) / 2 and high (v - 1 + xEndB) / 2.
                    lowXEnds[j] = (xValue + xEndA) / 2;
                    highXEnds[j] = (xValue - 1 + xEndB) / 2;
                } else {
                    lowXEnds[j] = (xValue - 1 + xEndA) / 2;
                    highXEnds[j] = (xValue + xEndB) / 2;
                }
                yValue = clientHeights[j];
                if (parityY == 0) {
                    lowYEnds[j] = (yValue + yEndA) / 2;
                    highYEnds[j] = (yValue - 1 + yEndB) / 2;
                } else {
                    lowYEnds[j] = (yValue - 1 + yEndA) / 2;
                    highYEnds[j] = (yValue + yEndB) / 2;
                }
            }
            // Each child takes one x pair and one y pair: high/high, low/high, high/low and
            // low/low. Siblings share the same array instances, so a change to one child's array
            // is seen by the sibling that received it.
            bfik = new SubdivisionNode(obj.GetBottomRight(), highXStarts, highYStarts, highXEnds, highYEnds, num);
            NorthEast = new SubdivisionNode(obj.__nae594481b3914acafb31cdeb(), lowXStarts, highYStarts, lowXEnds, highYEnds, num);
            SouthWest = new SubdivisionNode(obj.GetTopRight(), highXStarts, lowYStarts, highXEnds, lowYEnds, num);
            NorthWest = new SubdivisionNode(obj.GetTopLeft(), lowXStarts, lowYStarts, lowXEnds, lowYEnds, num);
        }
    }
}
