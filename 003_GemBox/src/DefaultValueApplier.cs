/// <summary>
/// Returns the wrapped glyph data, and before that stores a box built from the points of bmoj when
/// bmor returns the default value.
/// </summary>
internal sealed class DefaultValueApplier : ParsedGlyph
{
    private GlyphData glyphData;

    public DefaultValueApplier(GlyphData a)
        : base() =>
        glyphData = a;

    public override GlyphData ApplyDefaults(FontTableCollection a)
    {
        if (glyphData.bmor() == default)
            glyphData.bmos(BoundingBox.FromPoints(glyphData.bmoj()));
        return glyphData;
    }
}
