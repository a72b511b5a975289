/// <summary>
/// Extension overloads that resolve a Canvas2 through a new ScaleOperation built from factor,
/// optionally passing a Context along.
/// </summary>
internal static class DocumentExtensions2
{
	public static Canvas2 WithFactor(this Canvas2 canvas, float factor)
	{
		return canvas.Resolve(new ScaleOperation(factor));
	}

	public static Canvas2 WithFactor(this Canvas2 canvas, float factor, Context context)
	{
		return canvas.Resolve(new ScaleOperation(factor), context);
	}
}
