/// <summary>
/// Extension that passes a new RendererFactory to the canvas and returns what that call returns.
/// </summary>
internal static class DocumentExtensions8
{
	public static Canvas2 ApplyDefaults(this Canvas2 canvas)
	{
		return canvas.__n06625523b0600d6e1f3bf54b(new RendererFactory());
	}
}
