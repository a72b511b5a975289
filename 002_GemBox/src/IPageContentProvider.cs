internal interface IPageContentProvider
{
PdfCatalog GetContentStream();
}
