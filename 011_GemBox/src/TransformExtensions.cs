/// <summary>
/// Extension overloads that apply a layout to a cache through ShapeTransformer.Apply. Overloads
/// taking an IValue wrap it in a ValueSourceAdapter, cast it to EquatableBase and forward to the
/// matching EquatableBase overload; the TransformContext variants pass the placeholder along. In
/// each case the FillStyle's left, top, right and bottom values become a Range passed as the last
/// argument.
/// </summary>
internal static class TransformExtensions
{
    public static CacheBase WithTransform(this CacheBase adapter, IValue baseStyle, FillStyle contentAlignment)
    {
        return TransformExtensions.WithTransform(adapter, (EquatableBase)new ValueSourceAdapter(baseStyle), contentAlignment);
    }

    public static CacheBase WithTransform(this CacheBase adapter, TransformContext layoutPlaceholder, IValue baseStyle, FillStyle contentAlignment)
    {
        return TransformExtensions.WithTransform(adapter, layoutPlaceholder, (EquatableBase)new ValueSourceAdapter(baseStyle), contentAlignment);
    }

    public static CacheBase WithTransform(this CacheBase adapter, EquatableBase layout, FillStyle contentAlignment)
    {
        return
        ShapeTransformer.Apply(
            adapter, layout,
            new Range(
                contentAlignment.GetLeft(), contentAlignment.GetTop(), contentAlignment.GetRight(), contentAlignment.GetBottom()
            )
        );
    }

    public static CacheBase WithTransform(this CacheBase adapter, TransformContext layoutPlaceholder, EquatableBase layout, FillStyle contentAlignment)
    {
        return
        ShapeTransformer.Apply(
            adapter, layoutPlaceholder, layout,
            new Range(
                contentAlignment.GetLeft(), contentAlignment.GetTop(), contentAlignment.GetRight(), contentAlignment.GetBottom()
            )
        );
    }
}
