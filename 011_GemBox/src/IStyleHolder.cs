/*
 * Gets and sets a style held as a PdfArray through GetStyle and SetStyle.
 */
#nullable disable

interface IStyleHolder
{
	PdfArray GetStyle();

	void SetStyle(PdfArray p0);
}
