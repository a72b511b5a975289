internal class TreeNode3 : System.Collections.Generic.IEnumerable<TreeNode3>, System.Collections.IEnumerable {
    // Fields
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TreeNode3 parent;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PointList value;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.List<TreeNode3> children = new System.Collections.Generic.List<TreeNode3>();
    // Constructors
    public TreeNode3(TreeNode3 parent = null) {
        this.parent = parent;
    }
    // Properties
    public PointList GetValue() {
        return value;
    }

    private void SetValue(PointList points) {
        value = points;
    }

    public int GetDepth() {
        return ComputeDepth();
    }

    public bool IsEvenDepth() {
        return ComputeIsEvenDepth();
    }

    public int GetChildCount() {
        return children.Count;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public TreeNode3 this[int index] {
        get {
            return children[index];
        }
    }

    // Methods
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public TreeNode3 AddChild(PointList points) {
        TreeNode3 child = new TreeNode3(this);
        child.SetValue(points);
        children.Add(child);
        return child;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public float SumValues() {
        // A node without points adds nothing, but its children are still summed.
        float sum = ((GetValue() == null) ? 0f : GeometryHelpers2.SignedArea(GetValue()));
        for (int index = 0; index < children.Count; index++) {
            TreeNode3 child = children[index];
            // Signed areas of all descendants are added, so opposite orientations cancel.
            sum += child.SumValues();
        }
        return sum;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void ClearChildren() {
        children.Clear();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private bool ComputeIsEvenDepth() {
        int depth = GetDepth();
        // The root, at depth 0, is not counted as even.
        return depth != 0 && (depth & 1) == 0;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private int ComputeDepth() {
        int depth = 0;
        // Depth is recomputed by walking to the root on every call, so it costs one step per
        // ancestor.
        for (TreeNode3 node = parent; node != null; node = node.parent) {
            depth++;
        }
        return depth;
    }

    public System.Collections.Generic.IEnumerator<TreeNode3> GetEnumerator() {
        return children.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return children.GetEnumerator();
    }
}
