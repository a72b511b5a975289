using System;
using System.Globalization;

/// <summary>
/// Represents a reader that provides fast, non-cached, forward-only access to XML data.
/// </summary>
internal sealed class XmlReaderWrapper2 : System.Xml.XmlReader
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Xml.XmlTextReader reader;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="XmlReaderWrapper2"/> class.
    /// </summary>
    /// <param name="stream">The input stream.</param>
    public XmlReaderWrapper2(System.IO.Stream stream)
    {
        this.reader = new System.Xml.XmlTextReader(stream);
        // A null resolver keeps external resources referenced by the document from being fetched.
        this.reader.XmlResolver = null;
    }

    /// <summary>
    /// Gets the type of the current node.
    /// </summary>
    public override System.Xml.XmlNodeType NodeType => this.reader.NodeType;

    /// <summary>
    /// Gets the local name of the current node.
    /// </summary>
    public override string LocalName => this.reader.LocalName;

    /// <summary>
    /// Gets the namespace URI (as defined in the W3C Namespace specification) of the node on which the reader is positioned.
    /// </summary>
    public override string NamespaceURI => this.reader.NamespaceURI;

    /// <summary>
    /// Gets the namespace prefix associated with the current node.
    /// </summary>
    public override string Prefix => this.reader.Prefix;

    /// <summary>
    /// Returns a value indicating whether the current node has a Value.
    /// </summary>
    public override bool HasValue => this.reader.HasValue;

    /// <summary>
    /// Gets the text value of the current node.
    /// </summary>
    public override string Value => this.reader.Value;

    /// <summary>
    /// Gets the depth of the current node in the XML element stack.
    /// </summary>
    public override int Depth => this.reader.Depth;

    /// <summary>
    /// Gets the base URI of the current node.
    /// </summary>
    public override string BaseURI => this.reader.BaseURI;

    /// <summary>
    /// Gets a value indicating whether the current node is an empty element.
    /// </summary>
    public override bool IsEmptyElement => this.reader.IsEmptyElement;

    /// <summary>
    /// Gets the number of XML attribute on the current node.
    /// </summary>
    public override int AttributeCount => this.reader.AttributeCount;

    /// <summary>
    /// Gets a value indicating whether the XmlReader is positioned at the end of the stream.
    /// </summary>
    public override bool EOF => this.reader.EOF;

    /// <summary>
    /// Gets the state of the reader.
    /// </summary>
    public override System.Xml.ReadState ReadState => this.reader.ReadState;

    /// <summary>
    /// Gets the XmlNameTable associated with this implementation.
    /// </summary>
    public override System.Xml.XmlNameTable NameTable => this.reader.NameTable;

    /// <summary>
    /// Checks whether the reader has more elements in given scope.
    /// </summary>
    /// <param name="element">A local name of the element scope name.</param>
    /// <returns><c>true</c> if there are more elements; otherwise <c>false</c>.</returns>
    public bool ReadUntilElement(string element)
    {
        // Returns false at once when already on the end of the scope or on an empty element of
        // that name; otherwise advances to the next start element inside the scope.
        if (this.IsElementEnd(element))
            return false;

        while (this.reader.Read())
        {
            if (this.IsElementEnd(element))
                return false;
            if (this.reader.NodeType == System.Xml.XmlNodeType.Element)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Gets <see cref="object"/> from the current element value of specified <see cref="System.Type"/>.
    /// <para>Advances the reader to the next node.</para>
    /// </summary>
    /// <param name="type">The <see cref="System.Type"/> to convert the value to.</param>
    /// <returns>The converted value.</returns>
    public object ReadValueAs(System.Type type)
    {
        // Reads one node ahead and converts its text with invariant culture, so an empty or
        // non-text node may fail conversion.
        this.reader.Read();
        return Convert.ChangeType(this.reader.Value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Checks whether the reader has an element of given name and is of give type or has reached the end of it.
    /// </summary>
    /// <param name="element">The local name of the element name.</param>
    /// <returns><c>true</c> on success; otherwise <c>false</c>.</returns>
    public bool IsElementEnd(string element)
    {
        // Matches on the qualified name, so a prefixed element does not match a bare local name.
        return this.reader.Name == element && (this.reader.NodeType == System.Xml.XmlNodeType.Element && this.reader.IsEmptyElement || this.reader.NodeType == System.Xml.XmlNodeType.EndElement);
    }

    /// <summary>
    /// Gets the required attribute of current node.
    /// </summary>
    /// <param name="attribute">The attribute name.</param>
    /// <returns>The <see cref="string"/> attribute value on success; otherwise throws exception.</returns>
    public string GetRequiredAttribute(string attribute)
    {
        return GemBox.Spreadsheet.Utilities.GetReqAttrString(this.reader, attribute);
    }

    public override string GetAttribute(string name)
    {
        return this.reader.GetAttribute(name);
    }

    public override string GetAttribute(string name, string namespaceURI)
    {
        return this.reader.GetAttribute(name, namespaceURI);
    }

    public override string GetAttribute(int i)
    {
        return this.reader.GetAttribute(i);
    }

    public override bool MoveToAttribute(string name)
    {
        return this.reader.MoveToAttribute(name);
    }

    public override bool MoveToAttribute(string name, string ns)
    {
        return this.reader.MoveToAttribute(name, ns);
    }

    public override bool MoveToFirstAttribute()
    {
        return this.reader.MoveToFirstAttribute();
    }

    public override bool MoveToNextAttribute()
    {
        return this.reader.MoveToNextAttribute();
    }

    public override bool MoveToElement()
    {
        return this.reader.MoveToElement();
    }

    public override bool ReadAttributeValue()
    {
        return this.reader.ReadAttributeValue();
    }

    public override bool Read()
    {
        return this.reader.Read();
    }

    public override void Close()
    {
        this.reader.Close();
    }

    public override string LookupNamespace(string prefix)
    {
        return this.reader.LookupNamespace(prefix);
    }

    public override void ResolveEntity()
    {
        this.reader.ResolveEntity();
    }

    protected override void Dispose(bool disposing)
    {
        // Closing is guarded so repeated Dispose calls close the inner reader only once.
        if (!this.disposed)
        {
            if (disposing)
                this.reader?.Close();

            this.disposed = true;
        }
        base.Dispose(disposing);
    }
}
