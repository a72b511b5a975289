/// <summary>
/// Reads a signed 16-bit count and a transform, then builds a simple glyph for counts of zero or
/// more and a composite glyph for negative counts.
/// </summary>
internal abstract class PdfFunction
{
	public abstract FunctionResult Evaluate(FunctionInput input);

	protected PdfFunction()
	{
	}

	public static PdfFunction ReadFunction(BinaryStreamReader reader)
	{
		short count = reader.ReadInt16();
		GlyphTransform transform = GlyphTransform.Read(reader);
		if (count >= 0)
		{
			return SimpleGlyph.Read(reader, count, in transform);
		}
		return CompositeGlyph.Read(reader, in transform);
	}
}
