/*
 * Node that enumerates IHierarchyNode items, with depth, indexing, normalization and duplication.
 */
using System.Collections.Generic;

internal interface IHierarchyNode : System.Collections.Generic.IEnumerable<IHierarchyNode>, System.Collections.IEnumerable
{
    /// <summary>
    /// Returns a HashSet, so duplicate nodes collapse into one.
    /// </summary>
    HashSet<IHierarchyNode> CollectConnected();
    bool HasChildren();
    int GetDepth();

    IHierarchyNode this[int index] { get; set; }

    void Normalize();
    IHierarchyNode Duplicate();
}
