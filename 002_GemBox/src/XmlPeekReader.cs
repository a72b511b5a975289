/// <summary>
/// Wraps an XmlReader and adds a one-node pushback. UnreadNode sets a flag so that the next
/// ReadNext returns true without moving, which lets a caller inspect a node and leave it for the
/// next consumer. ReadSubtreeXml uses this after ReadOuterXml, which already leaves the reader on
/// the node after the subtree.
/// </summary>
internal sealed class XmlPeekReader
{
    internal readonly System.Xml.XmlReader Reader;
    private bool isNodeUnread;

    public XmlPeekReader(System.Xml.XmlReader reader)
    {
        Reader = reader;
    }

    public int GetDepth()
    {
        return Reader.Depth;
    }

    public bool IsContentNode()
    {
        System.Xml.XmlNodeType nodeType = Reader.NodeType;
        // Element, text, CDATA, entity reference and significant whitespace count as content;
        // attributes, comments and plain whitespace do not.
        if (nodeType == System.Xml.XmlNodeType.Element || nodeType == System.Xml.XmlNodeType.Text || nodeType == System.Xml.XmlNodeType.CDATA || nodeType == System.Xml.XmlNodeType.EntityReference || nodeType == System.Xml.XmlNodeType.SignificantWhitespace)
        {
            return true;
        }
        return false;
    }

    public bool IsElement()
    {
        return Reader.NodeType == System.Xml.XmlNodeType.Element;
    }

    public string GetPrefix()
    {
        return Reader.Prefix;
    }

    public string GetLocalName()
    {
        return Reader.LocalName;
    }

    public string GetNamespaceUri()
    {
        string namespaceUri = Reader.NamespaceURI;
        // An empty namespace URI is returned as null, so callers only test for null.
        if (string.IsNullOrEmpty(namespaceUri))
        {
            return null;
        }
        return namespaceUri;
    }

    public bool ReadNext()
    {
        // A pushed-back node is handed out once without advancing the underlying reader.
        if (isNodeUnread)
        {
            isNodeUnread = false;
            return true;
        }
        return Reader.Read();
    }

    public void UnreadNode()
    {
        isNodeUnread = true;
    }

    public bool NextAttribute()
    {
        return Reader.MoveToNextAttribute();
    }

    public bool ReturnToElement()
    {
        return Reader.MoveToElement();
    }

    public string ReadSubtreeXml()
    {
        // ReadOuterXml moves past the subtree. Marking the node unread keeps the next ReadNext on
        // the node it landed on instead of skipping it.
        string xml = Reader.ReadOuterXml();
        UnreadNode();
        return xml;
    }
}
