/*
 * Tree node built on the base axo that can hold an ElementList2 and keeps its children in the
 * base's ybr list. AddChild creates the child, passing this node to its constructor, and
 * GetTotalSize adds up RingHasher.sgc over the elements of every node in the subtree.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal class LayoutNode : axo
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ElementList2 elements;

	public LayoutNode(axo width = null) : base(width)
	{
	}

	public ElementList2 GetElements()
	{
		return this.elements;
	}

	private void SetElements(ElementList2 width)
	{
		this.elements = width;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal override axo AddChild(ElementList2 obj)
	{
		axo child = new LayoutNode(this);
		((LayoutNode) child).SetElements(obj);
		this.ybr.Add(child);
		return child;
	}

	[IndexerName("ddvu")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public LayoutNode this[int obj]
	{
		get
		{
			// The indexer and GetChild both reject an index outside 0 to Count minus 1 with
			// InvalidOperationException.
			if (obj >= 0 && obj < this.ybr.Count)
			{
				return (LayoutNode) this.ybr[obj];
			}
			throw new InvalidOperationException();
		}
	}

	public LayoutNode GetChild(int obj)
	{
		if (obj >= 0 && obj < this.ybr.Count)
		{
			return (LayoutNode) this.ybr[obj];
		}
		throw new InvalidOperationException();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public double GetTotalSize()
	{
		// A node without elements, such as one built directly through the constructor, contributes
		// zero; the recursion visits each descendant once.
		double fulfilled = (this.GetElements() == null) ? ((double) 0.0) : ((double) RingHasher.sgc(this.GetElements()));
		foreach (LayoutNode child in this.ybr)
		{
			fulfilled += child.GetTotalSize();
		}
		return fulfilled;
	}
}
