/// <summary>
/// Loads an image by applying a ResampleFilter built from the given or default CompressionSettings.
/// </summary>
internal static class ImageLoadExtensions
{
	public static Canvas2 LoadImage(this Canvas2 ctx)
	{
		return LoadImage(ctx, new CompressionSettings());
	}

	public static Canvas2 LoadImage(this Canvas2 ctx, CompressionSettings options)
	{
		return ctx.ApplyFilter((ImageFilter)ResampleFilter.Create(options));
	}
}
