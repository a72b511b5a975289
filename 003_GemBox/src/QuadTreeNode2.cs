/*
 * Base for a quadtree over an integer grid whose split nodes hold four children.
 */
using System;

internal abstract class QuadTreeNode2
{
	public int X;

	public int Y;

	public int Width;

	public int Height;

	protected internal QuadTreeNode2 NorthWest;

	protected internal QuadTreeNode2 NorthEast;

	protected internal QuadTreeNode2 SouthWest;

	protected internal QuadTreeNode2 SouthEast;

	protected internal bool IsSplit;

	public QuadTreeNode2(int x, int y, int width, int height)
	{
		X = x;
		Y = y;
		Width = width;
		Height = height;
	}

	public virtual QuadTreeNode2 FindLeaf(int x, int y)
	{
		// Points outside the half-open box from (X, Y) to (X + Width, Y + Height) throw
		// ArgumentException.
		if (x < X || y < Y || x >= X + Width || y >= Y + Height)
		{
			throw new ArgumentException();
		}
		QuadTreeNode2 node = this;
		while (node.IsSplit)
		{
			// The SouthEast child's origin is the split point: x and y below it select NorthWest,
			// only x below selects NorthEast, only y below selects SouthWest, neither selects
			// SouthEast.
			QuadTreeNode2 pivot = node.SouthEast;
			if (x < pivot.X)
			{
				if (y < pivot.Y)
				{
					node = node.NorthWest;
				}
				else
				{
					node = node.NorthEast;
				}
			}
			else if (y < pivot.Y)
			{
				node = node.SouthWest;
			}
			else
			{
				node = node.SouthEast;
			}
		}
		return node;
	}
}
