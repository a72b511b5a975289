/// <summary>
/// Turns a raw argument array, a measure or color, and an optional anchor into one Invocation
/// effect on an element. The InvokeWith overloads wrap the array in an ArgumentSet, turn a color
/// into an ExtentMeasure, and pass null extra arguments. The Dispatch overloads all lead to the
/// full anchor-and-measure form, which merges the argument sets and attaches the effect.
/// </summary>
internal static class InvocationExtensions
{
    /// <summary>
    /// Passing null for extra arguments means no merge happens on any InvokeWith path.
    /// </summary>
    public static Element3 InvokeWith(this Element3 element, Anchor anchor, EquatableBase measure, Argument[] arguments) =>
        InvocationDispatch.Dispatch(element, anchor, measure, new ArgumentSet(arguments), null);

    public static Element3 InvokeWith(this Element3 element, EquatableBase measure, Argument[] arguments) =>
        InvocationDispatch.Dispatch(element, measure, new ArgumentSet(arguments), null);

    public static Element3 InvokeWith(this Element3 element, Anchor anchor, Color3 color, Argument[] arguments) =>
        InvocationDispatch.Dispatch(element, anchor, new ExtentMeasure(color), new ArgumentSet(arguments), null);

    public static Element3 InvokeWith(this Element3 element, Color3 color, Argument[] arguments) =>
        InvocationDispatch.Dispatch(element, new ExtentMeasure(color), new ArgumentSet(arguments), null);
}

internal static class InvocationDispatch
{
    public static Element3 Dispatch(this Element3 element, Color3 color, IArgumentSet arguments, IArgumentSet extraArguments) =>
        Dispatch(element, new ExtentMeasure(color), arguments, extraArguments);

    public static Element3 Dispatch(this Element3 element, Anchor anchor, Color3 color, IArgumentSet arguments, IArgumentSet extraArguments) =>
        Dispatch(element, anchor, new ExtentMeasure(color), arguments, extraArguments);

    /// <summary>
    /// With no anchor given, one is captured from the element itself.
    /// </summary>
    public static Element3 Dispatch(this Element3 element, EquatableBase measure, IArgumentSet arguments, IArgumentSet extraArguments) =>
        Dispatch(element, MatrixExtensions.Capture(element), measure, arguments, extraArguments);

    public static Element3 Dispatch(this Element3 element, Anchor anchor, EquatableBase measure, IArgumentSet arguments, IArgumentSet extraArguments)
    {
        // Merge only when extra arguments exist and differ from the main set; Intersect receives
        // arguments.Copy() rather than the caller's set.
        if (extraArguments != null && !ArgumentComparer.AreEqual(extraArguments, arguments))
            arguments = ShapeBooleanExtensions.Intersect(arguments.Copy(), new IArgumentSet[] { extraArguments });

        return element.WithEffect(new Invocation(anchor, measure, arguments));
    }
}
