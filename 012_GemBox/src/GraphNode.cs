/*
 * Declares a node that enumerates and indexes other GraphNode values, reports its depth and
 * descendants, and can be cloned.
 */
using System.Collections;
using System.Collections.Generic;

internal interface GraphNode : IEnumerable<GraphNode>, IEnumerable
{
    HashSet<GraphNode> GetDescendants();
    bool IsLeaf();
    int GetDepth();

    GraphNode this[int index] { get; set; }

    void Reset();
    GraphNode Clone();
}
