/// <summary>
/// Measures a text operand that is either a string or an array, and throws
/// InvalidOperationException for any other kind. In an array, a number subtracts value ×
/// context.lpd() × context.lpb().__nc96c96f98917645826d47776(), and a string adds its measured
/// width. A string is decoded one code at a time by the metrics. Each code adds context.lot() plus
/// the glyph extent from font.btmb times context.lpd(), plus context.lov() for code 32. The extent
/// is the glyph's height when font.btlt() is true and its width otherwise.
/// </summary>
internal sealed class TextWidthCalculator
{
	public TextWidthCalculator()
	{
	}

	public static double Measure(Operand operand, EvaluationContext context)
	{
		FontProvider font = context.los(null);
		FontMetrics metrics = context.lpb().arjb();
		int previousCode = -1;
		switch (operand.ValueKind())
		{
		case PdfObjectType.String:
			return Measure((ByteSequence)operand, context, font, metrics, ref previousCode);
		case PdfObjectType.Array:
			return Measure((PdfArray)operand, context, font, metrics, ref previousCode);
		default:
			throw new global::System.InvalidOperationException();
		}
	}

	private static double Measure(PdfArray array, EvaluationContext context, FontProvider font, FontMetrics metrics, ref int previousCode)
	{
		double width = 0.0;
		using (PdfArray.Enumerator2 enumerator = array.cdle())
		{
			while (enumerator.MoveNext())
			{
				Operand current = enumerator.Current;
				switch (current.ValueKind())
				{
				case PdfObjectType.Number:
					width -= ((NumericObject)current).GetValue() * context.lpd() * context.lpb().__nc96c96f98917645826d47776();
					break;
				case PdfObjectType.String:
					width += Measure((ByteSequence)current, context, font, metrics, ref previousCode);
					break;
				default:
					throw new global::System.InvalidOperationException();
				}
			}
		}
		return width;
	}

	private static double Measure(ByteSequence text, EvaluationContext context, FontProvider font, FontMetrics metrics, ref int previousCode)
	{
		ByteSlice segment = text.GetSegment();
		ByteSlice remaining = segment;
		double width = 0.0;
		while (remaining.start < segment.end)
		{
			width += context.lot();
			int code = metrics.__n4b183c33ab52d8cc2df1d075(ref remaining);
			DoubleRect glyphBounds = font.btmb(code, null);
			double advance = (font.btlt() ? (glyphBounds.GetBottom() - glyphBounds.GetTop()) : (glyphBounds.GetRight() - glyphBounds.GetLeft()));
			width += advance * context.lpd();
			if (32 == code)
			{
				width += context.lov();
			}
			previousCode = code;
			remaining = new ByteSlice(remaining.end, segment.end, remaining.data);
		}
		return width;
	}
}
