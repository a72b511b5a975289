/*
 * An abstract tree node with a parent link and a mutable list of children. Depth is found by
 * walking parent links up to the root, and the even-depth check reuses that walk. Enumeration runs
 * over a snapshot of the children. ToString on a root builds an indented text summary by recursing
 * through FormatChildren, descending only into children that have children of their own; on any
 * other node it returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal abstract class TreeNode2 : System.Collections.IEnumerable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal TreeNode2 parent;

	internal abstract TreeNode2 CreateChild(PointList3 points);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal List<TreeNode2> Children = new List<TreeNode2>();

	public TreeNode2(TreeNode2 parent = null)
	{
		this.parent = parent;
	}

	public System.Collections.IEnumerator GetEnumerator()
	{
		// The enumerator copies the list when it is created, so changing Children during a foreach
		// neither affects nor breaks the iteration.
		return new ChildEnumerator(this.Children);
	}

	public bool CheckEvenDepth()
	{
		return this.HasEvenDepth();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private int CountAncestors()
	{
		// A root gives 0, its child 1 and its grandchild 2; the cost grows with depth because
		// every call walks the whole chain.
		int child_count = 0;
		TreeNode2 node_parent = this.parent;
		while (node_parent != null)
		{
			child_count++;
			node_parent = node_parent.parent;
		}
	
		return child_count;
	}

	public int Depth()
	{
		return this.CountAncestors();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private bool HasEvenDepth()
	{
		int child_count = this.CountAncestors();
		// Depth 0 is excluded, so a root never counts as even: depths 2 and 4 give true, while 0,
		// 1 and 3 give false.
		return child_count != 0 && (child_count & 1) == 0;
	}

	public int ChildCount()
	{
		return this.Children.Count;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ClearChildren()
	{
		this.Children.Clear();
	}

	internal string FormatChildren(int level, int depth)
	{
		{
			string str_id = string.Empty;
			string str_depth = string.Empty;

			string str_children_s = ResourceStrings.ResolveString(1898437367);
			// The extra text is dropped when there is exactly one child.
			if (this.Children.Count == 1)
			{
				str_children_s = string.Empty;
			}

			// Padding an empty string produces depth * 2 spaces, so depth 3 is indented by six.
			str_depth = str_depth.PadLeft(depth * 2);
			// Even and odd depths use different format strings, so consecutive levels alternate in
			// style.
			if ((depth & 1) == 0)
			{
				str_id += string.Format(ResourceStrings.ResolveString(1898437359), str_depth, level, this.Children.Count, str_children_s);
			}
			else
			{
				str_id += string.Format(ResourceStrings.ResolveString(1898437431), str_depth, level, this.Children.Count, str_children_s);
			}

			for (int i = 0; i < this.ChildCount(); i++)
			{
				TreeNode2 child = this.Children[i];
				// Leaf children produce no output; each child that has children is formatted with
				// its index in this list as the level, one depth deeper.
				if (child.ChildCount() > 0)
				{
					str_id += child.FormatChildren(i, depth + 1);
				}
			}

			return str_id;
		}
	}


	public override string ToString()
	{
		// Only a root formats the tree, which keeps a subtree from being printed partway down.
		if (this.Depth() > 0)
		{
			return string.Empty;
		}

		string str_children_s = ResourceStrings.ResolveString(1898437367);
		if (this.Children.Count == 1)
		{
			str_children_s = string.Empty;
		}

		string str_id = string.Format(ResourceStrings.ResolveString(1898437440), this.Children.Count, str_children_s);
		for (int i = 0; i < this.ChildCount(); i++)
		{
			TreeNode2 child = this.Children[i];
			if (child.ChildCount() > 0)
			{
				// Top-level children start at depth 1, so they use the odd-depth format.
				str_id += child.FormatChildren(i, 1);
			}
		}

		return str_id + ResourceStrings.ResolveString(1898437200);
	}

	/// <summary>
	/// A non-generic enumerator over a private copy of the children; position starts at -1, before
	/// the first element.
	/// </summary>
	private sealed class ChildEnumerator : System.Collections.IEnumerator
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<TreeNode2> items;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int position = -1;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ChildEnumerator(List<TreeNode2> children_)
		{
			items = new List<TreeNode2>(children_);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool MoveNext()
		{
			position++;
			return (position < items.Count);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Reset()
		{
			position = -1;
		}

		public object Current
		{
			get
			{
				// Current throws before the first MoveNext and after MoveNext has returned false.
				if (position < 0 || position >= items.Count)
				{
					throw new InvalidOperationException();
				}

				return items[position];
			}
		}
	}
}
