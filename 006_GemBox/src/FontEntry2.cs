/// <summary>
/// Holds a font name, a jiq value and a glyph array. The name and font can be replaced later, but
/// the glyph array reference is fixed at construction.
/// </summary>
internal sealed class FontEntry2
{
	private string name;
	private jiq font;
	private readonly GlyphData[] glyphs;

	public FontEntry2(string name, jiq font, GlyphData[] glyphs)
	{
		SetName(name);
		SetFont(font);
		this.glyphs = glyphs;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public jiq GetFont()
	{
		return font;
	}

	public void SetFont(jiq value)
	{
		font = value;
	}

	public GlyphData[] GetGlyphs()
	{
		return glyphs;
	}
}
