/*
 * Lays out text by passing it through a TextSink either into a TransformedVisual or, when a shape
 * is given, into an apt builder over that shape. It returns the built sequence.
 */
using System.Numerics;

static class TextLayoutHelper2
{
	public static ITransformableSequence BuildText(string text, IFontSource2 font)
	{
		var visual = new TransformedVisual();
		var sink = new TextSink(visual);
		sink.bdtk(text, font);
		return visual.bdit();
	}

	public static ITransformableSequence BuildText(string text, IPathShape shape, IFontSource2 font)
	{
		var (adjustedShape, adjustedFont) = AdjustOffset(font, shape);
		var builder = new apt(adjustedShape);
		var sink = new TextSink(builder);
		sink.bdtk(text, adjustedFont);
		return builder.bdit();
	}

	/// <summary>
	/// When a shape is given and the font offset is not zero, the offset is applied to the shape
	/// through OptionSetComparer.amol. A new font built from the original is then set to a zero
	/// offset.
	/// </summary>
	static (IPathShape, IFontSource2) AdjustOffset(IFontSource2 font, IPathShape shape)
	{
		if (shape != null && font.buia() != Vector2.Zero)
		{
			var adjustedFont = new IFontSource2(font);
			adjustedFont.buib(Vector2.Zero);
			return (OptionSetComparer.amol(shape, (Metrics) font.buia()), adjustedFont);
		}

		return (shape, font);
	}
}
