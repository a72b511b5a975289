/*
 * Base for container PDF values that form a tree: direct nodes are linked to their container
 * through Parent, while indirect objects act as shared references whose Parent is set to the
 * owning dictionary found by walking up the tree. Subclasses supply entries through
 * EnumerateEntries and copies through CloneCore. The shared helpers build on these to walk
 * children, detect edits, spread read-only locks, collect reachable indirect objects and clone
 * subtrees. Edits are counted in depth, which IncrementDepth bumps unless a deferral scope is
 * open; the same scope also suspends the read-only check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal abstract class DataNode2 : PdfValue
{
    /// <summary>
    /// The depth counter is nonzero once the node has been edited; IsDirty treats any nonzero value
    /// as a change, and ResetDepth clears it.
    /// </summary>
    internal int GetDepth() => depth;

    void SetDepth(int value) => depth = value;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool deferring;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    CopyDepth lockDepth;
    int depth;

    private protected abstract IEnumerator<PdfValue> EnumerateEntries(bool includeAll);

    private protected abstract DataNode2 CloneCore(Func<IndirectObject, PdfValue> mapper);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal virtual DataNode2 Parent { get; private protected set; }

    [SpecialName]
    internal override sealed bool IsScalar() => false;

    [SpecialName]
    internal override sealed bool IsNode() => true;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsReadOnly => (int)lockDepth != 0;

    /// <summary>
    /// Null when there is no parent or when the parent is a direct node.
    /// </summary>
    public IndirectObject ParentObject => Parent is { } parent && parent.IsIndirect() ? (IndirectObject)parent : null;

    /// <summary>
    /// Unlike ParentObject this casts without checking, so callers must already know the parent is
    /// indirect, for example through HasParentObject.
    /// </summary>
    internal IndirectObject GetParentObject() => (IndirectObject)Parent;

    internal bool HasParentObject() => Parent is { } parent && parent.IsIndirect();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfDictionary OwningDictionary
    {
        get
        {
            for (var node = this; node is not null;)
            {
                switch (node.GetObjectKind())
                {
                    case ValueKind.Dictionary:
                        var dictionary = (PdfDictionary)node;
                        
                        if (dictionary.Context?.IsOwner() ?? false)
                        {
                            return dictionary;
                        }

                        node = node.Parent;
                        break;

                    case ValueKind.IndirectObject:
                        return node.Parent is { } parent && parent.GetObjectKind() == ValueKind.Dictionary ? (PdfDictionary)parent : null;

                    default:
                        node = node.Parent;
                        break;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Nearest indirect object at or above this node, or null; this node itself is checked first.
    /// </summary>
    internal IndirectObject FindIndirectObject()
    {
        for (var node = this; node is not null; node = node.Parent)
        {
            if (node.GetObjectKind() == ValueKind.IndirectObject)
            {
                return (IndirectObject)node;
            }
        }

        return null;
    }

    /// <summary>
    /// Changed if this node's depth is nonzero, if it is a stream whose dictionary context is
    /// modified, or if any direct child is itself dirty. Indirect children are not searched and
    /// count only when detached, so an edit inside a referenced object does not mark this node.
    /// </summary>
    internal bool IsDirty()
    {
        if (GetDepth() != 0)
        {
            return true;
        }

        if (GetObjectKind() == ValueKind.Stream)
        {
            if (((PdfStream)this).GetDictionary().Context?.IsModified() ?? false)
            {
                return true;
            }
        }

        foreach (var child in EnumerateChildren(false))
        {
            if (child.IsIndirect())
            {
                if (((IndirectObject)child).IsDetached())
                {
                    return true;
                }
            }
            else if (child.IsDirty())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Skipped while a deferral scope is open, so changes made in a batch leave the counter as it
    /// was.
    /// </summary>
    private protected void IncrementDepth()
    {
        if (!deferring)
        {
            var next = GetDepth() + 1;
            SetDepth(next);
        }
    }

    /// <summary>
    /// Meant for a using statement: disposing the returned scope clears the flag. The flag is a
    /// single bool, not a count.
    /// </summary>
    internal DeferralScope BeginDeferral()
    {
        deferring = true;
        return new(this);
    }

    internal void ResetDepth() => SetDepth(0);

    /// <summary>
    /// Bypassed while deferring, so a locked node can still be filled in inside a deferral scope.
    /// </summary>
    private protected void ThrowIfReadOnly()
    {
        if (!deferring && (int)lockDepth is not 0)
        {
            throw new InvalidOperationException("The object is readonly.");
        }
    }

    /// <summary>
    /// Rejects null and self-insertion. A direct node is accepted only if it has no parent yet, so
    /// a direct subtree is never shared between containers, while indirect objects may appear in
    /// many places. Accepted nodes then have their indirect leaves claimed by this node's owning
    /// dictionary.
    /// </summary>
    private protected virtual void ValidateValue([NotNull] PdfValue value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("a", "A PDF object must not be a null reference.");
        }
        if (value == this)
        {
            throw new ArgumentException("A PDF object is already owned by the document.", "a");
        }
        if (value.IsNode())
        {
            var node = (DataNode2)value;
            if (value.IsDirect() && node.Parent is not null)
            {
                throw new ArgumentException("A PDF object is already owned by the document.", "a");
            }
            AssignDictionaryOwner(node);
        }
    }

    /// <summary>
    /// Every indirect object reachable from node through direct nodes is claimed for this node's
    /// OwningDictionary: an unowned one gets it as Parent, and one already owned by a different
    /// dictionary causes an exception. Nothing happens when no owning dictionary is found.
    /// </summary>
    internal void AssignDictionaryOwner(DataNode2 node)
    {
        var owner = OwningDictionary;
        if (owner is not null)
        {
            foreach (var leaf in node.EnumerateLeafValues())
            {
                if (leaf.Parent is null)
                {
                    leaf.Parent = owner;
                }
                else if (leaf.Parent != owner)
                {
                    throw new ArgumentException("A PDF object is already owned by another document.", "a");
                }
            }
        }
    }

    /// <summary>
    /// Only direct nodes get their Parent linked; indirect objects keep the owner set by
    /// AssignDictionaryOwner.
    /// </summary>
    private protected void AttachTo(PdfValue value)
    {
        if (value.IsNode() && value.IsDirect())
        {
            AttachTo((DataNode2)value);
        }
    }

    void AttachTo(DataNode2 node) => node.Parent = this;

    private protected void DetachFrom(PdfValue value)
    {
        if (value.IsNode() && value.IsDirect())
        {
            DetachFrom((DataNode2)value);
        }
    }

    void DetachFrom(DataNode2 node) => node.Parent = null;

    /// <summary>
    /// Levels only rise, except that None clears a Shallow lock; a Deep lock is never lowered. Deep
    /// also locks every child (includeAll true) recursively, and the recursion stops at nodes
    /// already Deep, which ends it even when children loop back through indirect objects.
    /// </summary>
    void SetLock(CopyDepth level)
    {
        switch (level)
        {
            case CopyDepth.None:
                {
                    if (lockDepth is CopyDepth.Shallow)
                    {
                        lockDepth = level;
                    }

                    break;
                }

            case CopyDepth.Shallow:
                {
                    if (lockDepth is not CopyDepth.Deep)
                    {
                        lockDepth = level;
                    }

                    break;
                }

            case CopyDepth.Deep:
                {
                    if (lockDepth is not CopyDepth.Deep)
                    {
                        lockDepth = level;

                        foreach (var child in EnumerateChildren(true))
                        {
                            child.SetLock(level);
                        }
                    }

                    break;
                }
        }
    }

    internal void LockDeep() => SetLock(CopyDepth.Deep);

    internal void LockShallow() => SetLock(CopyDepth.Shallow);

    /// <summary>
    /// Shallow-locks this node and every direct descendant, stopping at indirect objects.
    /// </summary>
    internal void LockChildrenShallow()
    {
        foreach (var node in EnumerateDirectDescendants())
        {
            node.SetLock(CopyDepth.Shallow);
        }
    }

    /// <summary>
    /// Clears Shallow locks on this node and its direct descendants; Deep-locked nodes stay
    /// read-only because SetLock(None) leaves Deep unchanged.
    /// </summary>
    internal void UnlockChildren()
    {
        foreach (var node in EnumerateDirectDescendants())
        {
            node.SetLock(CopyDepth.None);
        }
    }

    internal void ClearChildLocks()
    {
        foreach (var node in EnumerateDirectDescendants())
        {
            node.SetLock(CopyDepth.None);
        }
    }

    internal void ResetChildDepths()
    {
        foreach (var node in EnumerateDirectDescendants())
        {
            node.ResetDepth();
        }
    }

    /// <summary>
    /// True when a string value sits anywhere in this node's direct subtree; indirect entries are
    /// not followed.
    /// </summary>
    internal bool ContainsTextValue()
    {
        using var entries = EnumerateEntries(false);
        while (entries.MoveNext())
        {
            var entry = entries.Current;
            if (entry.IsDirect())
            {
                if (!entry.IsNode())
                {
                    if (entry.GetObjectKind() == ValueKind.String)
                    {
                        return true;
                    }
                }

                else if (((DataNode2)entry).ContainsTextValue())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Collects this node and everything reachable from it, breadth-first. The set records each
    /// indirect object once, so a shared or cyclic reference is expanded only the first time it is
    /// met.
    /// </summary>
    internal OwnedItemSet CreateTraversal(bool includeAll)
    {
        OwnedItemSet set = new() { pendingQueue = new() };
        Traverse(set, includeAll);
        return set;
    }

    internal void Traverse(OwnedItemSet set, bool includeAll)
    {
        // An indirect root already in the set is not enqueued again, but anything already queued
        // is still processed.
        if (IsDirect() || set.TryAdd((IndirectObject)this))
        {
            set.pendingQueue.Enqueue(this);
        }
        
        ProcessQueue(set, includeAll, set.pendingQueue);
    }

    static void ProcessQueue(OwnedItemSet set, bool includeAll, Queue<DataNode2> queue)
    {
        while (queue.Count > 0)
        {
            // Direct children are always queued; an indirect child is queued only when TryAdd
            // reports it as new.
            foreach (var child in queue.Dequeue().EnumerateChildren(includeAll))
            {
                if (child.IsDirect() || set.TryAdd((IndirectObject)child))
                {
                    queue.Enqueue(child);
                }
            }
        }
    }

    /// <summary>
    /// Returns a node that may be edited in place of this one. Indirect and parentless nodes come
    /// back as is, and a direct node under an indirect object returns that indirect object. Under a
    /// read-only direct parent, or when forceCopy is set, the result is a clone that still refers
    /// to the same indirect objects; otherwise the parent supplies the editable child.
    /// </summary>
    internal DataNode2 GetEditableVersion(bool forceCopy)
    {
        if (IsIndirect())
        {
            return this;
        }

        if (Parent is not { } parent)
        {
            return this;
        }

        return parent.IsIndirect()
            ? parent
            : parent.IsReadOnly || forceCopy
                ? Clone(true)
                : ((ObjectSource)parent).GetEditableChild(this);
    }

    /// <summary>
    /// Reference identity: two nodes with equal entries are still different objects and different
    /// keys.
    /// </summary>
    public sealed override bool Equals(object other) => ReferenceEquals(this, other);

    public sealed override int GetHashCode() => base.GetHashCode();

    private protected DataNode2() { }

    /// <summary>
    /// Builds a mapper that deep-copies indirect objects, one copy per source. The copy is stored
    /// before InitializeMapped runs, so a reference back to a source still being copied resolves to
    /// its copy instead of recursing forever, and references shared in the source stay shared in
    /// the result.
    /// </summary>
    private protected static Func<IndirectObject, PdfValue> CreateMemoizer()
    {
        Dictionary<IndirectObject, PdfValue> copies = new();
        Func<IndirectObject, PdfValue> mapper = null;
        mapper = source =>
        {
            if (!copies.TryGetValue(source, out var result))
            {
                IndirectObject copy = new();
                copies.Add(source, copy);
                copy.InitializeMapped(source, mapper);

                result = copy;
            }

            return result;
        };
        return mapper;
    }

    public DataNode2 Clone(Func<IndirectObject, PdfValue> mapper) => CloneCore(mapper);

    /// <summary>
    /// With shareIndirect true, the identity mapper keeps references to the original indirect
    /// objects; otherwise a fresh memoizer copies them too.
    /// </summary>
    public DataNode2 Clone(bool shareIndirect)
    {
        return Clone(!shareIndirect ? CreateMemoizer() : static source => source);
    }

    /// <summary>
    /// Scalars pass through unchanged and direct nodes are cloned with the same mapper. Indirect
    /// objects are mapped (a null mapper keeps them) and then checked by ValidateValue against this
    /// container, which also hands them to its owning dictionary.
    /// </summary>
    private protected PdfValue MapValue(PdfValue value, Func<IndirectObject, PdfValue> mapper)
    {
        var result = value;
        if (value.IsNode())
        {
            if (value.IsDirect())
            {
                result = ((DataNode2)value).Clone(mapper);
            }
            else
            {
                result = mapper is not null ? mapper((IndirectObject)value) : value;
                ValidateValue(result);
            }
        }

        return result;
    }

    /// <summary>
    /// Pre-order: this node, then direct children recursively; indirect children and everything
    /// below them are skipped.
    /// </summary>
    IEnumerable<DataNode2> EnumerateDirectDescendants()
    {
        yield return this;

        foreach (var child in EnumerateChildren(false))
        {
            if (child.IsDirect())
            {
                foreach (var descendant in child.EnumerateDirectDescendants())
                {
                    yield return descendant;
                }
            }
        }
    }

    private protected IEnumerable<DataNode2> EnumerateChildren(bool includeAll)
    {
        using var entries = EnumerateEntries(includeAll);

        while (entries.MoveNext())
        {
            if (entries.Current.IsNode())
            {
                yield return (DataNode2)entries.Current;
            }
        }
    }

    /// <summary>
    /// Depth-first and post-order: each child is yielded after its descendants, and the starting
    /// node itself is not yielded. Indirect objects already in set are skipped along with their
    /// subtrees.
    /// </summary>
    internal IEnumerable<DataNode2> EnumerateTraversal(OwnedItemSet set, bool includeAll)
    {
        foreach (var child in EnumerateChildren(includeAll))
        {
            if (child.IsDirect() || set.TryAdd((IndirectObject)child))
            {
                foreach (var descendant in child.EnumerateTraversal(set, includeAll))
                {
                    yield return descendant;
                }

                yield return child;
            }
        }
    }

    /// <summary>
    /// Yields the indirect objects reached through direct nodes without descending into them;
    /// called on an indirect object it yields only that object.
    /// </summary>
    private protected IEnumerable<DataNode2> EnumerateLeafValues()
    {
        if (IsIndirect())
        {
            yield return this;
            yield break;
        }

        foreach (var child in EnumerateChildren(false))
        {
            foreach (var leaf in child.EnumerateLeafValues())
            {
                yield return leaf;
            }
        }
    }

    internal readonly struct DeferralScope : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly DataNode2 owner;

        public DeferralScope(DataNode2 node) => owner = node;

        public void Dispose() => owner.deferring = false;
    }
}
