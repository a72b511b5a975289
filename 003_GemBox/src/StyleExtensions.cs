/// <summary>
/// Extension helpers that attach a new DefaultOperation to a style context, either via WithOptions
/// alone or via WithStyle with given options.
/// </summary>
internal static class StyleExtensions {
    public static IStyleContext ApplyDefault(this IStyleContext context) {
        return context.WithOptions(new DefaultOperation());
    }
    public static IStyleContext ApplyDefault(this IStyleContext context, RenderOptions options) {
        return context.WithStyle(new DefaultOperation(), options);
    }
}
