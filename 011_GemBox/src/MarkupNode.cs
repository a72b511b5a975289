/*
 * An element node of a markup tree that holds a lower-cased name, case-insensitive string
 * attributes and an owned child collection. Void elements, as decided by HtmlCodec from the name,
 * are read-only: they get no child collection and reject child items and markup parsing. Typed
 * attribute reads fall back to a default when the attribute is absent or cannot be parsed.
 * ParseMarkup rebuilds the children through MarkupParser, and ToMarkup writes them back
 * unformatted. The style property set is created lazily from the owning document's file
 * properties, which are found by walking up the parents.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

internal sealed class MarkupNode : INode2
{
	private static readonly string[] Empty = Array.Empty<string>();
	private static readonly char[] Separator = { ' ' };
	private readonly string name;
	private readonly bool hasData;

	private Dictionary<string, string> strings;

	private OwnedItemCollection children;
	private PropertySet2 style;

	public MarkupNode(string name, params INode2[] items)
	{
		this.name = name.ToLowerInvariant();
		this.hasData = HtmlCodec.IsVoidElement(this.GetName());

		if (items != null && items.Length != 0)
		{
			// Items passed to a void element throw instead of being dropped.
			if (this.IsReadOnly())
				throw new InvalidOperationException("Parent " + name + " can't have Property bag elements because it has Element values.");
			else
				foreach (var item in items)
					this.GetChildren().Add(item);
		}
	}

	public string GetName() => this.name;
	public bool IsReadOnly() => this.hasData;

	public override NodeKind2 Kind() => NodeKind2.Element;

	public Presentation2 GetFirstElement()
	{
		// Walks up the ancestors to the nearest Document node; a detached node returns null.
		for (var current = this.GetParent(); current != null; current = current.GetParent())
			if (current.Kind() == NodeKind2.Document)
				return (Presentation2)(object)current;

		return null;
	}

	public IEnumerable<KeyValuePair<string, string>> Attributes
	{
		get
		{
			if (this.strings != null)
			{
				foreach (var item in this.strings)
					yield return new KeyValuePair<string, string>(item.Key, item.Value);
			}
		}
	}

	public OwnedItemCollection GetChildren()
	{
		// Created on first request. For a read-only node it stays null.
		if (this.children == null && !this.IsReadOnly())
			this.children = new OwnedItemCollection(this);

		return this.children;
	}

	public string ToMarkup()
	{
		// A null or empty child collection gives an empty string without invoking the writer.
		if (this.children == null || this.children.Count == 0)
			return string.Empty;

		using (var writer = new StringWriter())
		{
			new XmlNodeWriter2(writer, WriterOptions.DisableFormatting).WriteInlineChildren(this);
			return writer.ToString();
		}
	}

	public void ParseMarkup(string data)
	{
		if (this.IsReadOnly())
			throw new InvalidOperationException("Invalid to be called when property bag.");

		// Null or empty input drops the child collection altogether, and GetChildren creates a new
		// one on demand.
		if (string.IsNullOrEmpty(data))
			this.children = null;
		else
		{
			this.GetChildren().Clear();

			using (var reader = new CharCursor(data))
				new MarkupParser(reader).Parse(this);
		}
	}

	public string GetText()
	{
		var text = new StringBuilder();

		TextExtractor.AppendText(this, text, false);

		return text.ToString();
	}

	public string GetIdValue()
	{
		return this.GetAttribute(Names.Id, (string)null);
	}

	public string GetClassValue()
	{
		return this.GetAttribute(Names.Class, (string)null);
	}

	public string GetStyleValue()
	{
		return this.GetAttribute(Names.Style, (string)null);
	}

	public string GetTypeValue()
	{
		return this.GetAttribute(Names.Type, (string)null);
	}

	public bool IsHidden()
	{
		return this.HasAttribute(Names.Hidden);
	}

	public bool IsDisabled()
	{
		return this.HasAttribute(Names.Disabled);
	}

	public bool IsLocked()
	{
		return this.HasAttribute(Names.Locked);
	}

	public bool IsVisible()
	{
		return this.HasAttribute(Names.Visible);
	}

	public string[] GetClassNames()
	{
		// Splits on spaces and drops empty entries, so " a  b " gives a and b. A missing class
		// attribute gives the shared empty array.
		return this.GetClassValue()?.Split(Separator, StringSplitOptions.RemoveEmptyEntries) ?? Empty;
	}

	public bool HasAttribute(string name)
	{
		return this.strings != null && this.strings.ContainsKey(name);
	}

	public string RequireAttribute(string name)
	{
		if (this.strings != null && this.strings.TryGetValue(name, out string value))
			return value;

		throw new InvalidOperationException("Value of " + name + " is required.");
	}

	public string GetAttribute(string name, string defaultValue)
	{
		if (this.strings != null && this.strings.TryGetValue(name, out string value))
			return value;

		return defaultValue;
	}

	public double GetAttribute(string name, double defaultValue)
	{
		// Parsed with the invariant culture, so "1.5" reads as 1.5 in any locale, and an
		// unparsable value falls back to the default.
		if (this.strings != null && this.strings.TryGetValue(name, out string value) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
			return d;

		return defaultValue;
	}

	public bool GetAttribute(string name, bool defaultValue)
	{
		// Matching ignores case. An empty value means false, and unrecognised text such as "maybe"
		// yields the default.
		if (this.strings != null && this.strings.TryGetValue(name, out string value))
			switch (value.ToLowerInvariant())
			{
				case "1":
				case "y":
				case "yes":
				case "true":
					return true;
				case "":
				case "0":
				case "n":
				case "no":
				case "false":
					return false;
			}

		return defaultValue;
	}

	public void SetAttribute(string name, int value)
	{
		this.SetAttribute(name, value.ToString(CultureInfo.InvariantCulture));
	}

	public void SetAttribute(string name, string value)
	{
		// Keys are compared ordinal-ignore-case, so Id and id are one attribute. A null value is
		// stored as an empty string.
		this.strings ??= new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		this.strings[name] = value ?? string.Empty;
	}

	public void RemoveAttribute(string name)
	{
		this.strings?.Remove(name);
	}

	public void ClearAttributes()
	{
		this.strings = null;
	}

	public PropertySet2 GetStyle()
	{
		// Cached after the first call. With no owning document the default file properties are
		// used, and that result is kept even if the node is attached later.
		return this.style ?? (this.style = (this.GetFirstElement()?.GetFileProperties() ?? FileProperties.Default).CreatePropertySet(this));
	}
}
