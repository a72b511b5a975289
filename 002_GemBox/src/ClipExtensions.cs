/// <summary>
/// Passes the builder and clip to GraphicsExtensions2.ApplyBlur, then applies
/// ElementExtensions.WithFilter with the configuration to that result.
/// </summary>
internal static class ClipExtensions
{
	public static IGraphicsBuilder Clip(this IGraphicsBuilder builder, etu clip, ProcessorConfiguration configuration)
	{
		return ElementExtensions.WithFilter(GraphicsExtensions2.ApplyBlur(builder, clip), configuration);
	}
}
