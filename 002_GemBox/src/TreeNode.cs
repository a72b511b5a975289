/// <summary>
/// Tree node with parent, next-sibling and child links plus a depth; only the item is set when it
/// is created.
/// </summary>
internal sealed class TreeNode {
    public TreeNode Parent;
    public TreeNode NextSibling;
    public ItemValue Item;
    public int Depth;
    public System.Collections.Generic.List<TreeNode> Children;
    public TreeNode(ItemValue item) {
        Item = item;
    }
}
