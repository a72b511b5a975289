/// <summary>
/// Reads a signed count and a bounding box. A count of zero or more builds a point-based decoder
/// with that count; a negative count builds a composite decoder.
/// </summary>
internal abstract class InstructionDecoder
{
    public static InstructionDecoder Read(BigEndianReader a)
    {
        short contourCount = a.ReadEnum16();
        var bounds = BoundingBox5.Read(a);

        if (contourCount >= 0)
            return GlyphPointDecoder.Read(a, contourCount, bounds);
        else
            return CompositeGlyphDecoder.Read(a, bounds);
    }

    public abstract PathShape BuildPath(DecodeContext context);
}
