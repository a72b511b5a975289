/*
 * Tree node carrying a point list, with a recursive length total over its subtree.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.CompilerServices;
internal class TreeNode4 : TreeNode2 {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PointList3 value;
    public TreeNode4(TreeNode2 parent = null) : base(parent) {
    }
    public PointList3 GetValue() {
        return value;
    }
    private void SetValue(PointList3 points) {
        value = points;
    }
    /// <summary>
    /// The new child gets this node as parent and is appended to Children. Both index accessors
    /// cast children back to TreeNode4.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal override TreeNode2 CreateChild(PointList3 points) {
        TreeNode2 child = new TreeNode4(this);
        (child as TreeNode4).SetValue(points);
        Children.Add(child);
        return child;
    }
    /// <summary>
    /// Out-of-range indices throw InvalidOperationException rather than an argument exception;
    /// GetChildAt below behaves the same.
    /// </summary>
    [IndexerName("ChildNode")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public new TreeNode4 this[int index] {
        get {
            if (index < 0 || index >= Children.Count) {
                throw new InvalidOperationException();
            }
            return (TreeNode4)Children[index];
        }
    }
    public TreeNode4 GetChildAt(int index) {
        if (index < 0 || index >= Children.Count) {
            throw new InvalidOperationException();
        }
        return (TreeNode4)Children[index];
    }
    /// <summary>
    /// Adds this node's own length, which is 0 when it has no points, to the recursively computed
    /// totals of every child subtree.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public double GetTotalLength() {
        double length = GetValue() == null ? 0 : PointListMetrics.GetLength(GetValue());
        foreach (TreeNode4 child in Children) {
            length += child.GetTotalLength();
        }
        return length;
    }
}
