/// <summary>
/// Wraps an XML reader positioned on one element and exposes its name, depth, attributes,
/// namespaces and content. Static ReadWith overloads open a source, move it to the first content
/// node, hand the wrapper to a callback and dispose the source afterwards. Methods that consume the
/// element's content (ReadAllText, ReadTextOrEmpty, ReadNode) set the field to null, so that
/// wrapper copy cannot be read again, while other copies of the struct keep their own reference.
/// WalkElements builds a lazy tree walk on ReadNext, letting a callback choose which elements to
/// yield.
/// </summary>
[System.Diagnostics.DebuggerTypeProxy(typeof(ElementReader2.XElementDebugView))]
internal struct ElementReader2 {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AttributeSource reader;

	internal ElementReader2(AttributeSource a) {
		reader = a;
	}

	public string GetName() {
		return reader.GetName();
	}

	/// <summary>
	/// Only XmlSpace.Preserve counts; Default and None both give false.
	/// </summary>
	public bool IsSpacePreserved() {
		return reader.GetXmlSpace() == System.Xml.XmlSpace.Preserve;
	}

	public int GetDepth() {
		return reader.GetDepth();
	}

	public AttributeSource.AttributeEnumerator GetAttributes() {
		return new AttributeSource.AttributeEnumerator(reader);
	}

	public InlineSequence ReadNext() {
		return ReadNode(false);
	}

	/// <summary>
	/// Reads all text first, then skips to the element's end, so the underlying reader is left past
	/// this element.
	/// </summary>
	public string ReadAllText() {
		string a = reader.GetAllText();
		reader.SkipToEnd();
		reader = null;
		return a;
	}

	/// <summary>
	/// The regex removes every match of the resource pattern from the full text,
	/// culture-invariantly.
	/// </summary>
	public string ReadTextCompact() {
		return System.Text.RegularExpressions.Regex.Replace(ReadAllText(), ResourceStrings.GetString(-1865084742), string.Empty, System.Text.RegularExpressions.RegexOptions.CultureInvariant);
	}

	public string ReadTextOrEmpty() {
		// An empty element returns early and keeps the field set, unlike the non-empty path.
		if (reader.IsEmptyElement()) {
			return string.Empty;
		}
		string a = reader.ReadElementText();
		reader = null;
		return a;
	}

	[System.Runtime.CompilerServices.IndexerName("AttributeValue")]
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public string this[string a] {
		get {
			return reader.GetAttribute(a);
		}
	}

	/// <summary>
	/// When text cannot be read, the out flag is false and the result is empty rather than null.
	/// </summary>
	public string TryReadText(out bool a) {
		if (reader.CanReadText()) {
			return reader.ReadText(out a);
		}
		a = false;
		return string.Empty;
	}

	public InlineSequence ReadNode(bool a) {
		// An empty element yields an empty sequence without consuming the field, so this wrapper
		// stays usable.
		if (reader.IsEmptyElement()) {
			return InlineSequence.Empty();
		}
		InlineSequence b = new InlineSequence(reader, a);
		reader = null;
		return b;
	}

	/// <summary>
	/// Lazy: nothing is read until the first MoveNext, and the callback's result decides each
	/// child: Return yields it, ReturnChildren recurses into it, and any other value skips it and
	/// its subtree.
	/// </summary>
	public System.Collections.Generic.IEnumerable<ElementReader2> WalkElements(System.Func<ElementReader2, TraversalAction> a) {
		SubtreeEnumerator children = ReadNext().Items();
		try {
			while (children.MoveNext()) {
				ElementReader2 child = children.Current;
				switch (a.Invoke(child)) {
					case TraversalAction.Return:
						yield return child;
						break;
					case TraversalAction.ReturnChildren:
						foreach (ElementReader2 descendant in child.WalkElements(a)) {
							yield return descendant;
						}
						break;
				}
			}
		} finally {
			// Runs even if the caller stops enumerating early, so the child enumerator is always
			// disposed.
			children.Dispose();
		}
	}

	private T GetAttributeOrDefault<T>(string a, T b, System.Func<string, T> c) {
		string value = this[a];
		// A missing or empty attribute both fall back to the default b; only non-empty text
		// reaches the converter.
		if (!string.IsNullOrEmpty(value)) {
			return c.Invoke(value);
		}
		return b;
	}

	public static void ReadWith(System.IO.Stream a, System.Action<ElementReader2> b) {
		// The source is disposed when the callback returns, so the wrapper must not be kept past
		// it.
		using (AttributeSource source = new AttributeSource(a)) {
			ReadWith(source, b);
		}
	}

	public static void ReadWith(string a, System.Action<ElementReader2> b) {
		ReadWith(a, false, b);
	}

	public static void ReadWith(string a, bool b, System.Action<ElementReader2> c) {
		using (AttributeSource source = new AttributeSource(a, b)) {
			ReadWith(source, c);
		}
	}

	public static void ReadWith(System.IO.Stream a, System.Func<System.IO.Stream, AttributeSource> b, System.Action<ElementReader2> c) {
		using (AttributeSource source = b.Invoke(a)) {
			ReadWith(source, c);
		}
	}

	public static void ReadWith(string a, System.Func<string, AttributeSource> b, System.Action<ElementReader2> c) {
		using (AttributeSource source = b.Invoke(a)) {
			ReadWith(source, c);
		}
	}

	private static void ReadWith(AttributeSource a, System.Action<ElementReader2> b) {
		// Skips any leading non-content nodes so the callback receives the first content node.
		a.MoveToContent();
		b.Invoke(new ElementReader2(a));
	}

	public static ElementReader2 FromReader(System.Xml.XmlReader a) {
		// No MoveToContent here, so the wrapper starts at the reader's current position.
		return new ElementReader2(new AttributeSource(a));
	}

	public override string ToString() {
		// A consumed wrapper has a null field and gets a fixed label instead of its name.
		if (reader == null) {
			return ResourceStrings.GetString(-1865084773);
		}
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865084673), GetName());
	}

	public bool TryGetAttribute<T>(string a, out T b) where T : struct {
		string value = this[a];
		// Missing or empty values report false with default(T), without calling the parser.
		if (string.IsNullOrEmpty(value)) {
			b = default(T);
			return false;
		}
		return NumberParser2.TryParse(value, out b);
	}

	public XmlNodeCursor GetNamespaces() {
		return new XmlNodeCursor(reader.GetNamespaces());
	}

	internal sealed class XElementDebugView {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly ElementReader2 element;

		public XElementDebugView(ElementReader2 element) {
			this.element = element;
			// Attributes are copied once when the view is built.
			Attributes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>(this.element.GetAttributes());
		}

		public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> Attributes {
			get;
			private set;
		}

		public string Name {
			get {
				if (element.reader == null) {
					return null;
				}
				return element.GetName();
			}
		}

		public AttributeSource Reader {
			get {
				return element.reader;
			}
		}
	}

	private static class ValueParsers {
		public static System.Func<string, bool> BoolParser;

		public static System.Func<string, int> IntParser;

		public static System.Func<string, long> LongParser;

		public static System.Func<string, double> DoubleParser;
	}
}
