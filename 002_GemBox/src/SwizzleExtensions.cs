/// <summary>
/// Returns a clone of the builder carrying a ProcessorFactory that wraps the given struct
/// converter.
/// </summary>
internal static class SwizzleExtensions
{
	public static IGraphicsBuilder ApplySwizzle<TSwizzler>(this IGraphicsBuilder builder, TSwizzler swizzler) where TSwizzler : struct, IColorConverter
	{
		return builder.CloneWith((ContentOperator)new ProcessorFactory<TSwizzler>(swizzler));
	}
}
