/// <summary>
/// Sets a line width by cloning the builder with the width wrapped in a FloatValue, optionally
/// together with processing options.
/// </summary>
internal static class PathExtensions
{
	public static IGraphicsBuilder SetLineWidth(this IGraphicsBuilder builder, float width)
	{
		return builder.CloneWith(new FloatValue(width));
	}

	public static IGraphicsBuilder SetLineWidth(this IGraphicsBuilder builder, float width, ProcessingOptions options)
	{
		return builder.CloneWithOptions(new FloatValue(width), options);
	}
}
