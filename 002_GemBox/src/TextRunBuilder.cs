/*
 * Collects glyph codes into either one PDF string or an array of strings and numbers, tracking the
 * total advance and any leading adjustment. Adjustments queue in pendingAdjustment and take effect
 * only when the next glyph arrives. Build returns the content, reports leading and advance, and
 * resets the counters so the next run starts fresh. Number elements are scaled by the value from
 * SetScale, and strings are made with the form from SetEncoding.
 */
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

internal sealed class TextRunBuilder
{
	private readonly BufferWriter writer;
	private PdfArray array;
	private int pendingAdjustment;
	private int leadingAdjustment;
	private int totalAdvance;
	private double scale;
	private PdfStringForm encoding;

	internal TextRunBuilder(BufferWriter writer)
	{
		this.writer = writer;
	}

	internal void SetScale(double value) => scale = value;
	internal void SetEncoding(PdfStringForm value) => encoding = value;
	public void AddAdjustment(int value)	=> pendingAdjustment += value;

	public void AppendGlyph(byte? leadByte, byte code, int advance)
	{
		if (pendingAdjustment != 0)
		{
			bool createSingleTJ = array == null;
			// True when nothing has been written since the last segment was taken.
			bool sameFont = writer.WriteOffset == writer.SegmentStart;

			// Avoid the creation of PdfArray if not needed.
			if (createSingleTJ && sameFont)
			{
				// An adjustment that comes before any glyph, with no array yet, becomes a negated
				// leading value instead of an element. For example, 120 gives leading −120.
				leadingAdjustment = -pendingAdjustment;
			}
			else
			{
				if (createSingleTJ)
					array = PdfArray.Create(3);

				// Bytes written since the last segment are closed off as a string ahead of the
				// number, so the array keeps the written order.
				if (!sameFont)
					array.Add(PdfString.bowi(encoding, writer.TakeSegment()));

				array.Add(PdfNumber.Create(pendingAdjustment * scale));

				// Adjustments stored in the array reduce totalAdvance. For example, a 120
				// adjustment followed by a 500 advance totals 380.
				totalAdvance -= pendingAdjustment;
			}
			
			pendingAdjustment = 0;
		}

		if(leadByte.HasValue) writer.WriteByte(leadByte.Value);
		writer.WriteByte(code);
		totalAdvance += advance;
	}

	internal PdfEncodedContentString Build(bool reverse, out int leading, out int advance)
	{
		PdfEncodedContentString result;
		if (array != null)
		{
			// Bytes after the last number become a final string only if any were written.
			if (writer.WriteOffset > writer.SegmentStart)
				array.Add(PdfString.bowi(encoding, writer.TakeSegment()));

			if (reverse)
			{
				ReverseArray(array);
			}

			result = new PdfEncodedContentString(array);
			array = null;
		}
		else
		{
			// Without an array, everything written goes out as a single string.
			PdfString pdfString = PdfString.bowi(encoding, writer.TakeSegment());

			if (reverse)
			{
				pdfString.bowk();
			}

			result = new PdfEncodedContentString(pdfString);
		}

		leading = leadingAdjustment;
		advance = totalAdvance;

		// The array is cleared only in the array branch, because the string branch never created
		// one.
		pendingAdjustment = 0;
		leadingAdjustment = 0;
		totalAdvance = 0;

		return result;
	}

	private static void ReverseArray(PdfArray items)
	{
		int front, back;
		PdfBasicObject obj1, obj2;

		int halfCount = items.Count / 2;
		// Elements are swapped end for end, and each string among them is reversed in place with
		// bowk, so the run reads backwards at both levels. An odd middle element stays in place
		// and is only reversed.
		for (front = 0, back = items.Count - 1; front < halfCount; front++, back--)
		{
			obj1 = items[front];
			obj2 = items[back];

			if (obj1.ObjectType == PdfBasicObjectType.String)
			{
				((PdfString)obj1).bowk();
			}

			if (obj2.ObjectType == PdfBasicObjectType.String)
			{
				((PdfString)obj2).bowk();
			}

			items[front] = obj2;
			items[back] = obj1;
		}

		// For odd count, reverse middle token.
		if (items.Count % 2 == 1)
		{
			PdfBasicObject obj = items[halfCount];

			if (obj.ObjectType == PdfBasicObjectType.String)
			{
				((PdfString)obj).bowk();
			}
		}
	}
}
