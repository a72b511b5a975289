namespace GemBox.Pdf.Content
{
	public partial struct PdfQuad
	{
	}
}
