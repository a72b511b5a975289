/*
 * Keeps a tree of nodes in which each node holds a parent link and a list of children, and derived
 * types supply Visit for an ExecutionContext. Depth is found by walking parent links up to the
 * root, so it costs one step per level and is never cached. ToString on a root builds a text
 * summary of the whole tree by calling FormatSubtree recursively, with one indented entry for each
 * node that has children. Non-root nodes return an empty string. Enumeration runs over a copy of
 * the children list taken when GetEnumerator is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal abstract class CostNodeBase : IEnumerable
{
    /// <summary>
    /// Gets the parent of the current node.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal CostNodeBase Parent;

    internal abstract CostNodeBase Visit(ExecutionContext context);

    /// <summary>
    /// Gets the children of the current node.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal List<CostNodeBase> Children = new List<CostNodeBase>();

    /// <summary>
    /// A null parent makes this node a root with depth 0. The constructor only sets Parent and does
    /// not add this node to the parent's Children, so callers keep the two links in step.
    /// </summary>
    public CostNodeBase(CostNodeBase parent = null)
    {
        this.Parent = parent;
    }

    /// <summary>
    /// Returns an enumerator that iterates through all children of this instance.
    /// </summary>
    /// <returns>An enumerator</returns>
    public IEnumerator GetEnumerator()
    {
        // The enumerator copies the list, so adding or removing children during a foreach does not
        // disturb an iteration already running.
        return new ChildEnumerator(Children);
    }

    public bool IsEvenDepth()
    {
        return IsEvenDepthInternal();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private int GetDepthInternal()
    {
        var count = 0;
        var current = this;

        // Counts parent links up to the root: a root gives 0, its child 1, a grandchild 2.
        while (current.Parent != null)
        {
            count++;
            current = current.Parent;
        }

        return count;
    }

    public int GetDepth()
    {
        return GetDepthInternal();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool IsEvenDepthInternal()
    {
        var level = GetDepthInternal();
        // Depth 0 is not counted as even here: the root gives false, depth 1 false, depth 2 true,
        // depth 3 false.
        return ((level != 0) && ((level & 1) == 0));
    }

    public int GetChildCount()
    {
        return Children.Count;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ClearChildren()
    {
        Children.Clear();
    }

    internal string FormatSubtree(int index, int level)
    {
        var description = string.Empty;

        var childrenText = string.Empty;

        var childrenString = StringResources.GetString(1104334390);
        // With exactly one child the extra resource text is replaced by an empty string; any other
        // count, including zero, keeps it.
        if (Children.Count == 1)
            childrenString = string.Empty;

        // PadLeft on an empty string yields level * 2 spaces, so level 3 gives an indent of six
        // spaces.
        childrenText = childrenText.PadLeft(level * 2);

        // Even and odd levels use different format strings, and both receive the indent, the
        // node's index within its parent, its child count and the extra text.
        if ((level & 1) == 0)
            description += string.Format(StringResources.GetString(1104334398), new object[] { childrenText, index, Children.Count, childrenString });
        else
            description += string.Format(StringResources.GetString(1104334454), new object[] { childrenText, index, Children.Count, childrenString });

        // Only children that have children of their own are formatted, so leaves never get an
        // entry; each child is passed its position i and level + 1.
        for (var i = 0; i < GetChildCount(); i++)
            if (Children[i].GetChildCount() > 0)
                description += Children[i].FormatSubtree(i, level + 1);

        return description;
    }

    public override string ToString()
    {
        // Only the root produces a summary.
        if (GetDepth() > 0)
            return string.Empty;

        var childrenString = StringResources.GetString(1104334390);
        if (Children.Count == 1)
            childrenString = string.Empty;

        var description = string.Format(StringResources.GetString(1104334721), Children.Count, childrenString);

        // Top-level children start at level 1, which selects the odd-level format in
        // FormatSubtree.
        for (var i = 0; i < GetChildCount(); i++)
            if (Children[i].GetChildCount() > 0)
                description += Children[i].FormatSubtree(i, 1);

        return description + StringResources.GetString(1104334481);
    }

    private sealed class ChildEnumerator : IEnumerator
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<CostNodeBase> items;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index = -1;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ChildEnumerator(List<CostNodeBase> items)
        {
            this.items = new List<CostNodeBase>(items);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool MoveNext()
        {
            this.index++;
            return this.index < this.items.Count;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Reset()
        {
            this.index = -1;
        }

        public object Current
        {
            get
            {
                // Current throws before the first MoveNext and after MoveNext has returned false,
                // because index is then -1 or equal to the count.
                if (this.index < 0 || this.index >= this.items.Count)
                {
                    throw new InvalidOperationException();
                }

                return this.items[this.index];
            }
        }
    }
}
