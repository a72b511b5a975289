/// <summary>
/// Adds WithSize overloads that wrap the size in a FloatBox and hand it to the builder's CloneWith
/// or CloneWithOptions.
/// </summary>
internal static class GridSizeExtensions {
    public static IGraphicsBuilder WithSize(this IGraphicsBuilder builder, float size) {
        return builder.CloneWith((ContentOperator)new FloatBox(size));
    }
    public static IGraphicsBuilder WithSize(this IGraphicsBuilder builder, float size, ProcessingOptions options) {
        return builder.CloneWithOptions((ContentOperator)new FloatBox(size), options);
    }
}
