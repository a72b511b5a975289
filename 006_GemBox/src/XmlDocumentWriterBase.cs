/*
 * Gives XML writers a shared XmlWriter and a freshly created XmlDocument.
 */
using System.Xml;

internal abstract class XmlDocumentWriterBase
{
    protected XmlWriter writer;
    protected XmlDocument document;

    public XmlDocumentWriterBase(XmlWriter writer)
    {
        this.writer = writer;
        document = new XmlDocument();
    }
}
