/// <summary>
/// Every overload reaches the last one: a BlurSize is cast to float, KernelFactory2 supplies the
/// default operation, and the builder is cloned with a RotateTransform that uses its color space.
/// </summary>
internal static class GraphicsExtensions2
{
	public static IGraphicsBuilder ApplyBlur(this IGraphicsBuilder source, BlurSize width)
	{
		return ApplyBlur(source, (float)width);
	}
	public static IGraphicsBuilder ApplyBlur(this IGraphicsBuilder source, float width)
	{
		return ApplyBlur(source, width, KernelFactory2.GetDefaultOperation());
	}
	public static IGraphicsBuilder ApplyBlur(this IGraphicsBuilder source, float width, IPixelOperation decodeFunc)
	{
		return source.CloneWith(new RotateTransform(width, decodeFunc, source.GetColorSpace()));
	}
}
