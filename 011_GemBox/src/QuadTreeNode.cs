/// <summary>
/// Builds a tree that mirrors a SubbandNode tree, storing at each node four arrays of edge
/// coordinates with count entries each. When the source node is split, each left, top, right and
/// bottom edge is halved into a low and a high version. The halving uses the parity of the node's
/// origin and four values from each of its horizontal and vertical filters. The four children are
/// then built recursively from those halves, while an unsplit node keeps the arrays it was given
/// and gets no children.
/// </summary>
internal sealed class QuadTreeNode : QuadTreeNode2 {
    public int[] Left;
    public int[] Top;
    public int[] Right;
    public int[] Bottom;
    public QuadTreeNode(SubbandNode node, int[] left, int[] top, int[] right, int[] bottom, int count) : base(node.X, node.Y, node.Width, node.Height) {
        // The arrays are kept by reference, and each low or high array made below is shared by two
        // of the children.
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
        // A split node must supply both filters, since their values are read without a null check,
        // and every passed array must hold at least count entries.
        if (node.IsSplit) {
            isSplit = true;
            int index, edgeX, edgeY;
            IDeviceContext verticalFilter;
            int[] lowLeft, lowTop, lowRight, lowBottom, highLeft, highTop, highRight, highBottom;
            // An odd origin moves the extra +1 or -1 to the other half, so how each halved edge
            // rounds depends on the node's position as well as on the edge value.
            int parityX = node.OriginX % 2;
            int parityY = node.OriginY % 2;
            IDeviceContext horizontalFilter = node.GetHorizontalFilter();
            verticalFilter = node.GetVerticalFilter();
            int horizontalKerning = horizontalFilter.Kerning();
            int horizontalBaseline = horizontalFilter.Baseline();
            int horizontalTracking = horizontalFilter.Tracking();
            int horizontalOffset = horizontalFilter.Offset();
            int verticalKerning = verticalFilter.Kerning();
            int verticalBaseline = verticalFilter.Baseline();
            int verticalTracking = verticalFilter.Tracking();
            int verticalOffset = verticalFilter.Offset();
            lowLeft = new int[count];
            lowTop = new int[count];
            lowRight = new int[count];
            lowBottom = new int[count];
            highLeft = new int[count];
            highTop = new int[count];
            highRight = new int[count];
            highBottom = new int[count];
            // Integer division truncates toward zero, so a negative numerator rounds up, e.g. -3 /
            // 2 is -1.
            for (index = count - 1; index >= 0; index--) {
                edgeX = left[index];
                if (parityX == 0) {
                    // Example with edgeX 7, kerning 0 and baseline 0: an even origin gives low 4
                    // and high 3, an odd origin gives low 3 and high 4.
                    lowLeft[index] = (edgeX + 1 - horizontalKerning) / 2;
                    highLeft[index] = (edgeX - horizontalBaseline) / 2;
                } else {
                    lowLeft[index] = (edgeX - horizontalKerning) / 2;
                    highLeft[index] = (edgeX + 1 - horizontalBaseline) / 2;
                }
                edgeY = top[index];
                if (parityY == 0) {
                    lowTop[index] = (edgeY + 1 - verticalKerning) / 2;
                    highTop[index] = (edgeY - verticalBaseline) / 2;
                } else {
                    lowTop[index] = (edgeY - verticalKerning) / 2;
                    highTop[index] = (edgeY + 1 - verticalBaseline) / 2;
                }
                edgeX = right[index];
                if (parityX == 0) {
                    // Example with edgeX 8, tracking 0 and offset 0: an even origin gives low 4
                    // and high 3, an odd origin gives low 3 and high 4.
                    lowRight[index] = (edgeX + horizontalTracking) / 2;
                    highRight[index] = (edgeX - 1 + horizontalOffset) / 2;
                } else {
                    lowRight[index] = (edgeX - 1 + horizontalTracking) / 2;
                    highRight[index] = (edgeX + horizontalOffset) / 2;
                }
                edgeY = bottom[index];
                if (parityY == 0) {
                    lowBottom[index] = (edgeY + verticalTracking) / 2;
                    highBottom[index] = (edgeY - 1 + verticalOffset) / 2;
                } else {
                    lowBottom[index] = (edgeY - 1 + verticalTracking) / 2;
                    highBottom[index] = (edgeY + verticalOffset) / 2;
                }
            }
            // Each child pairs one horizontal half with one vertical half: bottomRight takes high
            // for both, topLeft low for both, topRight low horizontal with high vertical, and
            // bottomLeft high horizontal with low vertical.
            bottomRight = new QuadTreeNode(node.GetBottomRight(), highLeft, highTop, highRight, highBottom, count);
            topRight = new QuadTreeNode(node.GetTopRight(), lowLeft, highTop, lowRight, highBottom, count);
            bottomLeft = new QuadTreeNode(node.GetBottomLeft(), highLeft, lowTop, highRight, lowBottom, count);
            topLeft = new QuadTreeNode(node.GetTopLeft(), lowLeft, lowTop, lowRight, lowBottom, count);
        }
    }
}
