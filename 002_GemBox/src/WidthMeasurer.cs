/// <summary>
/// Computes the advance of a PDF text operand under a TextState; the operand is either a string or
/// an array that mixes strings and numbers, and any other type throws InvalidOperationException.
/// Each string is decoded code by code. Every code adds the character spacing plus the glyph's
/// cached box extent times the font size, where the extent is the height when the text is vertical
/// and the width otherwise. Numbers inside an array subtract from the total instead.
/// </summary>
internal sealed class WidthMeasurer
{
	public static double MeasureWidth(GemBox.Pdf.Objects.PdfBasicObject a, TextState b)
	{
		TextGlyphBox dct = b.GetOrCreateState(null);
		TextDecoder fvc = b.GetFont().bmst();
		double result;
		switch (a.ObjectType)
		{
		case GemBox.Pdf.Objects.PdfBasicObjectType.String:
		{
			// The last decoded code starts at -1 and is updated through the ref parameter across
			// every string, including each string of an array.
			int aSourceCharCode = -1;
			result = MeasureWidth((GemBox.Pdf.Objects.PdfString)a, b, dct, fvc, ref aSourceCharCode);
			break;
		}
		case GemBox.Pdf.Objects.PdfBasicObjectType.Array:
		{
			int aSourceCharCode = -1;
			result = MeasureWidth((GemBox.Pdf.Objects.PdfArray)a, b, dct, fvc, ref aSourceCharCode);
			break;
		}
		default:
			throw new System.InvalidOperationException();
		}
		return result;
	}

	private static double MeasureWidth(GemBox.Pdf.Objects.PdfArray a, TextState b, TextGlyphBox c, TextDecoder d, ref int e)
	{
		double num = 0.0;
		foreach (GemBox.Pdf.Objects.PdfBasicObject item in a)
		{
			switch (item.ObjectType)
			{
			case GemBox.Pdf.Objects.PdfBasicObjectType.Number:
				// A number moves the position back; e.g. 250 at font size 10 subtracts 2500 times
				// the factor returned by the font.
				num -= ((GemBox.Pdf.Objects.PdfNumber)item).Value * b.GetFontSize() * b.GetFont().__n8feb8f12f2b76e36a19d4d13();
				break;
			case GemBox.Pdf.Objects.PdfBasicObjectType.String:
				num += MeasureWidth((GemBox.Pdf.Objects.PdfString)item, b, c, d, ref e);
				break;
			default:
				throw new System.InvalidOperationException();
			}
		}
		return num;
	}

	private static double MeasureWidth(GemBox.Pdf.Objects.PdfString a, TextState b, TextGlyphBox c, TextDecoder d, ref int e)
	{
		ByteSegment fo = a.__n004fb3ac266f947c471777a5();
		ByteSegment fo2 = fo;
		double num = 0.0;
		// DecodeCode advances fo2 past one code, and the cursor is then rebuilt to run from
		// fo2.jfy to the string's end, so the loop stops once no bytes remain; an empty string
		// returns 0.
		while (fo2.jfx < fo.jfy)
		{
			num += b.GetCharacterSpacing();
			int num2 = d.DecodeCode(ref fo2);
			GemBox.Pdf.Content.PdfRect pdfRect = c.GetCachedGlyphRect(num2, null);
			double num3 = (c.IsVertical() ? (pdfRect.Top - pdfRect.Bottom) : (pdfRect.Right - pdfRect.Left));
			num += num3 * b.GetFontSize();
			// Code 32 gets word spacing on top of character spacing, and the word spacing is added
			// without scaling by the font size.
			if (num2 == 32)
			{
				num += b.GetWordSpacing();
			}
			e = num2;
			fo2 = new ByteSegment(fo2.jfy, fo.jfy, fo2.jfz);
		}
		return num;
	}
}
