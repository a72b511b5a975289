/*
 * Provides a forward-only cursor over XML content by wrapping an XmlReaderWrapper, so callers read
 * attributes, child nodes and outer markup through one value type. The public Walk overloads build
 * an XmlReader from a stream or text reader with adjusted settings. They advance it to the first
 * content node, pass a cursor to the callback and then dispose the reader. Every copy of a cursor
 * shares the same wrapper, so reading or enumerating through one copy moves the position that all
 * copies see.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

internal struct XmlNodeCursor : IEnumerable<XmlNodeCursor>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly XmlReaderWrapper _reader;

	internal XmlNodeCursor(XmlReaderWrapper reader)
	{
		this._reader = reader;
	}

	private static void Walk(XmlReaderWrapper reader, Action<XmlNodeCursor> expression)
	{
		expression(new XmlNodeCursor(reader));
	}

	private static T Walk<T>(XmlReaderWrapper reader, Func<XmlNodeCursor, T> expression)
	{
		return expression(new XmlNodeCursor(reader));
	}

	private static XmlReaderWrapper CreateReader(XmlReader reader)
	{
		var wrapper = new XmlReaderWrapper(reader);
		// Advances past nodes the wrapper does not treat as content, so the callback's cursor
		// starts on the first content node.
		while (!wrapper.IsContentNode())
			wrapper.ReadNext();

		return wrapper;
	}

	public static void Walk(XmlReader reader, Action<XmlNodeCursor> expression)
	{
		// The reader is disposed even if the callback throws, so a cursor must not be kept or used
		// after Walk returns.
		using (reader)
			Walk(CreateReader(reader), expression);
	}

	/// <summary>
	/// The settings object passed in is changed in place and returned, so the caller's own instance
	/// comes back with these flags set. A null argument yields a fresh default instance. Clearing
	/// XmlResolver means external resources such as DTDs are not fetched.
	/// </summary>
	private static XmlReaderSettings CreateSafeReaderSettings(XmlReaderSettings settings)
	{
		if (settings == null)
			settings = new XmlReaderSettings();

		// We ignore comments and processing instructions but we don't disable them!
		settings.IgnoreComments = true;
		settings.IgnoreProcessingInstructions = true;
		settings.XmlResolver = null;

		return settings;
	}

	private static XmlReader CreateReader(System.IO.TextReader reader, XmlReaderSettings settings, XmlParserContext context)
	{
		return XmlReader.Create(reader, CreateSafeReaderSettings(settings), context);
	}

	public static void Walk(System.IO.TextReader reader, Action<XmlNodeCursor> expression, XmlReaderSettings settings, XmlParserContext context)
	{
		Walk(CreateReader(reader, settings, context), expression);
	}

	private static XmlReader CreateReader(System.IO.Stream stream, XmlReaderSettings settings, XmlParserContext context)
	{
		return XmlReader.Create(stream, CreateSafeReaderSettings(settings), context);
	}

	public static void Walk(System.IO.Stream stream, Action<XmlNodeCursor> expression, XmlReaderSettings settings, XmlParserContext context)
	{
		Walk(CreateReader(stream, settings, context), expression);
	}

	public ChildCursor GetChildren()
	{
		return new ChildCursor(this._reader);
	}

	public bool IsEmpty()
	{
		return this._reader.IsElement();
	}

	public ContentEnumerable GetAttributes()
	{
		return new ContentEnumerable(this._reader);
	}

	public XmlReaderSettings GetSettings()
	{
		return this._reader.Reader.Settings;
	}

	/// <summary>
	/// Returns null when TryReadAttribute reports failure, so an absent attribute can be told apart
	/// from one that holds the default value of T.
	/// </summary>
	public T? ReadOptionalAttribute<T>(string localName, string namespaceUri) where T : struct
	{
		T value;
		if (!this._reader.TryReadAttribute<T>(localName, namespaceUri, out value))
			return null;

		return value;
	}

	public string GetValue()
	{
		return this[ResourceStrings.GetString(-1865397184), ResourceStrings.GetString(-1865291817)];
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string this[string localName, string namespaceUri]
	{
		get
		{
			string value;
			if (!this._reader.TryReadAttribute<string>(localName, namespaceUri, out value))
				return null;

			return value;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string this[string localName]
	{
		get
		{
			return this[localName, null];
		}
	}

	public string GetName()
	{
		return this._reader.ReadOuterXmlAndAdvance();
	}

	public string ResolveNamespace(string prefix)
	{
		return this._reader.Reader.LookupNamespace(prefix);
	}

	public NodeEnumerator GetNodes()
	{
		return new NodeEnumerator(this._reader);
	}

	IEnumerator<XmlNodeCursor> IEnumerable<XmlNodeCursor>.GetEnumerator()
	{
		return this.GetNodes();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetNodes();
	}
}
