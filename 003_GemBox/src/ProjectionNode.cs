/*
 * Renders a group drawing as a border item. Its items are wrapped through IBorderItem.FromElement
 * when the node is built, are initialized with the same layout as the node, and are drawn inside a
 * pushed context under the group's rotation and flip transform.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class ProjectionNode(GroupDrawing element) : IBorderItem
{
    readonly GroupDrawing group = element;
    /// <summary>
    /// The wrapped children are copied into a new list at construction, so later calls use this
    /// snapshot.
    /// </summary>
    readonly List<IBorderItem> children = [.. element.GetItems().Select(IBorderItem.FromElement)];
    GridLayout layout;

    internal List<IBorderItem> GetChildren()
        => children;

    [SpecialName] public override PathSegment3 GetElement() => group;

    /// <summary>
    /// Bounds pass through unchanged; the group's own transform is applied in Render instead.
    /// </summary>
    public override ClipRegion ApplyTransform(ClipRegion bo)
        => bo;

    public override void Initialize(GridLayout info)
    {
        layout = info;
        base.Initialize(info);
        children.ForEach(x => x.Initialize(info));
    }

    public override void Render(DrawingContext2 cxt, RenderOptions2 graphics, NameRegistry node, ClipRegion bounds)
    {
        base.Render(cxt, graphics, node, bounds);

        cxt.Push();
        Matrix3x2 transform = DrawItem.CreateTransform(bounds, group.GetStyle().GetRotation(), group.GetStyle().GetFlipH(), group.GetStyle().GetFlipV(), Anchor3.Undefined, Anchor3.Undefined);

        // An identity matrix would change nothing, so prepending it is skipped.
        if (!transform.IsIdentity)
            cxt.PrependTransform(transform);

        foreach (var child in children)
        {
            // Children whose bounds have no value are not drawn.
            if (child.GetBounds().HasValue)
                child.Render(cxt, graphics, node, child.GetBounds().Value);
        }

        // Pop matches the Push above, so the group transform does not carry over to drawing done
        // after this node.
        cxt.Pop();
    }
}
