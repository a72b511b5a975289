/*
 * Base node of a content tree, like a linked list nested inside lists. Each node sits in a parent
 * collection with previous and next links, and carries the ChildGroup at the root as its owner. A
 * node with no parent is its own owner and must be a ChildGroup. The enumerators walk the siblings
 * before or after a node, yield a group's children in place of the group, and climb to the
 * enclosing owner when a level runs out. Value changes pass through SetValue and NotifyChanged up
 * to the root group's EnterScope.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal abstract class CloneResult
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ChildGroup owner;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ContentElementCollection parent;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal CloneResult previous;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal CloneResult next;

    public abstract PageElementKind GetKind();
    private protected abstract CloneResult CreateNode(ContentElementCollection parent, AttachMode mode);
    private protected CloneResult(ContentElementCollection parent)
    {
        // A root node casts itself to ChildGroup here, so a parentless node of any other type
        // fails at construction.
        owner = parent != null ? parent.Owner.owner : (ChildGroup)this;
        this.parent = parent;
    }

    /// <summary>
    /// For a group, the new owner is set on all nested descendants depth first, before the node's
    /// own owner changes.
    /// </summary>
    internal void SetOwner(ChildGroup group)
    {
        if (group == owner) return;

        if (GetKind() == PageElementKind.Group)
            SetOwner(group, (ElementGroup)this);
        owner = group;
    }

    static void SetOwner(ChildGroup group, ElementGroup element)
    {
        using (var cursor = element.Children().GetCursor())
        {
            while (cursor.MoveNext())
            {
                var child = cursor.Current;
                if (child.GetKind() == PageElementKind.Group)
                    SetOwner(group, (ElementGroup)child);
                child.owner = group;
            }
        }
    }

    internal virtual bool IsLocked() => false;

    /// <summary>
    /// True for nodes inside a collection and for a root group, which has no parent but owns
    /// itself.
    /// </summary>
    internal bool IsAttached() => ((parent != null) || (owner == this));

    public ContentElementCollection GetParent() => parent;

    /// <summary>
    /// Sibling links wrap around: previous is hidden on the collection's first element, and next is
    /// hidden when it points back to the first element.
    /// </summary>
    public CloneResult GetPrevious() => (previous != null && this != parent.FirstElement) ? previous : null;

    public CloneResult GetNext() => (next != null && next != parent.FirstElement) ? next : null;

    internal void Detach()
    {
        parent = null;
        previous = next = null;
    }

    /// <summary>
    /// When a node has no earlier sibling, the walk climbs through parent owners until one has an
    /// earlier sibling; it ends at the top of the tree.
    /// </summary>
    internal IEnumerable<CloneResult> EnumerateBackward()
    {
        var node = this.GetPrevious();
        while (node != null)
        {
            if (node.GetKind() != PageElementKind.Group)
            {
                yield return node;
            }
            else
            {
                foreach (var child in ((ElementGroup)node).Children().EnumerateReverse())
                {
                    yield return child;
                }
            }

            while (node.GetPrevious() == null && node.parent != null)
                node = node.parent.Owner;
            node = node.GetPrevious();
        }
    }

    internal IEnumerable<CloneResult> EnumerateForward()
    {
        var node = this.GetNext();
        while (node != null)
        {
            if (node.GetKind() != PageElementKind.Group)
            {
                yield return node;
            }
            else
            {
                foreach (var child in ((ElementGroup)node).Children().EnumerateElements())
                {
                    yield return child;
                }
            }

            while (node.GetNext() == null && node.parent != null)
                node = node.parent.Owner;
            node = node.GetNext();
        }
    }

    /// <summary>
    /// Assigns and notifies only when the value differs under the default comparer, so setting an
    /// equal value marks nothing as changed.
    /// </summary>
    internal void SetValue<T>(ref T field, T value)
    {
        if (!EqualityComparer<T>.Default.Equals(field, value))
        {
            field = value;
            NotifyChanged();
        }
    }

    /// <summary>
    /// Climbs to the topmost node; only a root that owns itself, an attached group, gets
    /// EnterScope, so edits inside detached subtrees are not counted.
    /// </summary>
    internal void NotifyChanged()
    {
        var node = this;
        for (; node.parent is { } container; node = container.Owner) { }

        var group = node.owner;
        if (group == node)
            group.EnterScope();
    }

    internal CloneResult Rebind(ContentElementCollection target, AttachMode mode) => CreateNode(target, mode);
}
