/*
 * Abstract tree node that keeps its children in an ordered list and also holds a separate set of
 * referenced children. The indexer, Count, enumeration and Validate all work on the list only.
 * GetChildren returns the set, which nothing here reads or fills. Validate recurses depth-first in
 * list order. Subclasses must supply GetParent and may override IsLeaf, which defaults to false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal abstract class NodeGroup : INode2, IEnumerable<INode2>
{
    public abstract INode2 GetParent();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<INode2> children = new List<INode2>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly HashSet<INode2> referencedChildren = new HashSet<INode2>();

    protected NodeGroup()
    {
    }

    protected List<INode2> GetChildren2()
    {
        return children;
    }

    public HashSet<INode2> GetChildren()
    {
        return referencedChildren;
    }

    public virtual bool IsLeaf()
    {
        return false;
    }

    public int Count()
    {
        return GetChildren2().Count;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public INode2 this[int index]
    {
        get
        {
            return GetChildren2()[index];
        }
        set
        {
            // Replaces the entry at the index without touching the referenced set.
            GetChildren2()[index] = value;
        }
    }

    public virtual void Validate()
    {
        // Enumerates the list, so the children must not be added or removed while validation runs.
        foreach (var child in this)
        {
            child.Validate();
        }
    }

    public IEnumerator<INode2> GetEnumerator()
    {
        return GetChildren2().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
