/*
 * Holds one outline entry: a name, an open flag, and links to its first child, next sibling and
 * parent, so a tree is built as child and sibling chains. A font is resolved from the name on
 * first request and cached. The visitor, measuring, writing and hyphenation calls each hand this
 * object back to the caller's own overload.
 */
using System.Globalization;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed partial class OutlineItem : ContentElement2 {
    /// <summary>
    /// The constructor stores the name before any font lookup, because GetFont resolves from it
    /// later.
    /// </summary>
    public OutlineItem(string name, bool open, IObjectProvider provider = null) {
        this.name = name;
        SetOpen(open);
        SetProvider(provider);
    }

    public bool IsOpen() {
        return open;
    }

    private void SetOpen(bool value) {
        open = value;
    }

    public OutlineItem GetFirstChild() {
        return firstChild;
    }

    /// <summary>
    /// Setting a child does not set that child's Parent; callers must link both directions
    /// themselves.
    /// </summary>
    public void SetFirstChild(OutlineItem item) {
        firstChild = item;
    }

    public OutlineItem GetNextSibling() {
        return nextSibling;
    }

    public void SetNextSibling(OutlineItem item) {
        nextSibling = item;
    }

    public OutlineItem Parent {
        get {
            return parentItem;
        }
        set {
            parentItem = value;
        }
    }

    /// <summary>
    /// The first call resolves the font from the current name with a second argument of 0 and keeps
    /// it. Later calls return the cached value, even after SetName changes the name.
    /// </summary>
    public FontHandle2 GetFont() {
        FontHandle2? cached = cachedFont;
        FontHandle2 result = (!cachedFont.HasValue) ? FontUtils.ResolveFont(name, 0) : cached.GetValueOrDefault();
        if (!cachedFont.HasValue) cachedFont = result;
        return result;
    }

    /// <summary>
    /// Sets the cache directly, so GetFont skips name resolution from then on.
    /// </summary>
    public void SetFont(FontHandle2 font) {
        cachedFont = font;
    }

    public bool IsReadOnly() {
        return readOnly;
    }

    public void SetReadOnly(bool value) {
        readOnly = value;
    }

    /// <summary>
    /// Returns null when the provider is absent or is not a DocumentNode.
    /// </summary>
    public DocumentNode GetDocument() {
        return GetProvider() as DocumentNode;
    }

    public string GetName() {
        return name;
    }

    public void SetName(string value) {
        name = value;
    }

    /// <summary>
    /// True only for a character in the OtherLetter category that FontUtils does not treat as
    /// ignorable. An index outside the string throws.
    /// </summary>
    public static bool IsLetterAt(string text, int index) {
        return char.GetUnicodeCategory(text[index]) == UnicodeCategory.OtherLetter && !FontUtils.IsIgnorable(text, index);
    }

    public override string ToString() {
        return GetName();
    }

    public override IPdfVisitor.VisitResult AcceptVisitor(IPdfVisitor visitor) {
        return visitor.Visit(this);
    }

    public override void WriteTo(IPdfVisitor visitor, DrawingContext3 context) {
        visitor.Write(context, this);
    }

    public override double Measure(IPdfVisitor visitor) {
        return visitor.Measure(this);
    }

    public override bool Matches(SoftHyphenator hyphenator) {
        return hyphenator.TryAppendWord(this);
    }
}
