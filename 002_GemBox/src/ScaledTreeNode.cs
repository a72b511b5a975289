/// <summary>
/// A tree node that carries a scale and an optional extent. Children created through CreateChild
/// inherit the parent's scale, and GetTotalExtent sums the extents across the subtree.
/// </summary>
internal class ScaledTreeNode : TreeNode2
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double scale;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ColumnValueList? extent;

    public ScaledTreeNode(TreeNode2? parent = null) : base(parent)
    {
    }

    internal double GetScale()
    {
        return scale;
    }

    internal void SetScale(double value)
    {
        scale = value;
    }

    public ColumnValueList? GetExtent()
    {
        return extent;
    }

    private void SetExtent(ColumnValueList value)
    {
        extent = value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal override TreeNode2 CreateChild(PointList3 points)
    {
        var child = new ScaledTreeNode(this);
        // The child copies the parent's scale, and its extent is built from the points with the
        // factor 1/scale. A node's scale is 0 until SetScale runs, which gives an infinite factor.
        child.SetScale(GetScale());
        child.SetExtent(emd.aqxd(points, 1d / GetScale()));
        Children.Add(child);
        return child;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public ScaledTreeNode this[int index]
    {
        get
        {
            // Out-of-range indices throw InvalidOperationException, and the cast assumes every
            // child is a ScaledTreeNode.
            if (index < 0 || index >= Children.Count)
            {
                throw new System.InvalidOperationException();
            }

            return (ScaledTreeNode)Children[index];
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public double GetTotalExtent()
    {
        // Recursively adds this node's measured extent, or 0 when none is set, to each child's
        // total. A node measuring 2 with leaf children measuring 3 and 4 gives 9.
        double total = GetExtent() == null ? 0.0d : emd.aqwp(GetExtent());

        foreach (ScaledTreeNode child in Children)
        {
            total += child.GetTotalExtent();
        }

        return total;
    }
}
