/*
 * Tree node holding a NodeValue, with parent, next-sibling and child links and a depth.
 */
using System.Collections.Generic;

internal sealed class TreeNode
{
    public TreeNode parent;
    public TreeNode nextSibling;
    public NodeValue payload;
    public int depth;
    public List<TreeNode> children;
    public TreeNode(NodeValue value)
    {
        payload = value;
    }
}
