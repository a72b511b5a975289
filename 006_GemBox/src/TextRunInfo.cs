/*
 * Pairs a typeface with its glyph array; the fields are readonly, but the array is returned by
 * reference and stays mutable.
 */
using System.Buffers;
using System.IO.Compression;
using System.Numerics;


internal sealed class TextRunInfo
{
	public TextRunInfo(Typeface font, Glyph2[] glyphs)
	{
		
		this.font = font;
		this.glyphs = glyphs;
	}
	
	public Typeface GetFont()
	{
		
		return font;
	}
	
	public Glyph2[] GetGlyphs()
	{
		
		return glyphs;
	}
	
	private readonly Typeface font;
	private readonly Glyph2[] glyphs;
}
