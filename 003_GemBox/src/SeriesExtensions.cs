/// <summary>
/// Extension overloads that add a SeriesOperation to a context. The shape can be given as a
/// ShapeBase2, as a Brush with an angle, or as a single ColorValue3 with an angle. Each overload
/// converts its input one step and forwards it, so every call ends in the first overload. That
/// overload passes the origin, the shape and the two Canvas values to WithOptions.
/// </summary>
internal static class SeriesExtensions
{
    public static IStyleContext AddSeries(this IStyleContext graphics,
                          Chart2 graphicsOrigin,
                          ShapeBase2 linearGradient,
                          Canvas contentPoint2f,
                          Canvas destinationRectangle)
        => graphics.WithOptions(new SeriesOperation(
            graphicsOrigin,
            linearGradient,
            contentPoint2f,
            destinationRectangle));

    /// <summary>
    /// When no Chart2 is given, the origin comes from TransformExtensions3.ToSnapshot applied to
    /// the same context.
    /// </summary>
    public static IStyleContext AddSeries(this IStyleContext graphics,
                          ShapeBase2 linearGradient,
                          Canvas contentPoint2f,
                          Canvas destinationRectangle)
        => graphics.AddSeries(TransformExtensions3.ToSnapshot(graphics), linearGradient, contentPoint2f, destinationRectangle);

    /// <summary>
    /// Combines the brush and angle into a ScaleOperation, which is passed on as the ShapeBase2
    /// argument.
    /// </summary>
    public static IStyleContext AddSeries(this IStyleContext graphics,
                          Chart2 graphicsOrigin,
                          Brush colors,
                          float angle,
                          Canvas contentPoint2f,
                          Canvas destinationRectangle)
        => graphics.AddSeries(graphicsOrigin,
                      new ScaleOperation(colors, angle),
                      contentPoint2f,
                      destinationRectangle);

    public static IStyleContext AddSeries(this IStyleContext graphics,
                          Brush colors,
                          float angle,
                          Canvas contentPoint2f,
                          Canvas destinationRectangle)
        => graphics.AddSeries(new ScaleOperation(colors, angle), contentPoint2f, destinationRectangle);

    /// <summary>
    /// Wraps the single color in an ItemWrapper cast to Brush, then goes through the Brush
    /// overload; for example, a color with angle 45 becomes ScaleOperation(wrapper, 45).
    /// </summary>
    public static IStyleContext AddSeries(this IStyleContext graphics,
                          Chart2 graphicsOrigin,
                          ColorValue3 startColor,
                          float angle,
                          Canvas contentPoint2f,
                          Canvas destinationRectangle)
        => graphics.AddSeries(graphicsOrigin,
                      (Brush)new ItemWrapper(startColor), angle,
                      contentPoint2f,
                      destinationRectangle);

    /// <summary>
    /// Same color wrapping as above, but the origin is left to the snapshot taken by the overload
    /// without a Chart2.
    /// </summary>
    public static IStyleContext AddSeries(this IStyleContext graphics,
                          ColorValue3 startColor,
                          float angle,
                          Canvas contentPoint2f,
                          Canvas destinationRectangle)
        => graphics.AddSeries((Brush)new ItemWrapper(startColor), angle, contentPoint2f, destinationRectangle);
}
