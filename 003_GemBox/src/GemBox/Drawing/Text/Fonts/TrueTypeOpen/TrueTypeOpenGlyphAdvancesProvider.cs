/*
 * Looks up glyph advances by index and falls back to the last stored advance.
 */
namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen;


internal sealed class TrueTypeOpenGlyphAdvancesProvider : IGlyphMetricsProvider
{
	internal readonly ushort[] items;

	public TrueTypeOpenGlyphAdvancesProvider(ushort[] items) => this.items = items;

	/// <summary>
	/// With three items, index 5 returns items[2].
	/// </summary>
	public int this[int glyphIndex] => glyphIndex >= items.Length
		? items[items.Length - 1]
		: items[glyphIndex];
}
