/*
 * Grows a quad by moving each corner diagonally outward by a fixed amount; e.g. the corners of
 * (0,0,1,1) inflated by 1 span (-1,-1) to (2,2).
 */
namespace GemBox.Pdf.Content
{
	public partial struct PdfQuad
	{
		internal void Inflate(double value)
		{
			// Expand in all 4 directions by 'value'.
			this.Corner0 = new GemBox.Pdf.Content.PdfPoint(this.Corner0.X - value, this.Corner0.Y - value);
			this.Corner1 = new GemBox.Pdf.Content.PdfPoint(this.Corner1.X + value, this.Corner1.Y - value);
			this.Corner2 = new GemBox.Pdf.Content.PdfPoint(this.Corner2.X + value, this.Corner2.Y + value);
			this.Corner3 = new GemBox.Pdf.Content.PdfPoint(this.Corner3.X - value, this.Corner3.Y + value);
		}
	}
}
