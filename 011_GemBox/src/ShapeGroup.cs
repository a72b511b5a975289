/*
 * Renders a group of shapes. BuildShapes creates a floating object for each shape record among the
 * group's elements. RenderContent draws them inside a pushed context whose transform combines the
 * group transform with a translation to the frame's top-left corner.
 */
using System.Linq;
using System.Numerics;

internal sealed partial class ShapeGroup : GroupElement<GroupRecord>
{
    public ShapeGroup(GroupRecord record)
        : base(record, new DefaultRenderOptions())
    {
    }

    protected override void BuildShapes(PagedLayoutRenderer renderer, IThemeReference theme, Base owner, DoubleRect bounds, bool flag)
    {
        // Elements that are not shape records are skipped.
        shapes = GetRecord().Elements
            .OfType<ShapeRecord>()
            .Select(record => FloatingObject.Create(record, renderer, theme, owner, bounds, flag))
            .ToList();
    }

    protected override void RenderContent(DrawingContext2 context, PagedLayoutRenderer renderer, IThemeReference theme)
    {
        // Push and Pop bracket the transform changes so they do not carry over into later drawing.
        // The shapes list comes from BuildShapes, so that must run first.
        context.Push();
        Matrix3x2 transform = GetTransform();
        // An identity transform is not prepended, since it would change nothing.
        if (!transform.IsIdentity)
        {
            context.PrependTransform(transform);
        }
        context.PrependTransform(MatrixFactory.CreateTranslation(GetFrameBounds().GetLeft(), GetFrameBounds().GetTop()));
        foreach (FloatingObject shape in shapes)
        {
            shape.Render(context, renderer, theme);
        }
        context.Pop();
    }
}
