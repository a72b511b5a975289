/*
 * Mutable tree node that holds a ContourPoint3 along with links to its parent and next sibling, a
 * depth and an optional child list.
 */
using System.Collections.Generic;

#pragma warning disable 1591

internal sealed class TreeNode2(ContourPoint3 builtIn)
{
    public TreeNode2? parent;
    public TreeNode2? sibling;
    public ContourPoint3 value = builtIn;
    public int depth;
    public List<TreeNode2>? children;
}

#pragma warning restore 1591
