using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
	// Used to get information about current pdf content processing state, 
	// with some limitations,
	// while validating its content.
	// Page: 111-112.
	internal interface IPdfValidatingExtendedContentContext
	{
		// Text matrix: T[m] p.252. 
		// Used when processing Glyph3 glyph type.
		PdfMatrix TextTransform { get; }
	}
}
