/*
 * Keeps one default font created once in a static initializer, and adds ApplyDefaults extensions
 * that pass a new DefaultFormatter, optionally with a Context, to the canvas.
 */
using System.Buffers;

#nullable restore

internal static class DefaultFontHolder
{
	private static readonly FontDefaults defaultFont = FontKeys.awyu();

	public static FontDefaults GetDefaultFont()
	{
		return defaultFont;
	}
}

internal static class DocumentExtensions9
{
	public static Canvas2 ApplyDefaults(this Canvas2 text) => text.__n06625523b0600d6e1f3bf54b(new DefaultFormatter());

	public static Canvas2 ApplyDefaults(this Canvas2 text, Context filter) => text.__n06625523b0600d6e1f3bf54b(new DefaultFormatter(), filter);
}
