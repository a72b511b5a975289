/*
 * Converts the text font of a content format to and from the two-element array [font, size] used
 * by the graphics-state Font entry. GetFormatValue builds the array, or returns null when no font
 * is set, and SetFormatValue unpacks it again. Equality and hashing count two arrays as equal when
 * they hold the very same element-0 object and sizes that PdfDoubleComparer finds equal.
 */
using System;

using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.GraphicsStateEntries
{
	internal sealed class Font : IPdfGraphicsStateEntryInfo
	{
		public PdfDictionaryEntryInfo EntryInfo
		{
			get { return PdfGraphicsState.FontEntryInfo; }
		}

		public void SetFormatDataValue(IPdfContentFormatDataProvider provider, PdfGraphicsState state)
		{
			state.GetFont(out PdfBasicFont? font, out double size);
			PdfFormatHelper.SetTextFont(provider, font, size, throwIfMissingMetadata: true);
		}

		public PdfBasicObject? GetFormatValue(PdfContentFormat format)
		{
			PdfBasicFont? font = format.Text.GetFont(out double size);
			if (font != null)
			{
				PdfArray result = PdfArray.Create(2);

				// Element 0 takes the indirect form of the font when one can be made, otherwise
				// the font object itself.
				result.Add(font.MakeIndirectIfPossible().IndirectOrSelf);
				result.Add(PdfNumber.Create(size));

				return result;
			}

			return null;
		}

		public void SetFormatValue(PdfContentFormat format, PdfBasicObject value)
		{
			PdfArray valueArray = (PdfArray)value;
			// Element 0 is an indirect object when GetFormatValue could make the font indirect,
			// otherwise it is the font dictionary itself.
			format.Text.SetFont(PdfBasicFont.FromDictionaryInternal((PdfDictionary)valueArray[0].Direct!), ((PdfNumber)valueArray[1].Direct).Value);
		}

		public bool Equals(PdfBasicObject? x, PdfBasicObject? y)
		{
			return Equals((PdfArray)x!, (PdfArray)y!);
		}

		public int GetHashCode(PdfBasicObject obj)
		{
			PdfArray objArray = (PdfArray)obj;
			// The size is hashed with the same PdfDoubleComparer that the private Equals uses, so
			// arrays that compare equal also hash alike.
			return HashCode.Combine(objArray[0].GetHashCode(), PdfDoubleComparer.Default.GetHashCode(((PdfNumber)objArray[1]).Value));
		}

		private static bool Equals(PdfArray x, PdfArray y)
		{
			return ReferenceEquals(x[0], y[0]) && PdfDoubleComparer.Default.Equals(((PdfNumber)x[1]).Value, ((PdfNumber)y[1]).Value);
		}
	}
}
