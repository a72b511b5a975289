/*
 * A document node that owns a fixed container node and a root markup node, which is created
 * lazily. The root's children hold a leading part and a trailing part, found by name or created on
 * demand and then cached in fields. The static Open overloads parse either markup text or a stream
 * with MarkupParser, passing on a URI resolver and a password. The Save overloads fill in defaults
 * and hand off to a stream-based Save.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class Presentation2 : INode2
{
	/// <summary>
	/// Stays null until GetRootPart first runs. The two part fields below stay null until a lookup
	/// finds the node or an add creates it.
	/// </summary>
	private MarkupNode rootPart;

	private MarkupNode leadingPart;

	private MarkupNode trailingPart;

	private FileProperties fileProperties;

	private readonly DocumentTypeNode container;

	private readonly IUriResolver uriResolver;

	private readonly string password;

	/// <summary>
	/// Uses a DefaultLoadOptions built with null as the resolver, and no password.
	/// </summary>
	public Presentation2() : this(new DefaultLoadOptions(null), null)
	{
	}

	public Presentation2(IUriResolver uriResolver, string password)
	{
		this.container = new DocumentTypeNode(StringTable.GetString(-1060905008));
		// Sets the owner so the container node refers back to this document.
		this.GetContainer().SetOwner(this);
		this.uriResolver = uriResolver;
		this.password = password;
	}

	public DocumentTypeNode GetContainer()
	{
		return this.container;
	}

	public IUriResolver GetLoadOptions()
	{
		return this.uriResolver;
	}

	public string GetPassword()
	{
		return this.password;
	}

	public override NodeKind2 NodeKind => NodeKind2.Document;

	/// <summary>
	/// Created on the first call and then reused for this instance.
	/// </summary>
	internal FileProperties GetFileProperties()
	{
		if (this.fileProperties == null)
		{
			this.fileProperties = new FileProperties(this);
		}
		return this.fileProperties;
	}

	internal MarkupNode GetRootPart()
	{
		if (this.rootPart == null)
		{
			this.rootPart = new MarkupNode(StringTable.GetString(-1060905008), Array.Empty<INode2>());
			this.rootPart.SetOwner(this);
		}
		return this.rootPart;
	}

	/// <summary>
	/// A successful lookup is cached, so later calls skip the search. A miss leaves the field null,
	/// so the search runs again on the next call.
	/// </summary>
	internal bool HasLeadingPart()
	{
		if (this.leadingPart != null)
		{
			return true;
		}
		this.leadingPart = this.GetRootPart().GetChildren().FindByName(StringTable.GetString(-1060724903));
		return this.leadingPart != null;
	}

	internal bool HasTrailingPart()
	{
		if (this.trailingPart != null)
		{
			return true;
		}
		this.trailingPart = this.GetRootPart().GetChildren().FindByName(StringTable.GetString(-1060871010));
		return this.trailingPart != null;
	}

	public MarkupNode GetOrAddLeadingPart()
	{
		if (this.leadingPart == null)
		{
			this.leadingPart = this.GetRootPart().GetChildren().FindByName(StringTable.GetString(-1060724903));
			if (this.leadingPart == null)
			{
				this.leadingPart = new MarkupNode(StringTable.GetString(-1060724903), Array.Empty<INode2>());
				// Inserting at index 0 puts the leading part before all existing root children.
				// The trailing part below is appended at the end instead.
				this.GetRootPart().GetChildren().Insert(0, this.leadingPart);
			}
		}
		return this.leadingPart;
	}

	public MarkupNode GetOrAddTrailingPart()
	{
		if (this.trailingPart == null)
		{
			this.trailingPart = this.GetRootPart().GetChildren().FindByName(StringTable.GetString(-1060871010));
			if (this.trailingPart == null)
			{
				this.trailingPart = new MarkupNode(StringTable.GetString(-1060871010), Array.Empty<INode2>());
				this.GetRootPart().GetChildren().Add(this.trailingPart);
			}
		}
		return this.trailingPart;
	}

	/// <summary>
	/// Yields just the container and then the root part. The leading and trailing parts are reached
	/// only as children of the root.
	/// </summary>
	public IEnumerable<INode2> EnumerateParts()
	{
		yield return this.GetContainer();
		yield return this.GetRootPart();
	}

	public void Save(string path)
	{
		// Defaults to disabled formatting and UTF-8.
		this.Save(path, WriterOptions.DisableFormatting, System.Text.Encoding.UTF8);
	}

	public void Save(string path, WriterOptions options)
	{
		this.Save(path, options, System.Text.Encoding.UTF8);
	}

	public void Save(string path, WriterOptions options, System.Text.Encoding encoding)
	{
		using FileStream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
		this.Save(stream, options, encoding);
	}

	public static Presentation2 Open(string content)
	{
		return Presentation2.Open(content, new DefaultLoadOptions(null), null);
	}

	public static Presentation2 Open(string content, IUriResolver uriResolver, string password)
	{
		using CharCursor cursor = new CharCursor(content);
		return new MarkupParser(cursor).Parse(uriResolver, password);
	}

	public static Presentation2 Open(string path, System.Text.Encoding encoding)
	{
		return Presentation2.Open(path, encoding, (string)null);
	}

	public static Presentation2 Open(string path, System.Text.Encoding encoding, string password)
	{
		using Stream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		// Only this path-based overload gives DefaultLoadOptions a value: the path converted by
		// HtmlCodec.ToUri. The text and stream overloads pass null.
		return Presentation2.Open(stream, encoding, new DefaultLoadOptions(HtmlCodec.ToUri(path)), password);
	}

	public static Presentation2 Open(Stream stream, System.Text.Encoding encoding)
	{
		return Presentation2.Open(stream, encoding, new DefaultLoadOptions(null), null);
	}

	public static Presentation2 Open(Stream stream, System.Text.Encoding encoding, IUriResolver uriResolver, string password)
	{
		using StreamSource source = new StreamSource(stream, encoding, true);
		// The StreamSource is disposed once parsing finishes.
		return new MarkupParser(source).Parse(uriResolver, password);
	}
}
