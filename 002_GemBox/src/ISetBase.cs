/*
 * Composite node that keeps its children in an ordered list, plus a separate hash set. The count,
 * indexer and enumeration all use the list. GetChildSet exposes the set, which is a distinct
 * collection maintained by callers. __n8fe1bceac4d98520e59c7bfe passes the call to each child in
 * list order, recursing through nested sets.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal abstract class ISetBase : CopyResult, IEnumerable<CopyResult>, System.Collections.IEnumerable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<CopyResult> children = new();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly HashSet<CopyResult> childSet = new();
    
    protected ISetBase() {
    }

    public int GetChildCount() => GetChildren().Count;
    
    protected List<CopyResult> GetChildren() => children;
    
    [IndexerName("bqxc")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public CopyResult this[int index] {
        get => GetChildren()[index];
        // Replaces the list entry only; the child set is left as it was.
        set => GetChildren()[index] = value;
    }

    public HashSet<CopyResult> GetChildSet() => childSet;
    
    public virtual bool IsLeaf() => false;

    public abstract CopyResult GetParent();

    public virtual void __n8fe1bceac4d98520e59c7bfe() {
        // Enumerates the child list, so changing the list during the call makes the List
        // enumerator throw.
        foreach (CopyResult item in this) {
            item.__n8fe1bceac4d98520e59c7bfe();
        }
    }

    public System.Collections.Generic.IEnumerator<CopyResult> GetEnumerator() => GetChildren().GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}
