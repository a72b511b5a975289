/// <summary>
/// An abstract record that converts to PathData; Read reads a signed value and a BoundingBox, then
/// sends negative values to CompositeGlyph.Read and all others to diu.akgs.
/// </summary>
internal abstract class RecordFactory2
{
    public abstract PathData Convert(IGlyphMap glyphMap);

    public static RecordFactory2 Read(ByteReader reader)
    {
        var profileType = reader.lak();
        var pcsWhitepoint = BoundingBox.FromStream(reader);

        if (profileType < 0)
            return CompositeGlyph.Read(reader, in pcsWhitepoint);

        return diu.akgs(reader, profileType, in pcsWhitepoint);
    }
}
