/// <summary>
/// Extension overloads on IGraphicsBuilder that wrap a scale factor, 1 unless given, in a
/// FloatValueNode. They pass it to CloneWith, or to CloneWithOptions when ProcessingOptions are
/// supplied, and return that call's result.
/// </summary>
static class ScaleExtensions
{
  public static IGraphicsBuilder Scale(this IGraphicsBuilder source)
  {
    return source.Scale(1f);
  }
  public static IGraphicsBuilder Scale(this IGraphicsBuilder source, float factor)
  {
    return source.CloneWith((ContentOperator) new FloatValueNode(factor));
  }
  public static IGraphicsBuilder Scale(this IGraphicsBuilder source, ProcessingOptions options)
  {
    return source.Scale(1f, options);
  }
  public static IGraphicsBuilder Scale(this IGraphicsBuilder source, float factor, ProcessingOptions options)
  {
    return source.CloneWithOptions((ContentOperator) new FloatValueNode(factor), options);
  }
}
