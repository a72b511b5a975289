/// <summary>
/// Extensions that wrap a float scale in FloatValue2 and hand it to the context, with or without
/// render options.
/// </summary>
internal static class ScaleExtensions2
{
public static IStyleContext ScaleBy(this IStyleContext context, float scale)
{
return context.WithOptions(new FloatValue2(scale));
}
public static IStyleContext ScaleBy(this IStyleContext context, float scale, RenderOptions options)
{
return context.WithStyle(new FloatValue2(scale),options);
}
}
