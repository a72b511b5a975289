internal interface IPdfGraphicsObject
{
GemBox.Pdf.Content.PdfMatrix GetMatrix();
bool IsClosed();
void SetClosed(bool closed);
GemBox.Pdf.Content.PdfPathContent GetPathContent();
TextAppearance GetPathStyle();
}
