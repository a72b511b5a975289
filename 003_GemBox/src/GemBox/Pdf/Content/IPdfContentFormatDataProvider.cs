/*
 * Reads and writes a document's content format data, with a separate field setter.
 */
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
	internal interface IPdfContentFormatDataProvider : IPdfDocumentProvider
	{
		PdfContentFormatData FormatData { get; set; }

		void SetFormatDataField(PdfContentFormatData value);
	}
}
