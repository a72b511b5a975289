using System.Xml;

/// <summary>
/// State shared while writing a word-processing document: the source document, the styles, the XML
/// settings and a running id counter.
/// </summary>
internal sealed class DocxWriterContext
{
    private StreamWrapper3 styles;
    /// <summary>
    /// The <see cref="XmlWriterSettings" />.
    /// </summary>
    private System.Xml.XmlWriterSettings xmlSettings;
    private External.Office.Doc.WordDocument document;
    private int lastId;
    public DocxWriterContext(External.Office.Doc.WordDocument document)
    {
        SetDocument(document);
    }
    public External.Office.Doc.WordDocument GetDocument()
    {
        return document;
    }
    public void SetDocument(External.Office.Doc.WordDocument value)
    {
        document = value;
    }
    public StreamWrapper3 GetStyles()
    {
        return styles;
    }
    public void SetStyles(StreamWrapper3 value)
    {
        styles = value;
    }
    /// <summary>
    /// Gets the <see cref="XmlWriterSettings" />.
    /// </summary>
    public System.Xml.XmlWriterSettings GetXmlSettings()
    {
        return xmlSettings;
    }
    /// <summary>
    /// Sets the <see cref="XmlWriterSettings" />.
    /// </summary>
    public void SetXmlSettings(System.Xml.XmlWriterSettings value)
    {
        xmlSettings = value;
    }
    /// <summary>
    /// Increments and returns the id counter.
    /// </summary>
    internal int NextId()
    {
        int id = lastId + 1;
        lastId = id;
        return id;
    }
}
