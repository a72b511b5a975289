/// <summary>
/// Extension overloads that append a ShapeOperation to a style context through WithOptions. Any
/// blend mode, transform or opacity the caller leaves out is filled in from the ExecutionContext
/// that ContextExtensions.GetContext returns for that context. Overloads without a ShapeKind use
/// ShapeKind.Default. SizeExtensions turns a RasterImage's width and height into a Header and into
/// a RenderOptions.
/// </summary>
internal static class ShapeExtensions3 {

    /// <summary>
    /// Opacity comes from the caller, while blend mode and transform come from the context's
    /// current state.
    /// </summary>
    public static IStyleContext AddShape(this IStyleContext context, EncoderHost host, float opacity, Canvas canvas) {
        ExecutionContext state = ContextExtensions.GetContext(context);
        return context.WithOptions(new ShapeOperation(host, ShapeKind.Default, state.GetBlendMode(), state.GetTransform(), opacity, canvas));
    }

    public static IStyleContext AddShape(this IStyleContext context, EncoderHost host, BlendMode blendMode, float opacity, Canvas canvas) {
        return context.WithOptions(new ShapeOperation(host, ShapeKind.Default, blendMode, ContextExtensions.GetContext(context).GetTransform(), opacity, canvas));
    }

    public static IStyleContext AddShape(this IStyleContext context, EncoderHost host, BlendMode blendMode, ShapeTransform transform, float opacity, Canvas canvas) {
        return context.WithOptions(new ShapeOperation(host, ShapeKind.Default, blendMode, transform, opacity, canvas));
    }

    /// <summary>
    /// Blend mode, transform and opacity all come from the state that is passed in, not from the
    /// context's own state.
    /// </summary>
    public static IStyleContext AddShape(this IStyleContext context, EncoderHost host, ExecutionContext state, Canvas canvas) {
        return context.WithOptions(new ShapeOperation(host, ShapeKind.Default, state.GetBlendMode(), state.GetTransform(), state.GetOpacity(), canvas));
    }

    public static IStyleContext AddShape(this IStyleContext context, EncoderHost host, ShapeKind kind, float opacity, Canvas canvas) {
        ExecutionContext state = ContextExtensions.GetContext(context);
        return context.WithOptions(new ShapeOperation(host, kind, state.GetBlendMode(), state.GetTransform(), opacity, canvas));
    }

    public static IStyleContext AddShape(this IStyleContext context, EncoderHost host, ShapeKind kind, BlendMode blendMode, float opacity, Canvas canvas) {
        return context.WithOptions(new ShapeOperation(host, kind, blendMode, ContextExtensions.GetContext(context).GetTransform(), opacity, canvas));
    }

    public static IStyleContext AddShape(this IStyleContext context, EncoderHost host, ShapeKind kind, BlendMode blendMode, ShapeTransform transform, float opacity, Canvas canvas) {
        return context.WithOptions(new ShapeOperation(host, kind, blendMode, transform, opacity, canvas));
    }

    public static IStyleContext AddShape(this IStyleContext context, EncoderHost host, ShapeKind kind, ExecutionContext state, Canvas canvas) {
        return context.WithOptions(new ShapeOperation(host, kind, state.GetBlendMode(), state.GetTransform(), state.GetOpacity(), canvas));
    }
}

internal static class SizeExtensions {

    public static Header ToSize(this RasterImage image) => new Header(image.GetWidth(), image.GetHeight());

    /// <summary>
    /// The rectangle starts at 0, 0, so it covers the whole image.
    /// </summary>
    public static RenderOptions ToRectangle(this RasterImage image) => new RenderOptions(0, 0, image.GetWidth(), image.GetHeight());
}
