/*
 * A writable node of kind Group whose child nodes are kept in a ChildList that is created only
 * when needed.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class GroupItem : WritableNode
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ChildList items;

    /// <summary>
    /// The cast selects the IEnumerable overload instead of calling this constructor again.
    /// </summary>
    public GroupItem(Selector selector, params WritableNode[] items)
        : this(selector, (IEnumerable<WritableNode>)items)
    {
    }

    public GroupItem(Selector selector, IEnumerable<WritableNode> items)
        : base(selector)
    {
        if (items != null)
        {
            this.items = new ChildList(items);
        }
    }

    public override ElementKind GetKind()
    {
        return ElementKind.Group;
    }

    /// <summary>
    /// Creates an empty list on first access when none was given, so callers never get null.
    /// </summary>
    public ChildList Children()
    {
        if (this.items == null)
        {
            this.items = new ChildList();
        }

        return this.items;
    }
}
