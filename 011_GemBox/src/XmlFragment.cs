/*
 * Holds an element name and an optional callback that writes content to an XmlWriter; both are
 * fixed at construction and returned unchanged by the getters.
 */
using System;
using System.Xml;

internal sealed class XmlFragment {
    private readonly string elementName;
    private readonly Action<XmlWriter> writeContent;

    public XmlFragment(string initialXml, Action<XmlWriter> value = null) {
        this.elementName = initialXml;
        this.writeContent = value;
    }

    public string GetElementName() => this.elementName;

    public Action<XmlWriter> GetWriteContent() => this.writeContent;
}
