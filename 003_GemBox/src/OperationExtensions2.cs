/// <summary>
/// Extension overloads that build a StyledOperation from a dither strategy, with an optional amount
/// and palette, and hand it to the context. Overloads without RenderOptions pass the operation to
/// WithOptions. Overloads with RenderOptions pass it, together with the options, to WithStyle. The
/// two overloads without a strategy fill in PropertyIdentifiers.GetIdentifier04() and forward to
/// their strategy-taking counterpart.
/// </summary>
internal static class OperationExtensions2
{
    /// <summary>
    /// Resolves to the single-strategy overload, so the result is the same as passing that default
    /// strategy explicitly.
    /// </summary>
    public static IStyleContext Apply(this IStyleContext context)
    {
        return context.Apply(PropertyIdentifiers.GetIdentifier04());
    }

    public static IStyleContext Apply(this IStyleContext context, DitherStrategy strategy)
    {
        return context.WithOptions(new StyledOperation(strategy));
    }

    public static IStyleContext Apply(this IStyleContext context, DitherStrategy strategy, float amount)
    {
        return context.WithOptions(new StyledOperation(strategy, amount));
    }

    public static IStyleContext Apply(this IStyleContext context, DitherStrategy strategy, System.ReadOnlyMemory<ColorValue3> palette)
    {
        return context.WithOptions(new StyledOperation(strategy, palette));
    }

    public static IStyleContext Apply(this IStyleContext context, DitherStrategy strategy, float amount, System.ReadOnlyMemory<ColorValue3> palette)
    {
        return context.WithOptions(new StyledOperation(strategy, amount, palette));
    }

    /// <summary>
    /// Forwards to the strategy-and-options overload, using the same default strategy as the
    /// parameterless Apply.
    /// </summary>
    public static IStyleContext Apply(this IStyleContext context, RenderOptions options)
    {
        return context.Apply(PropertyIdentifiers.GetIdentifier04(), options);
    }

    public static IStyleContext Apply(this IStyleContext context, DitherStrategy strategy, RenderOptions options)
    {
        return context.WithStyle(new StyledOperation(strategy), options);
    }

    public static IStyleContext Apply(this IStyleContext context, DitherStrategy strategy, float amount, RenderOptions options)
    {
        return context.WithStyle(new StyledOperation(strategy, amount), options);
    }

    public static IStyleContext Apply(this IStyleContext context, DitherStrategy strategy, System.ReadOnlyMemory<ColorValue3> palette, RenderOptions options)
    {
        return context.WithStyle(new StyledOperation(strategy, palette), options);
    }

    public static IStyleContext Apply(this IStyleContext context, DitherStrategy strategy, float amount, System.ReadOnlyMemory<ColorValue3> palette, RenderOptions options)
    {
        return context.WithStyle(new StyledOperation(strategy, amount, palette), options);
    }
}
