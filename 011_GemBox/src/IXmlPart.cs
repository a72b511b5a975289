/*
 * XML part that reports its name and content type and whether it should serialize, reads binary
 * data by name and writes XML.
 */
using System.Xml;

internal interface IXmlPart
{
    bool ShouldSerialize();

    string GetContentType();

    string GetPartName();

    byte[] ReadBinary(string name);

    void WriteXml(XmlWriter writer);
}
