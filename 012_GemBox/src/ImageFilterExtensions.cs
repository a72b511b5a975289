/// <summary>
/// Overloads of ApplyFilter that let an Element3 be styled fluently. Each one forwards to
/// LayoutEngine.ApplyStyle, wrapping the argument array in a new ShapeBase2 and passing the
/// settings through. A value with a size is first wrapped in a MeasuredMargin. A Color3 is wrapped
/// in an ExtentMeasure and routed through the value overloads, while an EffectBase is passed as it
/// is. Each form comes with and without an Anchor, which is forwarded only when given.
/// </summary>
internal static class ImageFilterExtensions
{
    public static Element3 ApplyFilter(this Element3 element, Anchor anchor, EquatableBase value, float size, IArgumentSet settings, Argument[] arguments)
    {
        return LayoutEngine.ApplyStyle(element, anchor, new MeasuredMargin(value, size), new ShapeBase2(arguments), settings);
    }

    public static Element3 ApplyFilter(this Element3 element, EquatableBase value, float size, IArgumentSet settings, Argument[] arguments)
    {
        return LayoutEngine.ApplyStyle(element, new MeasuredMargin(value, size), new ShapeBase2(arguments), settings);
    }

    public static Element3 ApplyFilter(this Element3 element, Color3 color, float size, IArgumentSet settings, Argument[] arguments)
    {
        return element.ApplyFilter((EquatableBase)new ExtentMeasure(color), size, settings, arguments);
    }

    public static Element3 ApplyFilter(this Element3 element, Anchor anchor, Color3 color, float size, IArgumentSet settings, Argument[] arguments)
    {
        return element.ApplyFilter(anchor, (EquatableBase)new ExtentMeasure(color), size, settings, arguments);
    }

    public static Element3 ApplyFilter(this Element3 element, Anchor anchor, EffectBase effect, IArgumentSet settings, Argument[] arguments)
    {
        return LayoutEngine.ApplyStyle(element, anchor, effect, new ShapeBase2(arguments), settings);
    }

    public static Element3 ApplyFilter(this Element3 element, EffectBase effect, IArgumentSet settings, Argument[] arguments)
    {
        return LayoutEngine.ApplyStyle(element, effect, new ShapeBase2(arguments), settings);
    }
}
