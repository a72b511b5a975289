using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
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

	public static void WriteAttributedElement(this XmlWriter writer, string attributeValue, string value)
	{
		writer.WriteStartElement(StringTable.bvwc(-1060766260));
		writer.WriteAttributeString(StringTable.bvwc(-1060772148), attributeValue);
		writer.WriteEndElement();
		writer.WriteStartElement(StringTable.bvwc(-1060766241));
		writer.WriteString(value);
		writer.WriteEndElement();
	}
}
