/// <summary>
/// Four Apply overloads funnel into one. An IValue is wrapped in a ValueSourceAdapter, and a
/// missing TransformContext is taken from TransformExtensions2.ToDescriptor(cache). The context and
/// value then become a TransformArgument that is handed to cache.AddArgument, and that call's
/// result is returned.
/// </summary>
internal static class DrawingExtensions
{
    public static CacheBase Apply(this CacheBase cache, IValue value)
    {
        EquatableBase adapter = new ValueSourceAdapter(value);
        return Apply(cache, adapter);
    }

    public static CacheBase Apply(this CacheBase cache, TransformContext context, IValue value)
    {
        EquatableBase adapter = new ValueSourceAdapter(value);
        return Apply(cache, context, adapter);
    }

    public static CacheBase Apply(this CacheBase cache, EquatableBase value)
    {
        return Apply(cache, TransformExtensions2.ToDescriptor(cache), value);
    }

    public static CacheBase Apply(this CacheBase cache, TransformContext context, EquatableBase value)
    {
        ExpressionArg argument = new TransformArgument(context, value);
        return cache.AddArgument(argument);
    }
}
