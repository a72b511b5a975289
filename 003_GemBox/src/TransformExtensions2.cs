/*
 * Four overloads wrap an ekl built with defaults or from horizontal, vertical and factor values;
 * without RenderOptions they call WithOptions, and with them they call WithStyle and pass the
 * options along.
 */
using System.Numerics;
internal static class TransformExtensions2 {
    public static IStyleContext ApplyTransform(this IStyleContext context) { return context.WithOptions(new ekl()); }
    public static IStyleContext ApplyTransform(this IStyleContext context, int horizontal, int vertical, float factor) { return context.WithOptions(new ekl(horizontal, vertical, factor)); }
    public static IStyleContext ApplyTransform(this IStyleContext context, RenderOptions options) { return context.WithStyle(new ekl(), options); }
    public static IStyleContext ApplyTransform(this IStyleContext context, int horizontal, int vertical, float factor, RenderOptions options) { return context.WithStyle(new ekl(horizontal, vertical, factor), options); }
}
