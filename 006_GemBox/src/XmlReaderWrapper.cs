/*
 * Wraps an XmlReader and adds a one-step deferral: after a call that already advanced the reader,
 * the next ReadNext returns true without reading, so no node is skipped.
 */
#nullable disable

using System.Xml;

internal sealed class XmlReaderWrapper
{
    internal readonly XmlReader Reader;
    private bool readDeferred;

    public XmlReaderWrapper(XmlReader reader)
    {
        Reader = reader;
    }

    public int GetDepth()
        => Reader.Depth;

    public bool IsContentNode()
    {
        XmlNodeType nodeType = Reader.NodeType;
        return nodeType == XmlNodeType.Element
            || nodeType == XmlNodeType.Text
            || nodeType == XmlNodeType.CDATA
            || nodeType == XmlNodeType.EntityReference
            || nodeType == XmlNodeType.SignificantWhitespace;
    }

    public bool IsElement()
        => Reader.NodeType == XmlNodeType.Element;

    public string GetPrefix()
        => Reader.Prefix;

    public string GetLocalName()
        => Reader.LocalName;

    public string GetNamespaceUri()
    {
        var uri = Reader.NamespaceURI;
        return string.IsNullOrEmpty(uri) ? null : uri;
    }

    public bool ReadNext()
    {
        if (readDeferred)
        {
            readDeferred = false;
            return true;
        }

        return Reader.Read();
    }

    public void DeferRead()
        => readDeferred = true;

    public bool MoveToNextAttribute()
        => Reader.MoveToNextAttribute();

    public bool MoveToOwnerElement()
        => Reader.MoveToElement();

    /// <summary>
    /// ReadOuterXml leaves the reader on the node after the element, so a plain Read in the next
    /// ReadNext would step past that node.
    /// </summary>
    public string ReadOuterXmlAndAdvance()
    {
        string xml = Reader.ReadOuterXml();
        DeferRead();
        return xml;
    }
}
