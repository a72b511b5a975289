/*
 * Writes an integer value into a target grid over the rectangles whose `Index` equals a given
 * index, clipped to a tree node. The constructor counts rectangles per index. `ProcessNode` runs
 * `MarkNode` the first time it meets an index: `MarkNode` keeps the rectangles overlapping the
 * node, stores them in node-relative form in a `SpanSet`, and records whether any were found.
 * Later calls reuse that `SpanSet`, resolve it against the target's position and fill the covered
 * cells. Every `Index` must be below `maxInd`.
 */
using System;
using System.Numerics;

internal sealed class RegionFiller : TraversalBase
{
    private int[] lefts;
    private int[] tops;
    private int[] rights;
    private int[] bottoms;
    private int[] counts;
    private SpanSet[] spanSets;
    private bool[] indexIsDirty;

    public RegionFiller(Segment3[] sumPoints, int maxInd) : base(sumPoints, maxInd)
    {
        int npoints = sumPoints.Length;

        counts = new int[maxInd];
        spanSets = new SpanSet[maxInd];
        indexIsDirty = new bool[maxInd];

        // These totals size `MarkNode`'s arrays as an upper bound, since only overlapping
        // rectangles are kept.
        for (int i = npoints - 1; i >= 0; i--)
            counts[sumPoints[i].Index]++;
    }

    public override bool ProcessNode(IntArray target, TreeNodeBase node, int value, int index)
    {
        int i, left, top, right, bottom;

        int x = target.X;
        int y = target.Y;

        int width = target.Width;
        int height = target.Height;

        int[] data = target.GetData();

        // Marking happens once per index, so later nodes with the same index reuse the spans built
        // for the first node.
        if (!visited[index])
        {
            MarkNode(node, value, index);
            visited[index] = true;
        }

        // An index with no overlapping rectangles writes nothing and reports false.
        if (!indexIsDirty[index])
            return false;

        SpanSet spans = (SpanSet)spanSets[index].Resolve(x, y);

        int[] spanLefts = spans.Lefts;
        int[] spanTops = spans.Tops;
        int[] spanRights = spans.Rights;
        int[] spanBottoms = spans.Bottoms;

        int last = spanLefts.Length - 1;

        x -= spans.OffsetX;
        y -= spans.OffsetY;

        for (i = last; i >= 0; i--)
        {
            left = spanLefts[i] - x;

            // Left and top clamp into 0..size, while right and bottom clamp into -1..size-1. A
            // rectangle entirely outside the target therefore yields a negative span or row count,
            // and no cell is written.
            if (left < 0)
                left = 0;
            else if (left >= width)
                left = width;

            top = spanTops[i] - y;

            if (top < 0)
                top = 0;
            else if (top >= height)
                top = height;

            right = spanRights[i] - x;

            if (right < 0)
                right = -1;
            else if (right >= width)
                right = width - 1;

            bottom = spanBottoms[i] - y;

            if (bottom < 0)
                bottom = -1;
            else if (bottom >= height)
                bottom = height - 1;

            // Filling starts at the bottom-right cell and walks backwards through each row.
            int position = width * bottom + right;

            int span = right - left;

            int skip = width - span - 1;

            for (int row = bottom - top; row >= 0; row--)
            {
                int column = span;

                while (column >= 0)
                {
                    data[position] = value;
                    column--;
                    position--;
                }

                // After span+1 writes the position sits one cell before `left`; subtracting `skip`
                // moves it to `right` on the row above. Example: width 10, left 2, right 4, bottom
                // 2 starts at 24, writes 24, 23, 22, reaches 21, and skip 7 lands on 14.
                position -= skip;
            }
        }

        return true;
    }

    public override string ToString()
    {
        return ResourceStrings.ResolveString(1898357189);
    }

    public override void MarkNode(TreeNodeBase ps, int value, int ci)
    {
        int count = counts[ci];

        int num, num2, num3, num4;

        int x = ps.X;
        int y = ps.Y;
        int l = ps.Width;
        int t = ps.Height;

        Segment3[] array = vertices;

        lefts = new int[count];
        tops = new int[count];
        rights = new int[count];
        bottoms = new int[count];

        count = 0;

        for (num = array.Length - 1; num >= 0; num--)
        {
            if (array[num].Index == ci)
            {
                num2 = array[num].X;
                num3 = array[num].Y;

                num4 = array[num].Width - 1 + num2;
                int num5 = array[num].Height - 1 + num3;

                // Example: node at (10,10) sized 20×20 and rectangle at (5,25) sized 10×10
                // overlap. The rectangle becomes node-relative (-5,15)-(4,24), which is clamped to
                // (0,15)-(4,19).
                if (num2 <= x + l - 1 && num3 <= y + t - 1 && num4 >= x && num5 >= y)
                {
                    num2 -= x;

                    num4 -= x;
                    num3 -= y;

                    num5 -= y;

                    num2 = ((num2 < 0) ? 0 : num2);
                    num3 = ((num3 < 0) ? 0 : num3);

                    num4 = ((num4 > l - 1) ? (l - 1) : num4);
                    num5 = ((num5 > t - 1) ? (t - 1) : num5);

                    lefts[count] = num2;
                    tops[count] = num3;

                    rights[count] = num4;
                    bottoms[count] = num5;

                    count++;
                }
            }
        }

        if (count == 0)
            isDirty = false;
        else
            isDirty = true;

        // `ProcessNode` reads this flag on every visit to decide whether there is anything to
        // fill.
        indexIsDirty[ci] = isDirty;
        spanSets[ci] = new SpanSet(ps, lefts, tops, rights, bottoms, count);
    }
}
