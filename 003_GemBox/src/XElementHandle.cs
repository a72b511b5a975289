/*
 * Wraps an XmlReaderWrapper as a light handle on the current element, reading its name,
 * attributes, text and children. Load overloads open a wrapper, move to the first element and hand
 * a handle to a callback. Once TakeText, TakeValue or TakeSubtree consume content, they null this
 * copy's reader.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml;

[System.Diagnostics.DebuggerTypeProxy(typeof(XElementHandle.XElementDebugView))]
internal partial struct XElementHandle {
    [DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private XmlReaderWrapper reader;

    internal XElementHandle(XmlReaderWrapper reader) => this.reader = reader;

    public string GetLocalName() => reader.LocalName();


    public bool IsSpacePreserved() => reader.XmlSpace() == System.Xml.XmlSpace.Preserve;


    /// <summary>
    /// Returns the reader's attribute count, not a nesting level.
    /// </summary>
    public int Depth() => reader.AttributeCount();

    public XmlReaderWrapper.AttributeCollection Attributes2() => new XmlReaderWrapper.AttributeCollection(reader);

    public ChildCollection TakeNodes() => this.TakeSubtree(false);

    /// <summary>
    /// Reads the whole element as markup and calls HoldCurrent before dropping the reader, so
    /// ToString then reports the released state.
    /// </summary>
    public string TakeText() {
        string text = reader.ReadOuterXmlString();
        reader.HoldCurrent();
        reader = null;
        return text;
    }

    /// <summary>
    /// Strips every match of the label pattern from the outer markup, matching culture-invariantly.
    /// </summary>
    public string TakeTextCompact() => Regex.Replace(this.TakeText(), StringTable.GetLabel(-535463352), string.Empty, RegexOptions.CultureInvariant);

    /// <summary>
    /// An empty element yields an empty string without calling ReadText and keeps the reader.
    /// </summary>
    public string TakeValue() {
        if (reader.IsEmptyElement()) return string.Empty;
        string value = reader.ReadText();
        reader = null;
        return value;
    }

    /// <summary>
    /// IndexerName gives the indexer the metadata name AttributeValue instead of Item.
    /// </summary>
    [DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Runtime.CompilerServices.IndexerName("AttributeValue")]
    public string this[string name] => reader.GetAttribute(name);

    /// <summary>
    /// Only content nodes query the wrapper; anything else reports found false with an empty
    /// string.
    /// </summary>
    public string TryReadValue(out bool found) {
        if (reader.IsContentNode()) return reader.GetValue(out found);
        found = false;
        return string.Empty;
    }

    /// <summary>
    /// Empty elements get ChildCollection.blqi and keep the reader; otherwise the new collection
    /// takes the reader and flag.
    /// </summary>
    public ChildCollection TakeSubtree(bool flag) {
        if (reader.IsEmptyElement()) return ChildCollection.blqi();
        ChildCollection children = new ChildCollection(reader, flag);
        reader = null;
        return children;
    }

    /// <summary>
    /// The iterator body runs lazily on a copy of this struct, so TakeNodes clears the copy's
    /// reader, not the caller's. Return yields a child without entering it, Skip drops it with its
    /// descendants, ReturnChildren recurses with the same selector: ReturnChildren for section and
    /// Return for para yields the paras inside each section.
    /// </summary>
    public IEnumerable<XElementHandle> Traverse(Func<XElementHandle, TraversalAction> selector) {
        ChildCollection children = TakeNodes();
        using (NodeEnumerator enumerator = children.blqj()) {
            while (enumerator.MoveNext()) {
                XElementHandle child = enumerator.Current;
                TraversalAction action = selector.Invoke(child);
                switch (action) {
                case TraversalAction.Return:
                    yield return child;
                    break;
                case TraversalAction.Skip:
                    break; 
                case TraversalAction.ReturnChildren: {
                    using (var inner = child.Traverse(selector).GetEnumerator()) while (inner.MoveNext()) yield return inner.Current;
                    break;
                }
                }
            }
        }
    }

    /// <summary>
    /// Missing or empty attributes give defaultValue without calling parse.
    /// </summary>
    private T GetAttributeOrDefault<T>(string name, T defaultValue, Func<string, T> parse) {
        string text = this[name];
        if (!String.IsNullOrEmpty(text)) return parse.Invoke(text);
        return defaultValue;
    }

    /// <summary>
    /// The wrapper is disposed as soon as action returns or throws.
    /// </summary>
    public static void Load(Stream stream, Action<XElementHandle> action) {
        using (XmlReaderWrapper wrapper = new XmlReaderWrapper(stream)) Load(wrapper, action);
    }

    public static void Load(string source, Action<XElementHandle> action) => Load(source, false, action);

    public static void Load(string source, bool flag, Action<XElementHandle> action) {
        using (XmlReaderWrapper wrapper = new XmlReaderWrapper(source, flag)) Load(wrapper, action);
    }

    public static void Load(Stream stream, Func<Stream, XmlReaderWrapper> createReader, Action<XElementHandle> action) {
        using (XmlReaderWrapper wrapper = createReader.Invoke(stream)) Load(wrapper, action);
    }

    public static void Load(string source, Func<string, XmlReaderWrapper> createReader, Action<XElementHandle> action) {
        using (XmlReaderWrapper wrapper = createReader.Invoke(source)) Load(wrapper, action);
    }

    static void Load(XmlReaderWrapper wrapper, Action<XElementHandle> action) {
        wrapper.MoveToNextElement();
        action.Invoke(new XElementHandle(wrapper));
    }

    /// <summary>
    /// No using block here, so disposing the wrapper is left to the caller.
    /// </summary>
    public static XElementHandle FromXmlReader(System.Xml.XmlReader xmlReader) => new XElementHandle(new XmlReaderWrapper(xmlReader));

    public override string ToString() {
        // A null reader comes from a Take method or a default struct.
        if (reader == null) return StringTable.GetLabel(-535463305);
        return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535462509), GetLocalName());
    }

    /// <summary>
    /// Missing or empty attributes give default(T) and false; otherwise ValueParser.cakt sets both.
    /// </summary>
    public bool TryGetAttribute<T>(string name, out T value) where T: struct {
        string text = this[name];
        if (String.IsNullOrEmpty(text)) {
            value = default(T);
            return false;
        }

        return ValueParser.cakt<T>(text, out value);
    }

    public XmlNodeCursor GetLineInfo() => new XmlNodeCursor(reader.ReadSubtree());

    /// <summary>
    /// The debugger shows this view for the handle; attributes are copied once, when the view is
    /// built.
    /// </summary>
    internal sealed class XElementDebugView {
        [DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly XElementHandle element;

        public XElementDebugView(XElementHandle element) {
            this.element = element;
            this.Attributes = new List<KeyValuePair<string, string>>(this.element.Attributes2());
        }

        public List<KeyValuePair<string, string>> Attributes { get; private set; }

        public string Name => element.reader == null ? null : this.element.GetLocalName();

        public XmlReaderWrapper Reader => this.element.reader;
    }
}
