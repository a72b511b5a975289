/// <summary>
/// Base for tree nodes that keeps a parent link, checks parent assignment against both nodes'
/// kinds, and routes text output through XmlNodeWriter and parsing through HtmlTreeBuilder.
/// </summary>
internal abstract class DomNode
{
	private DomNode parent;
	public abstract NodeKind GetNodeType();

	protected DomNode() {
	}

	public DomNode GetParent() {
		return this.parent;
	}

	private void SetParent(DomNode value) {
		this.parent = value;
	}

	/// <summary>
	/// A null value always detaches without checks; otherwise a Document node can never get a
	/// parent, a DocumentType node only under a parent whose kind is default(NodeKind), and no node
	/// may sit under an Attribute, Namespace or ProcessingInstruction parent.
	/// </summary>
	internal void SetParentChecked(DomNode value) {
		if (value != null)
		{
			switch (this.GetNodeType())
			{
			case NodeKind.Document:
				throw new System.InvalidOperationException(ResourceStrings.GetString(-1865039745));
			case NodeKind.DocumentType:
				if (value.GetNodeType() != default(NodeKind))
				{
					throw new System.InvalidOperationException(ResourceStrings.GetString(-1865039803));
				}
				break;
			}
			switch (value.GetNodeType())
			{
			case NodeKind.Attribute:
			case NodeKind.Namespace:
			case NodeKind.ProcessingInstruction:
				// The message starts with the enum name of the rejected parent's kind.
				throw new System.InvalidOperationException(value.GetNodeType().ToString() + ResourceStrings.GetString(-1865039717));
			}
		}
		this.SetParent(value);
	}

	/// <summary>
	///     Gets the debug XML string of this element.
	/// </summary>
	public override string ToString() {
		System.IO.StringWriter stringWriter = new System.IO.StringWriter();
		try
		{
			// Output is always unformatted here, unlike WriteTo, which takes the caller's options.
			new XmlNodeWriter(stringWriter, WriteOptions.DisableFormatting).aqhy(this);
			return stringWriter.ToString();
		}
		finally
		{
			((System.IDisposable)stringWriter).Dispose();
		}
	}

	/// <summary>
	///     Writes this element to the stream with specific formatting and encoding.
	/// </summary>
	public void WriteTo(System.IO.Stream stream, WriteOptions options, System.Text.Encoding encoding) {
		// Disposing the StreamWriter in finally flushes it and also closes the caller's stream.
		System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(stream, encoding);
		try
		{
			new XmlNodeWriter(streamWriter, options).aqhy(this);
		}
		finally
		{
			((System.IDisposable)streamWriter).Dispose();
		}
	}

	/// <summary>
	///     Loads from XML string.
	/// </summary>
	public static DomNode ParseString(string text) {
		CssTokenizer tokenizer = new CssTokenizer(text);
		try
		{
			// Returns only the first node the builder yields from the text; the tokenizer is
			// disposed afterwards either way.
			return new HtmlTreeBuilder(tokenizer).Next(false);
		}
		finally
		{
			((System.IDisposable)tokenizer).Dispose();
		}
	}

	/// <summary>
	///     Loads from text stream.
	/// </summary>
	public static DomNode ParseStream(System.IO.Stream stream, System.Text.Encoding encoding) {
		StreamTextReader reader = new StreamTextReader(stream, encoding, false);
		try
		{
			return new HtmlTreeBuilder(reader).Next(false);
		}
		finally
		{
			((System.IDisposable)reader).Dispose();
		}
	}
}
