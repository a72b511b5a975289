/*
 * One node of a quadtree that divides a rectangular area into quadrants, with subclasses supplying
 * the parent and child links. InitializeChildren splits the node's size and extent among its four
 * children and sets their depth, level, order and code. FindLeaf descends by position, NextLeaf
 * and FindNeighbor walk between leaves through parent links, and FindNode moves by level before
 * picking a child. The constructor applies Transform once per level.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal abstract class QuadTreeNode
{
	public bool HasChildren;
	/// <summary>
	/// Position under the parent, matching the child getters: 0 top-left, 1 top-right, 2
	/// bottom-left, 3 bottom-right.
	/// </summary>
	public int quadrant;
	public int depth;
	public int level;
	public ElementState Data;
	public int nodeOrder;
	/// <summary>
	/// A child's code is the parent's code shifted left two bits plus its quadrant, so child 3 of a
	/// node with code 1 has code 7.
	/// </summary>
	public int code;
	public int sizeX;
	public int sizeY;
	public int x;
	public int y;
	public int width;
	public int height;
	public int padding1;
	public int padding2;
	public abstract QuadTreeNode GetParent();
	public abstract QuadTreeNode GetTopLeft();
	public abstract QuadTreeNode GetTopRight();
	public abstract QuadTreeNode GetBottomLeft();
	public abstract QuadTreeNode GetBottomRight();
	public abstract ControlPoint GetFirstFilter();
	public abstract ControlPoint GetLastFilter();
	protected internal abstract QuadTreeNode Transform(ControlPoint minimum, ControlPoint maximum);
	public QuadTreeNode()
	{
	}
	public QuadTreeNode(int width, int height, int sizeX, int sizeY, int level, ControlPoint[] minTable, ControlPoint[] maxTable)
	{
		this.width = width;
		this.height = height;
		this.sizeX = sizeX;
		this.sizeY = sizeY;
		this.level = level;
		QuadTreeNode node = this;
		for (int i = 0; i < level; i++)
		{
			// Each step uses table entry level-1, clamped to the last entry when the level is
			// larger than the table. Level 5 with a three-entry table uses index 2.
			int minIndex = ((node.level > minTable.Length) ? (minTable.Length - 1) : (node.level - 1));
			int maxIndex = ((node.level > maxTable.Length) ? (maxTable.Length - 1) : (node.level - 1));
			node = node.Transform(minTable[minIndex], maxTable[maxIndex]);
		}
	}
	public virtual QuadTreeNode FindNeighbor()
	{
		// A depth-0 node has no neighbor. Otherwise the walk climbs to the first parent at a
		// different level, takes its top-right child and descends through top-left children to a
		// leaf. It returns null if no such parent exists.
		if (depth == 0)
		{
			return null;
		}
		QuadTreeNode node = this;
		do
		{
			node = node.GetParent();
			if (node == null)
			{
				return null;
			}
		}
		while (node.level == level);
		node = node.GetTopRight();
		while (node.HasChildren)
		{
			node = node.GetTopLeft();
		}
		return node;
	}
	protected internal virtual void InitializeChildren()
	{
		QuadTreeNode topLeft = GetTopLeft();
		QuadTreeNode topRight = GetTopRight();
		QuadTreeNode bottomLeft = GetBottomLeft();
		QuadTreeNode bottomRight = GetBottomRight();
		topLeft.depth = depth + 1;
		// The top-left child takes the rounded-up half and the others take the rest. With sizeX 5
		// and width 9, top-left gets sizeX 3 and width 4, and top-right gets sizeX 2 and width 5.
		topLeft.sizeX = (sizeX + 1) >> 1;
		topLeft.sizeY = (sizeY + 1) >> 1;
		topLeft.x = x;
		topLeft.y = y;
		topLeft.width = ((sizeX + width + 1) >> 1) - topLeft.sizeX;
		topLeft.height = ((sizeY + height + 1) >> 1) - topLeft.sizeY;
		// Only the top-left child of a quadrant-0 node drops a level. All other children keep the
		// parent's level.
		topLeft.level = ((quadrant == 0) ? (level - 1) : level);
		// nodeOrder is the parent's value for top-left, plus 1 for top-right and bottom-left, and
		// plus 2 for bottom-right.
		topLeft.nodeOrder = nodeOrder;
		topLeft.code = code << 2;
		topRight.quadrant = 1;
		topRight.depth = topLeft.depth;
		topRight.sizeX = sizeX >> 1;
		topRight.sizeY = topLeft.sizeY;
		topRight.x = x + topLeft.width;
		topRight.y = y;
		topRight.width = ((sizeX + width) >> 1) - topRight.sizeX;
		topRight.height = topLeft.height;
		topRight.level = level;
		topRight.nodeOrder = nodeOrder + 1;
		topRight.code = (code << 2) + 1;
		bottomLeft.quadrant = 2;
		bottomLeft.depth = topLeft.depth;
		bottomLeft.sizeX = topLeft.sizeX;
		bottomLeft.sizeY = sizeY >> 1;
		bottomLeft.x = x;
		bottomLeft.y = y + topLeft.height;
		bottomLeft.width = topLeft.width;
		bottomLeft.height = ((sizeY + height) >> 1) - bottomLeft.sizeY;
		bottomLeft.level = level;
		bottomLeft.nodeOrder = nodeOrder + 1;
		bottomLeft.code = (code << 2) + 2;
		bottomRight.quadrant = 3;
		bottomRight.depth = topLeft.depth;
		bottomRight.sizeX = topRight.sizeX;
		bottomRight.sizeY = bottomLeft.sizeY;
		bottomRight.x = topRight.x;
		bottomRight.y = bottomLeft.y;
		bottomRight.width = topRight.width;
		bottomRight.height = bottomLeft.height;
		bottomRight.level = level;
		bottomRight.nodeOrder = nodeOrder + 2;
		bottomRight.code = (code << 2) + 3;
	}
	public virtual QuadTreeNode NextLeaf()
	{
		// Calling this on a node that has children throws ArgumentException.
		if (HasChildren)
		{
			throw new ArgumentException();
		}
		switch (quadrant)
		{
		// From top-left, the result is the parent's top-right child itself, with no descent. If
		// there is no parent, or the parent is at another level, the walk ends with null.
		case 0:
		{
			QuadTreeNode parent = GetParent();
			if (parent == null || parent.level != level)
			{
				return null;
			}
			return parent.GetTopRight();
		}
		case 1:
			return GetParent().GetBottomLeft();
		case 2:
			return GetParent().GetBottomRight();
		// From bottom-right, the walk climbs while nodes are bottom-right children. It then takes
		// the next sibling of the first ancestor that is not one and descends through top-left
		// children to a leaf.
		case 3:
		{
			QuadTreeNode node = this;
			while (node.quadrant == 3)
			{
				node = node.GetParent();
			}
			QuadTreeNode next;
			switch (node.quadrant)
			{
			case 0:
				next = node.GetParent();
				if (next == null || next.level != level)
				{
					return null;
				}
				next = next.GetTopRight();
				break;
			case 1:
				next = node.GetParent().GetBottomLeft();
				break;
			case 2:
				next = node.GetParent().GetBottomRight();
				break;
			default:
				throw new System.InvalidOperationException(StringTable.GetLabel(-535653011));
			}
			while (next.HasChildren)
			{
				next = next.GetTopLeft();
			}
			return next;
		}
		default:
			throw new System.InvalidOperationException(StringTable.GetLabel(-535653011));
		}
	}
	public virtual QuadTreeNode FindNode(int q, int r)
	{
		QuadTreeNode node = this;
		// q must lie between 0 and this node's level, or ArgumentException is thrown.
		if (q > node.level || q < 0)
		{
			throw new ArgumentException(StringTable.GetLabel(-535653246));
		}
		if (q == node.level && r == node.code)
		{
			return node;
		}
		// A node with a non-zero code starts from its parent. The walk then descends through
		// top-left children while its level is above q and climbs while it is below. r chooses a
		// child, and 0 or any value outside 1 to 3 returns the node reached.
		if (node.code != 0)
		{
			node = node.GetParent();
		}
		while (node.level > q)
		{
			node = node.GetTopLeft();
		}
		while (node.level < q)
		{
			node = node.GetParent();
		}
		switch (r)
		{
		case 0:
			break;
		case 1:
			return node.GetTopRight();
		case 2:
			return node.GetBottomLeft();
		case 3:
			return node.GetBottomRight();
		}
		return node;
	}
	public virtual QuadTreeNode FindLeaf(int x, int y)
	{
		// The point must lie in this node's area with the right and bottom edges excluded, or
		// ArgumentException is thrown.
		if (x < this.x || y < this.y || x >= this.x + width || y >= this.y + height)
		{
			throw new ArgumentException();
		}
		QuadTreeNode node = this;
		while (node.HasChildren)
		{
			// The bottom-right child's origin is the split point, so comparing x and y against it
			// selects the child to descend into.
			QuadTreeNode corner = node.GetBottomRight();
			if (x < corner.x)
			{
				if (y < corner.y)
				{
					node = node.GetTopLeft();
				}
				else
				{
					node = node.GetBottomLeft();
				}
			}
			else if (y < corner.y)
			{
				node = node.GetTopRight();
			}
			else
			{
				node = node.GetBottomRight();
			}
		}
		return node;
	}
	public override string ToString()
	{
		return "TileOrImageGroupExtent (" + width + ", " + height + ")\tTileOrImageExtent (" + x + ", " + y + ")\tTileExtent (" + sizeX + ", " + sizeY + ")\tIndex " + code + ", Level " + quadrant + ", Is Tile Group: " + HasChildren + ", GroupLevel " + depth + ", Image Level " + level + StringTable.GetLabel(-535653324) + padding1 + StringTable.GetLabel(-535653339) + padding2 + "\nTile Data Location" + Data;
	}
}
