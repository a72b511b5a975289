/// <summary>
/// Keeps a tree node's children and links each attached child back to this collection through
/// yyw(this), while the other override sets that link to null, so a child can reach its owner
/// through GetOwner. FindPreviousHost and FindNextHost start at bhhv or bhhx and go down through
/// nested collections until they reach an ElementNode.
/// </summary>
internal sealed class ChildCollection : NodeList<TreeNode>
{
    private IParent owner;

    internal ChildCollection(IParent a) { owner = a; }
    public IParent GetOwner() { return owner; }

    [System.Runtime.CompilerServices.SpecialName]
    private protected override NodeBase GetOwnerView() { return (NodeBase)GetOwner(); }

    private protected override void OnAttached(TreeNode el) { el.yyw(this); }
    private protected override void __n37468debef68768835f7373e(TreeNode el) { el.yyw(null); }

    public ElementNode FindPreviousHost()
    {
        // A non-element at the edge is cast to IParent and its own children's bhhv is taken; the
        // walk ends at the first ElementNode or returns null once the chain runs out.
        TreeNode c = bhhv;
        var e = c as ElementNode;
        while (c != null && e == null)
        {
            c = ((IParent)c).GetChildren().bhhv;
            e = c as ElementNode;
        }

        return e;
    }

    public ElementNode FindNextHost()
    {
        TreeNode c = bhhx;
        var e = c as ElementNode;
        while (c != null && e == null)
        {
            c = ((IParent)c).GetChildren().bhhx;
            e = c as ElementNode;
        }

        return e;
    }
}
