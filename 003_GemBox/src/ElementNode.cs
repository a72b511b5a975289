/// <summary>
/// Base for tree nodes that count as elements, with searches that move across siblings, down into
/// nested containers and up through owners. Every search climbs through yyw().GetOwner() and stops
/// once that owner is not a TreeNode.
/// </summary>
internal abstract class ElementNode : TreeNode
{
    protected ElementNode() { }

    public virtual bool IsSelectable() { return false; }

    public ElementNode FindPreviousElement()
    {
        TreeNode w = this;

        do
        {
            // A non-element found by sus() is treated as a container and walked down through its
            // children's bhhv until an element turns up or the chain ends.
            var a = w.sus();
            var b = a as ElementNode;
            var e = w;
            while (a != null && b == null)
            {
                w = a as TreeNode;
                a = ((IParent)a).GetChildren().bhhv;
                b = a as ElementNode;
            }
            if (b != null)
                return b;
            // After going down, the loop restarts from the last container it reached and moves on
            // from there; with no descent it climbs to the owner.
            if (w != e)
                continue;

            var c = w.yyw().GetOwner() as TreeNode;
            w = c;
        }
        while (w != null);

        return null;
    }

    /// <summary>
    /// Forward counterpart; non-element siblings without elements are passed over.
    /// </summary>
    public ElementNode FindNextElement()
    {
        TreeNode w = this;

        do
        {
            var a = w.sur();
            var e = w;
            if (a != null)
            {
                var b = a as ElementNode;
                while (a != null && b == null)
                {
                    w = a as TreeNode;
                    a = ((IParent)a).GetChildren().bhhx;
                    b = a as ElementNode;
                }
                if (b != null)
                    return b;
            }
            if (w != e)
                continue;

            var c = w.yyw().GetOwner() as TreeNode;
            w = c;
        }
        while (w != null);

        return null;
    }

    public T FindAncestor<T>() where T : TreeNode, IParent
    {
        // The search starts at the owner of this node's collection, so the node itself is never
        // checked.
        IParent f = yyw().GetOwner();
        var w = f as TreeNode;

        while (w != null)
        {
            var l = f as T;
            if (l != null)
                return l;
            f = w.yyw().GetOwner();
            w = f as TreeNode;
        }

        return null;
    }
}
