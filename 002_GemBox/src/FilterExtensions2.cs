/// <summary>
/// Extension methods that return a builder clone, made through CloneWith, carrying a new
/// OpacityProcessor that is either default or built from the given amount.
/// </summary>
internal static class FilterExtensions2 {
    public static IGraphicsBuilder ApplyDefaultFilter(this IGraphicsBuilder builder) {
        return builder.CloneWith(new OpacityProcessor());
    }
    public static IGraphicsBuilder ApplyDefaultFilter(this IGraphicsBuilder builder, float amount) {
        return builder.CloneWith(new OpacityProcessor(amount));
    }
}
