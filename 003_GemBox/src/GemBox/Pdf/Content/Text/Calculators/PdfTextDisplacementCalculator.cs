/*
 * Sums the advance of a text-showing operand, either a string or an array of strings and numbers,
 * for a text format. For each glyph it adds character spacing, the glyph's width (or height when
 * vertical) and any word spacing. Numbers in an array are subtracted as adjustments. The total is
 * kept in thousandths of the font size and scaled by the size once at the end.
 */
using System;
using GemBox.Binary;

namespace GemBox.Pdf.Content.Text.Calculators;

using Objects;

internal class PdfTextDisplacementCalculator
{
	public static double GetDisplacement(PdfBasicObject stringOrArray, PdfTextFormatData textFormat)
	{
		// Passing null means no rectangle cache is used for these lookups.
		PdfDisplacementCalculator displacementCalculator = textFormat.GetOrCreateDisplacementCalculator(null);
		PdfUnicodeCalculator unicodeCalculator = textFormat.Font!.GetOrCreateUnicodeCalculator();

		double displacement1000 = stringOrArray.ObjectType switch
		{
			PdfBasicObjectType.String => GetDisplacement((PdfString) stringOrArray, textFormat, displacementCalculator, unicodeCalculator),
			PdfBasicObjectType.Array => GetDisplacement((PdfArray) stringOrArray, textFormat, displacementCalculator, unicodeCalculator),
			_ => throw new InvalidOperationException()
		};

		// For example, a sum of 1500 at size 10 gives 1500 * 0.001 * 10 = 15.
		return displacement1000 * 0.001 * textFormat.Size;
	}

	private static double GetDisplacement(PdfArray array, PdfTextFormatData textFormat,
		PdfDisplacementCalculator displacementCalculator, PdfUnicodeCalculator unicodeCalculator)
	{
		double displacement = 0;

		foreach (PdfBasicObject item in array)
		{
			switch (item.ObjectType)
			{
				case PdfBasicObjectType.Number:
					// An array number moves the next glyph back by that many thousandths, so 100
					// lowers the sum by 100 and -100 raises it.
					displacement -= ((PdfNumber) item).Value;
					break;
				case PdfBasicObjectType.String:
					displacement += GetDisplacement((PdfString) item, textFormat, displacementCalculator, unicodeCalculator);
					break;
				default: throw new InvalidOperationException();
			}
		}

		return displacement;
	}

	private static double GetDisplacement(PdfString pdfString, PdfTextFormatData textFormat,
		PdfDisplacementCalculator displacementCalculator, PdfUnicodeCalculator unicodeCalculator)
	{
		var segment = pdfString.Value;
		var code = segment;

		double displacement = 0;
		int lastId = -1;

		while (code.Offset < segment.NextOffset)
		{
			// Character spacing is added once for every glyph, the last one included.
			displacement += textFormat.CharacterSpacing * 1000;

			// GetId narrows code to exactly the bytes of one glyph, which is what lets the loop
			// continue from code.NextOffset; if code is not narrowed, as with the null calculator,
			// one pass consumes the whole string.
			int id = unicodeCalculator.GetId(ref code);

			var rect = displacementCalculator.Calculate(id, null);
			if (displacementCalculator.IsVertical)
				displacement += rect.Top - rect.Bottom;
			else
				displacement += rect.Right - rect.Left;

			// The test is on the previous id, so word spacing is added at the glyph after a space
			// (32), and a trailing space adds none.
			if (lastId == ' ')
				displacement += textFormat.WordSpacing * 1000;

			lastId = id;
			code = new ByteArraySegment(code.NextOffset, segment.NextOffset, code.Array);
		}

		return displacement;
	}
}
