internal interface IDocumentModel
{
DocumentInfo GetDocumentInfo();
int PageCount { get; }
MetadataBase GetSettings();
int GetRevision();
IDocumentModel Clone();
DoubleSize GetPage(int index);
EdgeThickness GetPageObject(int index, object key);
void SetPageProperty(int index, object key, object value);
ImageMetadataBase ApplyPageStyle(int index, ImageMetadataBase style);
object GetService(System.Type serviceType);
}
