/*
 * Splits a PDF text operand, either a single string or an array of strings and numbers, into
 * ObjectNode tokens using a glyph collection. Numbers in an array become an offset applied to the
 * first token of the next string.
 */
using System;
using System.Collections.Generic;

internal sealed class TokenSequencer
{
	private readonly CharIndexMap charIndexMap;

	public TokenSequencer(ConfigHost host)
	{
		// Only the character index map from the host settings is kept.
		this.charIndexMap = host.GetSettings().GetCharIndexMap();
	}

	public static IEnumerable<ObjectNode> Enumerate(GlyphCollection glyphs, PdfValue value)
	{
		switch (value.GetKind())
		{
			case ValueKind.String:
				return Enumerate(glyphs, (PdfString)value, 0d);
			case ValueKind.Array:
				return Enumerate(glyphs, (PdfArray)value);
			default:
				// Any other operand kind throws.
				throw new InvalidOperationException();
		}
	}

	private static IEnumerable<ObjectNode> Enumerate(GlyphCollection glyphs, PdfArray elements)
	{
		double adjustment = 0d;

		foreach (PdfValue element in elements)
		{
			ValueKind kind = element.GetKind();
			if (kind == ValueKind.Number)
			{
				// Numbers accumulate with their sign flipped until a string arrives. In [-120 (A)
				// 50 30 (B)], the first token of A gets 120 and the first token of B gets -80;
				// numbers after the last string are dropped.
				adjustment = adjustment - ((NumericValue)element).GetDouble();
			}
			else if (kind == ValueKind.String)
			{
				foreach (ObjectNode node in Enumerate(glyphs, (PdfString)element, adjustment))
					yield return node;

				adjustment = 0d;
			}
			else
			{
				throw new InvalidOperationException();
			}
		}
	}

	private static IEnumerable<ObjectNode> Enumerate(GlyphCollection glyphs, PdfString text, double offset)
	{
		ByteSegment bytes = text.GetBytes();
		ByteSegment remaining = bytes;

		while (remaining.Start < bytes.End)
		{
			// Each node receives remaining by reference, and the next segment starts at the End it
			// leaves. Only the first node of the string gets the offset.
			yield return new ObjectNode(glyphs, ref remaining, text.GetEncoding(), offset);

			offset = 0d;
			remaining = new ByteSegment(remaining.End, bytes.End, remaining.Buffer);
		}
	}
}
