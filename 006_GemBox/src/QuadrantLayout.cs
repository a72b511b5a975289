/*
 * Builds a tree of layouts that carry count rectangles as four parallel coordinate arrays. When
 * the node's bbmh is set, each rectangle is mapped into a low and a high coordinate set on each
 * axis, using the node's bbmo and bbmp parity and the start and end offsets of its two trees. Four
 * child layouts are then built from the matching child nodes, and each recurses the same way.
 * Children on the same side share array instances, so a change through one child's arrays shows in
 * its sibling's.
 */
using GemBox.Document;

internal sealed class QuadrantLayout : hsy
{
    public int[] X0s, Y0s, X1s, Y1s;

    public QuadrantLayout(TreeNodeBase node, int[] x0s, int[] y0s, int[] x1s, int[] y1s, int count)
        : base(node.bbmq, node.bbmr, node.bbms, node.bbmt)
    {
        X0s = x0s;
        Y0s = y0s;
        X1s = x1s;
        Y1s = y1s;

        if (node.bbmh)
        {
            bsnj = true;
            var xParity = node.bbmo % 2;
            var yParity = node.bbmp % 2;
            var xTree = node.__n2cf237d28ebc1b2f62375c90();
            var yTree = node.__n74b11aa0992547f5fb676ca6();
            var xLowStart = xTree.__nc14ff7418e37e64cabd352fe();
            var xHighStart = xTree.__na1c2b517bc9adf1efcd98da3();
            var xLowEnd = xTree.__n124671b6c658850bff9b3685();
            var xHighEnd = xTree.__n80df706cc28f2ab26484899a();
            var yLowStart = yTree.__nc14ff7418e37e64cabd352fe();
            var yHighStart = yTree.__na1c2b517bc9adf1efcd98da3();
            var yLowEnd = yTree.__n124671b6c658850bff9b3685();
            var yHighEnd = yTree.__n80df706cc28f2ab26484899a();
            var lowX0 = new int[count];
            var lowY0 = new int[count];
            var lowX1 = new int[count];
            var lowY1 = new int[count];
            var highX0 = new int[count];
            var highY0 = new int[count];
            var highX1 = new int[count];
            var highY1 = new int[count];

            // Each index is computed independently, so the backward order does not affect results.
            // Example with parity 0 and start offsets 0: an x0 of 5 gives low (5 + 1) / 2 = 3 and
            // high 5 / 2 = 2; with parity 1 the +1 moves to the high side. Integer division
            // truncates toward zero, so negative sums round up rather than down.
            for (var index = count - 1; index >= 0; index--)
            {
                var value = x0s[index];

                if (xParity == 0)
                {
                    lowX0[index] = (value + 1 - xLowStart) / 2;
                    highX0[index] = (value - xHighStart) / 2;
                }
                else
                {
                    lowX0[index] = (value - xLowStart) / 2;
                    highX0[index] = (value + 1 - xHighStart) / 2;
                }

                value = y0s[index];

                if (yParity == 0)
                {
                    lowY0[index] = (value + 1 - yLowStart) / 2;
                    highY0[index] = (value - yHighStart) / 2;
                }
                else
                {
                    lowY0[index] = (value - yLowStart) / 2;
                    highY0[index] = (value + 1 - yHighStart) / 2;
                }

                // End coordinates take the opposite adjustment: with parity 0 the high side
                // subtracts 1 before adding its end offset.
                value = x1s[index];

                if (xParity == 0)
                {
                    lowX1[index] = (value + xLowEnd) / 2;
                    highX1[index] = (value - 1 + xHighEnd) / 2;
                }
                else
                {
                    lowX1[index] = (value - 1 + xLowEnd) / 2;
                    highX1[index] = (value + xHighEnd) / 2;
                }

                value = y1s[index];

                if (yParity == 0)
                {
                    lowY1[index] = (value + yLowEnd) / 2;
                    highY1[index] = (value - 1 + yHighEnd) / 2;
                }
                else
                {
                    lowY1[index] = (value - 1 + yLowEnd) / 2;
                    highY1[index] = (value + yHighEnd) / 2;
                }
            }

            // bsni takes high X and high Y, bsng low X with high Y, bsnh high X with low Y, and
            // bsnf low on both.
            bsni = new QuadrantLayout(node.__n9695bf4959d8d3d75d600531(), highX0, highY0, highX1, highY1, count);
            bsng = new QuadrantLayout(node.__n905a3730bf68c9281734947f(), lowX0, highY0, lowX1, highY1, count);
            bsnh = new QuadrantLayout(node.__n23afaf9111c65295036262ea(), highX0, lowY0, highX1, lowY1, count);
            bsnf = new QuadrantLayout(node.__ndbde82d65c548e709dfa9e32(), lowX0, lowY0, lowX1, lowY1, count);
        }
    }
}
