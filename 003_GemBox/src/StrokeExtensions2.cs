/// <summary>
/// All overloads end in one that adds an Outline2 built from the size, a brush that defaults to
/// DefaultProvider.amid(), and the context's format. The angle overload only casts its value to
/// float.
/// </summary>
internal static class StrokeExtensions2
{
  public static IStyleContext WithStroke(this IStyleContext context, RotationAngle angle)
  {
    return WithStroke(context, (float)angle);
  }

  public static IStyleContext WithStroke(this IStyleContext context, float fontSize)
  {
    return WithStroke(context, fontSize, DefaultProvider.amid());
  }

  public static IStyleContext WithStroke(this IStyleContext context, float size, Brush2 units)
  {
    return context.WithOptions(new Outline2(size, units, context.GetFormat()));
  }
}
