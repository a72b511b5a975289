/// <summary>
/// Four WithStroke overloads. The Brush2 overloads wrap the brush in a BrushWrapper cast to
/// Equatable and forward to the Equatable overloads. Those split BoundsF into four values for a
/// ConversionContext and call ShapeExtensions2.Draw, with or without a ClipRegion.
/// </summary>
static class StrokeExtensions
{
   public static IGraphicsBuilder WithStroke(this IGraphicsBuilder builder, Brush2 brush, BoundsF bounds) =>
      builder.WithStroke((Equatable)new BrushWrapper(brush), bounds);

   public static IGraphicsBuilder WithStroke(this IGraphicsBuilder builder, ClipRegion clip, Brush2 brush, BoundsF bounds) =>
      builder.WithStroke(clip, (Equatable)new BrushWrapper(brush), bounds);

   public static IGraphicsBuilder WithStroke(this IGraphicsBuilder builder, Equatable paint, BoundsF bounds) =>
      ShapeExtensions2.Draw(builder, paint, new ConversionContext(bounds.akwl(), bounds.akwn(), bounds.akwp(), bounds.akwr()));

   public static IGraphicsBuilder WithStroke(this IGraphicsBuilder builder, ClipRegion clip, Equatable paint, BoundsF bounds) =>
      ShapeExtensions2.Draw(builder, clip, paint, new ConversionContext(bounds.akwl(), bounds.akwn(), bounds.akwp(), bounds.akwr()));
}
