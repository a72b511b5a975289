/*
 * Kinds of content element: text, path, image, form, shading, group and mark.
 */
namespace GemBox.Pdf.Content
{
	internal enum PdfContentElementType
	{
		Text,
		Path,
		Image,
		Form,
		Shading,
		Group,
		Mark,
	}
}
