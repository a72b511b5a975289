/// <summary>
/// Supplies a FloatConstant of 1 to a style context, through WithOptions or through WithStyle with
/// a given render mode.
/// </summary>
internal static class EffectExtensions
{
    public static IStyleContext ApplyDefaultEffect(this IStyleContext src)
    {
        return src.WithOptions(new FloatConstant(1f));
    }

    public static IStyleContext ApplyDefaultEffect(this IStyleContext src, RenderOptions gsMode)
    {
        return src.WithStyle(new FloatConstant(1f), gsMode);
    }
}
