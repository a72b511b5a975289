/*
 * A lightweight cursor over an XML document, built on a peeking scanner. The static Read overloads
 * accept a Stream, a TextReader or an XmlReader. They create an XmlReader that ignores comments
 * and processing instructions, advance to the first content node, call the action with a reader
 * positioned there, and dispose the XmlReader afterwards. Instance members read attributes by
 * name, read typed optional attributes, look up namespaces, return the subtree XML as text, and
 * enumerate child elements. Enumerating the struct itself visits its children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

internal struct XmlNodeReader : IEnumerable<XmlNodeReader>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly XmlPeekReader scanner;

	internal XmlNodeReader(XmlPeekReader xml_scanner)
	{
		this.scanner = xml_scanner;
	}

	private static void Read(XmlPeekReader xml_scanner, Action<XmlNodeReader> action)
	{
		action(new XmlNodeReader(xml_scanner));
	}

	private static T Read<T>(XmlPeekReader xml_scanner, Func<XmlNodeReader, T> func)
	{
		return func(new XmlNodeReader(xml_scanner));
	}

	private static XmlPeekReader CreateScanner(XmlReader xml_reader)
	{
		var xml_scanner = new XmlPeekReader(xml_reader);
		// Skips nodes until the scanner sits on a content node, so the action always starts there.
		while (!xml_scanner.IsContentNode())
			xml_scanner.ReadNext();
		return xml_scanner;
	}

	public static void Read(XmlReader xml_reader, Action<XmlNodeReader> action)
	{
		// The using disposes the XmlReader once the action returns or throws, so the XmlNodeReader
		// passed to the action and anything taken from it should not be used after Read returns.
		using (xml_reader)
			Read(CreateScanner(xml_reader), action);
	}

	private static XmlReaderSettings PrepareSettings(XmlReaderSettings settings)
	{
		// A null settings argument gets a new XmlReaderSettings, while a supplied one is modified
		// in place, so the caller's object ends up ignoring comments and processing instructions.
		if (settings == null)
			settings = new XmlReaderSettings();
		settings.IgnoreComments = true;
		settings.IgnoreProcessingInstructions = true;
		return settings;
	}

	private static XmlReader CreateReader(TextReader text_reader, XmlReaderSettings settings, XmlParserContext context)
	{
		return XmlReader.Create(text_reader, PrepareSettings(settings), context);
	}

	public static void Read(TextReader text_reader, Action<XmlNodeReader> action, XmlReaderSettings settings, XmlParserContext context)
	{
		Read(CreateReader(text_reader, settings, context), action);
	}

	private static XmlReader CreateReader(Stream stream, XmlReaderSettings settings, XmlParserContext context)
	{
		return XmlReader.Create(stream, PrepareSettings(settings), context);
	}

	public static void Read(Stream stream, Action<XmlNodeReader> action, XmlReaderSettings settings, XmlParserContext context)
	{
		Read(CreateReader(stream, settings, context), action);
	}

	public ObjectLabel GetAttributes()
	{
		return new ObjectLabel(this.scanner);
	}

	public bool CanAdvance()
	{
		return this.scanner.IsElement();
	}

	public ItemEnumerable GetValueAccessor()
	{
		return new ItemEnumerable(this.scanner);
	}

	public XmlReaderSettings GetSettings()
	{
		return this.scanner.InnerReader.Settings;
	}

	public T? GetOptional<T>(string localName, string namespaceURI) where T : struct
	{
		// Returns null whenever TryGetAttribute returns false, which lets a missing attribute be
		// told apart from a default T.
		if (this.scanner.TryGetAttribute<T>(localName, namespaceURI, out T val))
			return val;

		return null;
	}

	public string GetLanguage()
	{
		return this[ResourceStrings.ResolveString(1898346274), ResourceStrings.ResolveString(1898341714)];
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string this[string localName, string namespaceURI] {
		get {
			// Returns null when TryGetAttribute returns false, so callers test for null rather
			// than catching an exception.
			if (this.scanner.TryGetAttribute<string>(localName, namespaceURI, out string val))
				return val;

			return null;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string this[string localName] {
		get {
			// The single-name form looks the attribute up with a null namespace URI.
			return this[localName, null];
		}
	}

	public string GetText()
	{
		return this.scanner.ReadSubtreeXml();
	}

	public string LookupNamespace(string prefix)
	{
		return this.scanner.InnerReader.LookupNamespace(prefix);
	}

	public ObjectEnumerator GetChildren()
	{
		return new ObjectEnumerator(this.scanner);
	}

	/// <summary>
	/// Both interface enumerators return GetChildren, so a foreach over this struct visits its
	/// child nodes.
	/// </summary>
	IEnumerator<XmlNodeReader> IEnumerable<XmlNodeReader>.GetEnumerator()
	{
		return this.GetChildren();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetChildren();
	}
}
