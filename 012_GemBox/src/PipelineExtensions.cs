/// <summary>
/// Overloads of Chain that all funnel into one dispatch. A colour becomes an ExtentMeasure value,
/// and a missing anchor is taken from MatrixExtensions.Capture of the element. The last overload
/// resolves the anchor and calls InvocationDispatch.Dispatch with a null final argument.
/// </summary>
internal static class PipelineExtensions
{
    public static Element3 Chain(this Element3 element, Color3 color, IArgumentSet arguments)
    {
        return element.Chain((EquatableBase)new ExtentMeasure(color), arguments);
    }

    public static Element3 Chain(this Element3 element, Anchor anchor, Color3 color, IArgumentSet arguments)
    {
        return element.Chain(anchor, (EquatableBase)new ExtentMeasure(color), arguments);
    }

    public static Element3 Chain(this Element3 element, EquatableBase value, IArgumentSet arguments)
    {
        return element.Chain(MatrixExtensions.Capture(element), value, arguments);
    }

    public static Element3 Chain(this Element3 element, Anchor anchor, EquatableBase value, IArgumentSet arguments)
    {
        return InvocationDispatch.Dispatch(element, AnchorResolver.Resolve(anchor), value, arguments, null);
    }
}
