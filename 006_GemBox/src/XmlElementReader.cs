using System;
using System.Collections.Generic;
using System.Xml;

/// Extends the XmlTextReader class and adds methods for more easily handling the XML Element
/// and Attribute nodes.
/// This class serves only for deserialization from XML.
internal sealed class XmlElementReader : XmlTextReader
{
    public XmlElementReader(System.IO.Stream stream)
        : base(stream)
    {
    }

    /// Returns an enumerator that iterates through all name-value pairs of each Attribute
    /// node of the current element.
    public IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> GetAttributes()
    {
        while (this.MoveToNextAttribute())
            yield return new KeyValuePair<string, string>(this.Name, this.Value);

        // Returns the reader to the owning element once the attributes run out, so that Read
        // continues from the element and not from an attribute node. This step runs only if the
        // caller enumerates to the end.
        this.MoveToElement();
    }

    /// Indicates whether the specified Attribute node exists in the current element and returns
    /// its value.
    public bool TryGetAttribute(string name, out string value)
    {
        while (this.MoveToNextAttribute())
            if (this.Name == name)
            {
                value = this.Value;
                // Moving back to the element before returning leaves the reader where it was when
                // the lookup began, whether or not the attribute was found.
                this.MoveToElement();
                return true;
            }

        value = null;
        this.MoveToElement();
        return false;
    }

    /// Indicates whether the element with the specified name is an empty or a closing tag.
    public bool IsEndElement(string name)
    {
        // A self-closing element has no EndElement node, so an empty Element node with the same
        // name is treated as its end as well.
        return this.Name == name && (this.NodeType == XmlNodeType.EndElement
            || this.NodeType == XmlNodeType.Element && this.IsEmptyElement);
    }

    /// Indicates whether the element with the specified name and depth is an empty or a closing tag.
    public bool IsEndElement(string name, int depth)
    {
        // The depth check keeps a nested element with the same name from being taken as the end of
        // the outer one.
        return this.IsEndElement(name) && this.Depth == depth;
    }

    /// Returns an enumerator that iterates through the direct child Element nodes of the current element;
    /// Text nodes are returned as null.
    public IEnumerable<string> GetChildContents()
    {
        int depth = this.Depth;
        string name = this.Name;

        // Deeper descendants are skipped, so only direct children at depth + 1 are yielded. Text
        // is reported as null so callers can tell it apart from element names.
        while (this.ReadUntilEnd(name, depth))
            if (this.Depth > depth + 1)
                continue;
            else if (this.NodeType == XmlNodeType.Element)
                yield return this.Name;
            else if (this.NodeType == XmlNodeType.Text)
                yield return null;
    }

    /// Returns an enumerator that iterates through nested Element nodes with the specified name
    /// inside the current element.
    public IEnumerable<string> GetChildContents(string name)
    {
        foreach (var childName in this.GetChildContents())
            if (childName == name)
                yield return childName;
    }

    /// Reads the next node and indicates whether the end of the element with the specified name has not been reached.
    public bool ReadUntilEnd(string name)
    {
        // Checking before Read stops an empty element from reading past itself. Checking after
        // Read stops the loop at the closing tag.
        return !this.IsEndElement(name) && this.Read() && !this.IsEndElement(name);
    }

    /// Reads the next node and indicates whether the end of the element with the specified name and depth has not been reached.
    public bool ReadUntilEnd(string name, int depth)
    {
        return !this.IsEndElement(name, depth) && this.Read() && !this.IsEndElement(name, depth);
    }

    /// Reads the text content of the current element.
    public string ReadTextContent()
    {
        int depth = this.Depth;
        string name = this.Name;

        // Only the first text node is returned, and the reader stays on it. If there is no text,
        // the element is consumed up to its end and null is returned.
        while (this.ReadUntilEnd(name, depth))
            if (this.Depth <= depth + 1 && this.NodeType == XmlNodeType.Text)
                return this.Value;

        return null;
    }
}
