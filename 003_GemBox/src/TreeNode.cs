/*
 * Builds a tree in which each node holds an optional Vector2Collection and a list of children,
 * with a parent link used to compute depth. AddChild is the way to attach children: it creates the
 * child with this node as parent and sets its item. A node made with the constructor alone has a
 * null item. SumWeights totals the geometric area of a node and all of its descendants
 * recursively.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

#region TreeNode

internal class TreeNode : IEnumerable<TreeNode>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TreeNode parent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Vector2Collection value;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<TreeNode> next = new List<TreeNode>();

    #region Constructors

    public TreeNode(TreeNode parent = null)
    {
        this.parent = parent;
    }

    #endregion

    #region Properties

    public Vector2Collection GetItem() => this.value;

    private void SetItem(Vector2Collection value) => this.value = value;

    /// <summary>
    /// Gets a level.
    /// </summary>
    public int GetDepth()
    {
        return this.ComputeDepth();
    }

    public bool HasEvenDepth()
    {
        return this.ComputeHasEvenDepth();
    }

    /// <summary>
    /// Gets the number of elements contained in <see cref="TreeNode"/>.
    /// </summary>
    public int GetChildCount() => this.next.Count;

    [System.Runtime.CompilerServices.IndexerName("Child")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public TreeNode this[int index] => this.next[index];

    #endregion

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TreeNode AddChild(Vector2Collection value)
    {
        var child = new TreeNode(this);
        child.SetItem(value);

        next.Add(child);

        return child;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float SumWeights()
    {
        // A null item adds 0, so a root without an item still sums its children's areas.
        var length = GetItem() != null ? GeometryUtils.Area(GetItem()) : 0f;

        for (var i = 0; i < this.next.Count; i++)
        {
            var child = this.next[i];
            length += child.SumWeights();
        }

        return length;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ClearChildren()
    {
        // Children are dropped only from this list, and their parent links still point to this
        // node.
        this.next.Clear();
    }
           
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool ComputeHasEvenDepth()
    {
        // The root, at depth 0, counts as not even; depth 2 gives true, while depth 1 or 3 gives
        // false.
        var level = this.GetDepth();
        return level != 0 && (level & 1) == 0;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private int ComputeDepth()
    {
        // Walks the parent links on every call and caches nothing, so the cost grows with depth.
        var level = 0;
        
        for (var p = this.parent; p != null; p = p.parent)
            level++;

        return level;
    }

    #region IEnumerable implementation
   
    public IEnumerator<TreeNode> GetEnumerator() => this.next.GetEnumerator();

    System.Collections.IEnumerator
        System.Collections.IEnumerable.GetEnumerator() => this.next.GetEnumerator();
    #endregion
}
#endregion
