/*
 * Handles one ExtGState entry: it holds the dictionary entry info, moves the entry's value from a
 * graphics state into a provider, reads and writes it on a content format, and supplies equality
 * and hashing for its values.
 */
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
	// ExtGState dictionary: Page 219-220  
	internal interface IPdfGraphicsStateEntryInfo
	{
		PdfDictionaryEntryInfo EntryInfo { get; }

		void SetFormatDataValue(IPdfContentFormatDataProvider provider, PdfGraphicsState state);

		PdfBasicObject GetFormatValue(PdfContentFormat format);

		void SetFormatValue(PdfContentFormat format, PdfBasicObject value);

		bool Equals(PdfBasicObject x, PdfBasicObject y);

		int GetHashCode(PdfBasicObject obj);
	}
}
