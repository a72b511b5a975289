/*
 * Effect overloads that all end in LayoutEngine.lfv. Color overloads wrap the color in an
 * ExtentMeasure. Source-and-amount overloads wrap it in a MeasuredMargin. Overloads without an
 * anchor capture one from the element itself.
 */
using Dp = Element3;


internal static class EffectExtensions
{
    public static Dp WithEffects(this Dp element, EffectBase effect, Argument[] arguments)
    {
        // The anchor comes from MatrixExtensions.Capture on the element. The arguments array is
        // wrapped in an ArgumentSet.
        return LayoutEngine.lfv(element, MatrixExtensions.Capture(element), effect, new ArgumentSet(arguments), null);
    }

    public static Dp WithEffects(this Dp element, Anchor anchor, EffectBase effect, Argument[] arguments)
    {
        return LayoutEngine.lfv(element, anchor, effect, new ArgumentSet(arguments), null);
    }

    /// <summary>
    /// The source and amount become a MeasuredMargin, then go to the anchored effect overload.
    /// </summary>
    public static Dp WithEffects(this Dp element, Anchor anchor, EquatableBase source, float amount, Argument[] arguments)
    {
        return element.WithEffects(anchor, new MeasuredMargin(source, amount), arguments);
    }

    public static Dp WithEffects(this Dp element, EquatableBase source, float amount, Argument[] arguments)
    {
        return element.WithEffects(new MeasuredMargin(source, amount), arguments);
    }

    /// <summary>
    /// A color goes ExtentMeasure, then MeasuredMargin, then lfv, taking two delegation steps.
    /// </summary>
    public static Dp WithEffects(this Dp element, Color3 color, float amount, Argument[] arguments)
    {
        return element.WithEffects(new ExtentMeasure(color), amount, arguments);
    }

    public static Dp WithEffects(this Dp element, Anchor anchor, Color3 color, float amount, Argument[] arguments)
    {
        return element.WithEffects(anchor, new ExtentMeasure(color), amount, arguments);
    }
}
