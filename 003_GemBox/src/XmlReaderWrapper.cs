using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

internal sealed class XmlReaderWrapper : IDisposable
{
    /// <summary>
    /// Bit flags indexed by XmlNodeType for the node types treated as text content.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly int ContentNodeMask = (1 << (int)XmlNodeType.Text) | (1 << (int)XmlNodeType.CDATA) | (1 << (int)XmlNodeType.Whitespace) | (1 << (int)XmlNodeType.SignificantWhitespace);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly XmlReader reader;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly char[] WhitespaceChars = { ' ', '\r', '\n', '\t' };

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool holdCurrent;

    /// <summary>
    /// Comments and processing instructions are skipped, while whitespace nodes are kept so
    /// xml:space can be honoured.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XmlReaderSettings Settings = new XmlReaderSettings { IgnoreComments = true, IgnoreProcessingInstructions = true, IgnoreWhitespace = false };

    public XmlReaderWrapper(Stream stream)
    {
        reader = XmlReader.Create(stream, Settings);
    }

    public XmlReaderWrapper(string text, bool preserveSpace)
    {
        // With preserveSpace, the parser context sets xml:space="preserve" for the whole fragment.
        reader = XmlReader.Create(new StringReader(text), Settings, preserveSpace ? new XmlParserContext(null, null, null, System.Xml.XmlSpace.Preserve) : null);
    }

    public XmlReaderWrapper(XmlReader reader)
    {
        this.reader = reader;
    }

    internal static string TrimLeadingWhitespace(string value)
    {
        return value.TrimStart(WhitespaceChars);
    }

    internal static string TrimTrailingWhitespace(string value)
    {
        return value.TrimEnd(WhitespaceChars);
    }

    /// <summary>
    /// Gets the name of the current node without the namespace prefix. It returns empty string if node does not have a name (for example, Text or Comment node).
    /// </summary>
    /// <value>The name of the node.</value>
    public string LocalName()
    {
        return reader.LocalName;
    }

    public XmlSpace XmlSpace()
    {
        return reader.XmlSpace;
    }

    /// <summary>
    /// Gets the type of the current node.
    /// </summary>
    /// <value>The type of the node.</value>
    public XmlNodeType NodeType()
    {
        return reader.NodeType;
    }

    /// <summary>
    /// Gets the depth of the current node in the XML element stack.
    /// </summary>
    /// <value>The depth of the current node in the XML element stack.</value>
    public int Depth()
    {
        return reader.Depth;
    }

    /// <summary>
    /// Get a value indicating whether the current node is an empty <see cref="System.Xml.XmlNodeType.Element"/> (for example, <c>&lt;MyElement/&gt;</c>).
    /// </summary>
    /// <value><c>true</c> if the current node is an element (<see cref="System.Xml.XmlNodeType.Element"/>) that ends with <c>/&gt;</c>; otherwise, <c>false</c>.</value>
    public bool IsEmptyElement()
    {
        return reader.IsEmptyElement;
    }

    /// <summary>
    /// Gets the number of attributes on the current node.
    /// </summary>
    /// <value>The number of attributes on the current node.</value>
    public int AttributeCount()
    {
        return reader.AttributeCount;
    }

    public bool IsContentNode()
    {
        // A shift of the node type tested against the content mask.
        return (1 << (int)reader.NodeType & ContentNodeMask) != 0;
    }

    /// <summary>
    /// Reads the value of the current node.
    /// </summary>
    /// <param name="noXmlSpace">When this method returns, <c>true</c> if no xml:space scope applies to the current node; otherwise, <c>false</c>.</param>
    /// <returns>The value of the current node.</returns>
    public string GetValue(out bool noXmlSpace)
    {
        noXmlSpace = reader.XmlSpace == System.Xml.XmlSpace.None;
        return reader.Value;
    }

    public void HoldCurrent()
    {
        // The next Advance call returns true without reading, so the current node is processed
        // again.
        holdCurrent = true;
    }

    public void MoveToNextElement()
    {
        while (reader.Read())
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                break;
            }
        }
    }

    public bool Advance()
    {
        if (holdCurrent)
        {
            holdCurrent = false;
            return true;
        }

        return reader.Read();
    }

    public string ReadText()
    {
        // Text is trimmed of space, CR, LF and tab only when no xml:space scope applies.
        return reader.XmlSpace != System.Xml.XmlSpace.None ? reader.ReadString() : reader.ReadString().Trim(WhitespaceChars);
    }

    public string GetAttribute(string name)
    {
        // Scans forward from the current attribute position; the reader is always moved back to
        // the element, whether or not the name is found.
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == name)
            {
                string value = reader.Value;
                reader.MoveToElement();
                return value;
            }
        }
        reader.MoveToElement();
        return null;
    }

    public string ReadOuterXmlString()
    {
        return reader.ReadOuterXml();
    }

    public XmlNodeReader ReadSubtree()
    {
        // Materializes the current node into a DOM and advances the reader past it.
        return new XmlNodeReader(new XmlDocument().ReadNode(reader));
    }

    public void Dispose()
    {
        reader.Close();
    }

    internal struct AttributeEnumerator : IEnumerator<KeyValuePair<string, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly XmlReader reader;

        internal AttributeEnumerator(XmlReader reader)
        {
            this.reader = reader;
        }

        /// <summary>Gets the element at the current position of the enumerator.</summary>
        /// <returns>The element in the collection at the current position of the enumerator.</returns>
        public KeyValuePair<string, string> Current => new KeyValuePair<string, string>(string.IsNullOrEmpty(reader.Prefix) ? reader.LocalName : reader.Prefix + StringTable.GetLabel(-535622782) + reader.LocalName, reader.Value);

        public bool MoveNext()
        {
            return reader.MoveToNextAttribute();
        }

        /// <summary>Releases all resources used by this <see cref="AttributeEnumerator"/>.</summary>
        public void Dispose() => reader.MoveToElement();

        /// <summary>Sets the enumerator to its initial position, which is before the first element in the collection.</summary>
        public void Reset() => reader.MoveToElement();

        object IEnumerator.Current => Current;
    }

    internal struct AttributeCollection : IEnumerable<KeyValuePair<string, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly XmlReaderWrapper owner;

        internal AttributeCollection(XmlReaderWrapper owner)
        {
            this.owner = owner;
        }

        public XmlReaderWrapper.AttributeEnumerator GetEnumerator() => new XmlReaderWrapper.AttributeEnumerator(owner.reader);

        /// <summary>Returns an enumerator that iterates through the attribute of a collection.</summary>
        /// <returns>An <see cref="XmlReaderWrapper.AttributeEnumerator"/> that is the enumerator for the attribute collection.</returns>
        IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator() => GetEnumerator();

        /// <summary>Returns an enumerator that iterates through the attribute of a collection.</summary>
        /// <returns>An <see cref="XmlReaderWrapper.AttributeEnumerator"/> that is the enumerator for the attribute collection.</returns>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
