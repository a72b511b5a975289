/*
 * Writes elements that hold only text, with or without a namespace. A name/value pair is written
 * as two sibling elements: the first is empty and carries the name in an attribute, and the second
 * holds the value as text.
 */
using System.Xml;

internal static class XmlWriterExtensions
{
	public static void WriteElementString(this XmlWriter writer, string localName, string value)
	{
		writer.WriteStartElement(localName);
		writer.WriteString(value);
		writer.WriteEndElement();
		return;
	}

	public static void WriteElementString(this XmlWriter writer, string localName, string ns, string value)
	{
		writer.WriteStartElement(localName, ns);
		writer.WriteString(value);
		writer.WriteEndElement();
		return;
	}

	/// <summary>
	/// Both elements are closed here and become siblings inside whatever element the writer
	/// currently has open.
	/// </summary>
	public static void WriteNamedValue(this XmlWriter writer, string name, string value)
	{
		writer.WriteStartElement(ResourceStrings.ResolveString(1898305793));
		writer.WriteAttributeString(ResourceStrings.ResolveString(1898325529), name);
		writer.WriteEndElement();

		writer.WriteStartElement(ResourceStrings.ResolveString(1898305836));
		writer.WriteString(value);
		writer.WriteEndElement();
		return;
	}
}
