/// <summary>
/// Adds crop steps to a graphics builder by cloning it with a CropOperator; the width-and-height
/// form crops from origin (0, 0).
/// </summary>
internal static class CropExtensions
{
	public static IGraphicsBuilder Crop(this IGraphicsBuilder builder, int width, int height)
	{
		return Crop(builder, new ProcessingOptions(0, 0, width, height));
	}

	public static IGraphicsBuilder Crop(this IGraphicsBuilder builder, ProcessingOptions clip_bounds)
	{
		return builder.CloneWith(new CropOperator(clip_bounds, builder.GetColorSpace()));
	}
}
