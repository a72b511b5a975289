/*
 * Stores the target document, load options and name alongside a package-based DOCX loader.
 */
using System.Xml.XPath;
using GemBox.Document;
using GemBox.Document.DrawingML;

internal sealed class DocxDocumentReader : DocxLoaderBase {
  public DocxDocumentReader(DocumentPackage package, DocumentModel document, DocxLoadOptions options, string name)
      : base(package, options.PreserveUnsupportedFeatures) {
    bryb = document;
    bryd = options;
    bryc = name;
  }
}
