/*
 * Turns a string operand, or an array of strings and numbers, into a lazy sequence of PdfTextGlyph
 * objects. The PdfTextGlyph constructor receives the code by ref, and each loop resumes at
 * code.NextOffset, so the constructor decides how many bytes one glyph consumes. Array numbers
 * build up a displacement that is passed only to the first glyph of the following string; later
 * glyphs get zero.
 */
using System;
using System.Collections.Generic;
using GemBox.Binary;

namespace GemBox.Pdf.Content.Text.Calculators;

using Objects;

internal class PdfTextGlyphProvider
{
	public PdfTextGlyphProvider(PdfTextFormatData textFormat)
	{
		unicodeCalculator = textFormat.Font!.GetOrCreateUnicodeCalculator();
	}

	public IEnumerable<PdfTextGlyph> GetGlyphs(PdfTextGlyphCollection collection, PdfBasicObject stringOrArray)
	=> stringOrArray.ObjectType switch
	{
		PdfBasicObjectType.String => GetGlyphs(collection, (PdfString) stringOrArray, 0),
		PdfBasicObjectType.Array => GetGlyphs(collection, (PdfArray) stringOrArray),
		_ => throw new InvalidOperationException()
	};

	private IEnumerable<PdfTextGlyph> GetGlyphs(PdfTextGlyphCollection collection, PdfArray array)
	{
		double displacement = 0;

		foreach (PdfBasicObject item in array)
		{
			switch (item.ObjectType)
			{
				case PdfBasicObjectType.Number:
					// Consecutive numbers add up: [-50 -30] gives a displacement of 80 for the
					// next string's first glyph.
					displacement -= ((PdfNumber) item).Value;
					break;
				case PdfBasicObjectType.String:
					foreach (var glyph in GetGlyphs(collection, (PdfString) item, displacement))
						yield return glyph;

					// The reset keeps numbers from carrying past the string they precede; numbers
					// after the last string produce no glyph.
					displacement = 0;
					break;
				default:
					throw new InvalidOperationException();
			}
		}
	}

	private IEnumerable<PdfTextGlyph> GetGlyphs(PdfTextGlyphCollection collection, PdfString pdfString, double displacement)
	{
		ByteArraySegment segment = pdfString.Value;
		var code = segment;

		while (code.Offset < segment.NextOffset)
		{
			yield return new PdfTextGlyph(collection, ref code, pdfString.Form, displacement);

			displacement = 0;
			code = new ByteArraySegment(code.NextOffset, segment.NextOffset, code.Array);
		}
	}

	private readonly PdfUnicodeCalculator unicodeCalculator;
}
