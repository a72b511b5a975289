/// <summary>
/// ApplyLayout overloads that pack the option values abwa, abwc, abwe and abwg, in that order, into
/// a BoxSpacing and pass it with the extent to InvocationDispatch.Dispatch, with or without an
/// anchor.
/// </summary>
internal static class LayoutExtensions
{
    public static Element3 ApplyLayout(this Element3 element, Anchor anchor, EquatableBase extent, LayoutOptions2 options, IArgumentSet arguments) =>
        InvocationDispatch.Dispatch(element, anchor, extent, new BoxSpacing(options.abwa(), options.abwc(), options.abwe(), options.abwg()), arguments);

    public static Element3 ApplyLayout(this Element3 element, EquatableBase extent, LayoutOptions2 options, IArgumentSet arguments) =>
        InvocationDispatch.Dispatch(element, extent, new BoxSpacing(options.abwa(), options.abwc(), options.abwe(), options.abwg()), arguments);

    /// <summary>
    /// The Color3 overloads wrap the color in an ExtentMeasure and reuse the extent overloads.
    /// </summary>
    public static Element3 ApplyLayout(this Element3 element, Anchor anchor, Color3 color, LayoutOptions2 options, IArgumentSet arguments) =>
        ApplyLayout(element, anchor, new ExtentMeasure(color), options, arguments);

    public static Element3 ApplyLayout(this Element3 element, Color3 color, LayoutOptions2 options, IArgumentSet arguments) =>
        ApplyLayout(element, new ExtentMeasure(color), options, arguments);
}
