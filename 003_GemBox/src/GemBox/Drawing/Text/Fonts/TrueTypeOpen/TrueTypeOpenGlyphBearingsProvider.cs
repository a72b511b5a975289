/*
 * Looks up glyph side bearings by index; an index past the array's end throws.
 */
namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen;


internal sealed class TrueTypeOpenGlyphBearingsProvider : IGlyphMetricsProvider
{
	internal readonly short[] items;

	public TrueTypeOpenGlyphBearingsProvider(short[] items) => this.items = items;

	public int this[int glyphIndex] => this.items[glyphIndex];
}
