/*
 * A colour item list defined by a named colour plus a list of ColorTransform2 entries, keyed as
 * ColorKind.Preset. Its builder starts from the ARGB value looked up for the name, and copies made
 * from new transforms keep the same name.
 */
using System.Collections.Generic;

internal sealed class ExpressionGroup : ItemList
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ColorName expression;

    public ExpressionGroup(ColorName shapeType, IList<ColorTransform2> transforms) : base(transforms)
    {
        this.expression = shapeType;
    }

    public ColorName GetExpression()
    {
        return this.expression;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ColorKind GetKey()
    {
        return ColorKind.Preset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ColorName GetCategory()
    {
        return this.GetExpression();
    }

    protected override ColorCoordinates CreateBuilder(ColorCatalogBase documentModel)
    {
        var drawableElement = new ColorCoordinates();

        drawableElement.FromArgb(ColorNameExtensions.GetArgb(this.GetExpression()));

        return drawableElement;
    }

    protected override ItemList CreateFromItems(IList<ColorTransform2> transforms)
    {
        return new ExpressionGroup(this.GetExpression(), transforms);
    }

    protected override bool IsEqualTo(ItemList other)
    {
        var shapeTypeFromKind = other.GetKey();

        // Accepts another list whose kind is Preset or at most Ellipse in enum order, then defers
        // to the base comparison.
        return (shapeTypeFromKind <= ColorKind.Ellipse || shapeTypeFromKind == ColorKind.Preset)
               && base.IsEqualTo(other);
    }

    public override string ToString()
    {
        // Formats the key and the name with a resource format string; the null provider means the
        // current culture applies.
        return string.Format(null, ResourceStrings.GetString(-1865036569), this.GetKey(), this.GetExpression());
    }
}
