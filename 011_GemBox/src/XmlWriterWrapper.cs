using System;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

/// <summary>
/// Forwards every member to inner unchanged, so a subclass overrides only the calls it needs to
/// alter.
/// </summary>
internal abstract class XmlWriterWrapper : System.Xml.XmlWriter
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected readonly System.Xml.XmlWriter inner;

	private protected XmlWriterWrapper(System.Xml.XmlWriter writer)
	{
		this.inner = writer;
	}

	public override System.Xml.WriteState WriteState => inner.WriteState;

	public override void Close() => inner.Close();

	public override void Flush() => inner.Flush();

	public override string? LookupPrefix(string ns) => inner.LookupPrefix(ns);

	public override void WriteBase64(byte[] buffer, int index, int count) => inner.WriteBase64(buffer, index, count);

	public override void WriteCData(string? text) => inner.WriteCData(text);

	public override void WriteCharEntity(char ch) => inner.WriteCharEntity(ch);

	public override void WriteChars(char[] buffer, int index, int count) => inner.WriteChars(buffer, index, count);

	public override void WriteComment(string? text) => inner.WriteComment(text);

	public override void WriteDocType(string name, string? pubid, string? sysid, string? subset) => inner.WriteDocType(name, pubid, sysid, subset);

	public override void WriteEndAttribute() => inner.WriteEndAttribute();

	public override void WriteEndDocument() => inner.WriteEndDocument();

	public override void WriteEndElement() => inner.WriteEndElement();

	public override void WriteEntityRef(string name) => inner.WriteEntityRef(name);

	public override void WriteFullEndElement() => inner.WriteFullEndElement();

	public override void WriteProcessingInstruction(string name, string? text) => inner.WriteProcessingInstruction(name, text);

	public override void WriteRaw(char[] buffer, int index, int count) => inner.WriteRaw(buffer, index, count);

	public override void WriteRaw(string data) => inner.WriteRaw(data);

	public override void WriteStartAttribute(string? prefix, string localName, string? ns) => inner.WriteStartAttribute(prefix, localName, ns);

	public override void WriteStartDocument() => inner.WriteStartDocument();

	public override void WriteStartDocument(bool standalone) => inner.WriteStartDocument(standalone);

	public override void WriteStartElement(string? prefix, string localName, string? ns) => inner.WriteStartElement(prefix, localName, ns);

	public override void WriteString(string? text) => inner.WriteString(text);

	public override void WriteSurrogateCharEntity(char lowChar, char highChar) => inner.WriteSurrogateCharEntity(lowChar, highChar);

	public override void WriteWhitespace(string? ws) => inner.WriteWhitespace(ws);

	public override System.Xml.XmlWriterSettings? Settings => inner.Settings;

	public override void WriteAttributes(XmlReader reader, bool defattr) => inner.WriteAttributes(reader, defattr);

	public override void WriteBinHex(byte[] buffer, int index, int count) => inner.WriteBinHex(buffer, index, count);

	public override void WriteName(string name) => inner.WriteName(name);

	public override void WriteNmToken(string name) => inner.WriteNmToken(name);

	public override void WriteNode(System.Xml.XPath.XPathNavigator navigator, bool defattr) => inner.WriteNode(navigator, defattr);

	public override void WriteNode(XmlReader reader, bool defattr) => inner.WriteNode(reader, defattr);

	public override void WriteQualifiedName(string localName, string? ns) => inner.WriteQualifiedName(localName, ns);

	public override void WriteValue(bool value) => inner.WriteValue(value);

	public override void WriteValue(DateTime value) => inner.WriteValue(value);

	public override void WriteValue(decimal value) => inner.WriteValue(value);

	public override void WriteValue(double value) => inner.WriteValue(value);

	public override void WriteValue(float value) => inner.WriteValue(value);

	public override void WriteValue(int value) => inner.WriteValue(value);

	public override void WriteValue(long value) => inner.WriteValue(value);

	public override void WriteValue(object value) => inner.WriteValue(value);

	public override void WriteValue(string? value) => inner.WriteValue(value);

	public override string? XmlLang => inner.XmlLang;

	public override XmlSpace XmlSpace => inner.XmlSpace;
}
