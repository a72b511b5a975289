/*
 * Immutable pairing of an integer index with a PackageRelationship, both fields hidden from
 * debugger variable views.
 */
using System.Diagnostics;

internal readonly struct IndexedNode2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly int Index;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly PackageRelationship Node;

    public IndexedNode2(int index, PackageRelationship node)
    {
        this.Index = index;
        this.Node = node;
    }
}
