/*
 * Named entry with content, an empty check, encoding of a string to bytes, and XML output.
 */
using System.Xml;

internal interface KeyEntry
{
    bool IsEmpty();
    string GetName();
    string GetContent();
    byte[] Encode(string value);
    void WriteXml(XmlWriter writer);
}
