/*
 * A node covering an integer rectangle, with four child links and a flag that FindLeaf uses to
 * decide whether to keep descending.
 */
using System;

internal abstract class QuadTreeNode2
{
	protected internal QuadTreeNode2 TopLeft;
	protected internal QuadTreeNode2 TopRight;
	protected internal QuadTreeNode2 BottomLeft;
	protected internal QuadTreeNode2 BottomRight;
	protected internal bool IsLeaf;

	public int X;
	public int Y;
	public int Width;
	public int Height;

	public QuadTreeNode2(int x, int y, int width, int height)
	{
		X = x;
		Y = y;
		Width = width;
		Height = height;
	}

	public virtual QuadTreeNode2 FindLeaf(int x, int y)
	{
		// The bounds are half-open: X and Y are inside, while X + Width and Y + Height are outside
		// and throw.
		if (x < X || y < Y || x >= X + Width || y >= Y + Height)
			throw new ArgumentException();

		QuadTreeNode2 node = this;
		// The loop keeps descending while IsLeaf is set. Each step reads BottomRight's X and Y as
		// the split point, so that child must be present at every node the loop visits.
		while (node.IsLeaf)
		{
			QuadTreeNode2 center = node.BottomRight;
			if (x < center.X)
			{
				if (y < center.Y)
					node = node.TopLeft;
				else
					node = node.TopRight;
			}
			else if (y < center.Y)
				node = node.BottomLeft;
			else
				node = node.BottomRight;
		}

		return node;
	}
}
