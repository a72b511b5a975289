/*
 * A quadtree node with integer bounds and four child links. FindLeaf starts at this node and walks
 * down through split nodes until it reaches an unsplit leaf that contains a given point.
 */
using System;

internal abstract class QuadTreeNode2
{
    protected internal QuadTreeNode2 topLeft;
    protected internal QuadTreeNode2 topRight;
    protected internal QuadTreeNode2 bottomLeft;
    protected internal QuadTreeNode2 bottomRight;
    protected internal bool isSplit;

    public int X;
    public int Y;
    public int Width;
    public int Height;

    public QuadTreeNode2(int x, int y, int width, int height)
    {
        this.X = x;
        this.Y = y;
        this.Width = width;
        this.Height = height;
    }

    public virtual QuadTreeNode2 FindLeaf(int x, int y)
    {
        // Bounds are half-open: a node at X 0 with Width 100 accepts x from 0 to 99.
        if ((x < X) || (y < Y)
            || (x >= (X + Width))
            || (y >= (Y + Height)))
        {
            throw new ArgumentException();
        }

        var node = this;
        // Every split node must have all four children set, or the walk dereferences a null child.
        while (node.isSplit)
        {
            // The origin of the bottomRight child serves as the split point for both axes.
            var midpointNode = node.bottomRight;

            // Example: in a 100 by 100 node split at (50, 50), the point (30, 70) has x below and
            // y at or above the split, so the walk moves to topRight.
            if (x < midpointNode.X)
            {
                if (y < midpointNode.Y)
                {
                    node = node.topLeft;
                }
                else
                {
                    node = node.topRight;
                }
            }
            else
            {
                if (y < midpointNode.Y)
                {
                    node = node.bottomLeft;
                }
                else
                {
                    node = node.bottomRight;
                }
            }
        }

        return node;
    }
}
