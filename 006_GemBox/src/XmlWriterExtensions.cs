/*
 * Helpers that write small XML elements. WriteElement writes a start tag, the value as escaped
 * text and the end tag, with or without a namespace. WriteAttributeElement writes two sibling
 * elements whose names come from resource strings: an empty one carrying attributeValue in an
 * attribute, then one holding text.
 */
using System.Xml;

internal static class XmlWriterExtensions
{
    public static void WriteElement(this XmlWriter writer, string localName, string value)
    {
        writer.WriteStartElement(localName);
        writer.WriteString(value);
        writer.WriteEndElement();
    }
    public static void WriteElement(this XmlWriter writer, string localName, string ns, string value)
    {
        writer.WriteStartElement(localName, ns);
        writer.WriteString(value);
        writer.WriteEndElement();
    }
    public static void WriteAttributeElement(this XmlWriter writer, string attributeValue, string text)
    {
        writer.WriteStartElement(ResourceStrings.GetString(-1865311341));
        writer.WriteAttributeString(ResourceStrings.GetString(-1865309549), attributeValue);
        writer.WriteEndElement();
        writer.WriteStartElement(ResourceStrings.GetString(-1865311360));
        writer.WriteString(text);
        writer.WriteEndElement();
    }
}
