/*
 * Defines a red-black tree node: accessors for children, parent and color, derived grandparent,
 * sibling and uncle for rebalancing, IComparable ordering, and AssignValueTo for copying values
 * between nodes.
 */
using System;

internal interface DirectoryEntry : IComparable
{
	DirectoryEntry GetLeft();

	void SetLeft(DirectoryEntry value);

	DirectoryEntry GetRight();

	void SetRight(DirectoryEntry value);

	NodeColor GetNodeColor();

	void SetNodeColor(NodeColor value);

	DirectoryEntry GetParent();

	void SetParent(DirectoryEntry value);

	DirectoryEntry GetGrandparent();

	DirectoryEntry GetSibling();

	DirectoryEntry GetUncle();

	void AssignValueTo(DirectoryEntry other);
}
