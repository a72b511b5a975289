/// <summary>
/// Adds an inset effect to an element through a chain of overloads that each fill in one missing
/// argument and end at the anchor-and-effect form, which hands off to LayoutEngine.Apply. Overloads
/// without an anchor use one captured from the element itself by MatrixExtensions.Capture, a colour
/// is wrapped in an ExtentMeasure, and a measure with an amount becomes a MeasuredMargin effect.
/// </summary>
internal static class ElementInsetExtensions
{
    public static Element3 ApplyInset(this Element3 @this, Anchor anchor, EffectBase effect, LayoutOptions2 options, IArgumentSet arguments)
    {
        // Spacing values are read from options and passed in top, right, bottom, left order.
        return LayoutEngine.Apply(@this, anchor, effect, new BoxSpacing(options.GetTop(), options.GetRight(), options.GetBottom(), options.GetLeft()), arguments);
    }

    public static Element3 ApplyInset(this Element3 @this, EffectBase effect, LayoutOptions2 options, IArgumentSet arguments)
    {
        return ApplyInset(@this, MatrixExtensions.Capture(@this), effect, options, arguments);
    }

    public static Element3 ApplyInset(this Element3 @this, Anchor anchor, EquatableBase measure, float amount, LayoutOptions2 options, IArgumentSet arguments)
    {
        return ApplyInset(@this, anchor, new MeasuredMargin(measure, amount), options, arguments);
    }

    public static Element3 ApplyInset(this Element3 @this, EquatableBase measure, float amount, LayoutOptions2 options, IArgumentSet arguments)
    {
        return ApplyInset(@this, new MeasuredMargin(measure, amount), options, arguments);
    }

    public static Element3 ApplyInset(this Element3 @this, Anchor anchor, Color3 color, float amount, LayoutOptions2 options, IArgumentSet arguments)
    {
        return ApplyInset(@this, anchor, new ExtentMeasure(color), amount, options, arguments);
    }

    public static Element3 ApplyInset(this Element3 @this, Color3 color, float amount, LayoutOptions2 options, IArgumentSet arguments)
    {
        return ApplyInset(@this, new ExtentMeasure(color), amount, options, arguments);
    }
}
