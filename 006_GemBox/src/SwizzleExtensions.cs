/// <summary>
/// Applies a struct swizzler to a canvas by passing ApplyFilter a ProcessorFactory2 that wraps it.
/// </summary>
internal static class SwizzleExtensions
{
    public static Canvas2 Swizzle<TSwizzler>(this Canvas2 canvas, TSwizzler swizzler)
        where TSwizzler : struct, ISwizzler
    {
        return canvas.ApplyFilter(new ProcessorFactory2<TSwizzler>(swizzler));
    }
}
