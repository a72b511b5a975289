/*
 * Looks up one paragraph property for an element by visiting elements and asking each one for a
 * value, with Resolve as the entry point. Each Visit returns true to let the walk continue or
 * false to stop it, and a stop with found set ends the search successfully. A paragraph tries its
 * direct format, then its list level format, then its paragraph style. A table tries its style's
 * conditional formatting for a cell recorded by a TableCell visit, and the document supplies its
 * default format. Instances are pooled: Acquire reuses one and Reset clears its state.
 */
using System;

internal sealed class PropertyResolver<T> : VisitorBase<PropertyResolver<T>>
{
    /// <summary>
    /// The selector picks the wanted value from a ParagraphProperties. Found records whether a
    /// result was stored, so a stored default(T) can be told apart from no result.
    /// </summary>
    private Func<ParagraphProperties, T> selector;
    private GemBox.Document.Tables.TableCell currentCell;
    private T result;
    private bool found;

    private PropertyResolver(Func<ParagraphProperties, T> selector)
    {
        this.selector = selector;
    }

    protected override bool Visit(GemBox.Document.DocumentModel document)
    {
        var properties = AsFormatSource(document).GetFormat();
        T value;
        // The document is the last stop: when its defaults give nothing, default(T) is stored and
        // found is still set.
        if (!properties.TryMap(selector, out value))
            value = default(T);

        result = value;
        found = true;
        return false;
    }

    protected override bool Visit(GemBox.Document.Section section) => true;
    protected override bool Visit(GemBox.Document.HeaderFooter headerFooter) => true;

    protected override bool Visit(GemBox.Document.Paragraph paragraph)
    {
        var properties = AsFormatSource(paragraph).GetFormat();
        bool noListStyle = false;
        // Detects selectors whose delegate target is a ParagraphFormat.PropertySelector; under the
        // no-list style, the style lookup is skipped for these.
        bool fromParagraphFormat = selector.Target is GemBox.Document.ParagraphFormat.PropertySelector;
        // Sources are tried in order and the first success wins: direct format, then list level
        // format, then the paragraph style, which receives noListStyle.
        if (properties.TryMap(selector, out T value) ||
            TryResolveFromList(paragraph.ListState, paragraph, selector, paragraph.Document, out noListStyle, out value) ||
            (!noListStyle || !fromParagraphFormat) && properties.GetParagraphStyle() != null &&
                properties.GetParagraphStyle().TryResolveProperty(selector, noListStyle, out value))
        {
            result = value;
            found = true;
            return false;
        }

        return true;
    }

    internal static bool TryResolveFromList(ListFormatState listState, ListFormatOwner owner, Func<ParagraphProperties, T> selector, GemBox.Document.DocumentModel document, out bool noListStyle, out T value)
    {
        noListStyle = false;
        // No list state, no level format or the document's NoListStyle all give false with
        // default(T), and only the NoListStyle case sets noListStyle. With a null document, the
        // NoListStyle check is skipped.
        if (listState != null)
        {
            if (document == null || !ReferenceEquals(listState.GetListStyle(), document.Styles.NoListStyle))
            {
                var levelFormat = new GemBox.Document.ListFormat(owner).ListLevelFormat;
                if (levelFormat != null)
                    return ((ITryConverter<ParagraphProperties>)levelFormat.FormatCore.GetProperties()).TryMap(selector, out value);
            }
            else
            {
                noListStyle = true;
            }
        }

        value = default(T);
        return false;
    }

    protected override bool Visit(GemBox.Document.Tables.Table table)
    {
        var properties = ((IFormatHolder<TableProperties>)table).GetFormat();
        // currentCell is null when no cell was visited before the table.
        if (properties.GetTableStyle() != null &&
            AsTableStyleSource<GemBox.Document.Tables.TableStyle>(properties.GetTableStyle()).TryResolve(properties.GetStyleOptions(), currentCell, selector, out T value))
        {
            result = value;
            found = true;
            return false;
        }

        // The table ends the walk whether or not its style resolved the value, so in the
        // unresolved case found stays false.
        return false;
    }

    protected override bool Visit(GemBox.Document.Tables.TableRow tableRow) => true;

    protected override bool Visit(GemBox.Document.Tables.TableCell tableCell)
    {
        // Remembered for a later Visit(Table), which passes it to the table style's lookup.
        currentCell = tableCell;
        return true;
    }

    protected override bool Visit(GemBox.Document.Field field) => true;
    protected override bool Visit(GemBox.Document.Hyperlink hyperlink) => true;
    protected override bool Visit(GemBox.Document.Drawing.PreservedDrawingElement drawingElement) => true;
    protected override bool Visit(GemBox.Document.Drawing.Shape shape) => true;
    protected override bool Visit(GemBox.Document.OleObject OleObject) => true;
    protected override bool Visit(GemBox.Document.Drawing.Group group) => true;
    /// <summary>
    /// Text boxes stop the walk without storing a result.
    /// </summary>
    protected override bool Visit(GemBox.Document.TextBox TextBox) => false;
    protected override bool Visit(GemBox.Document.Picture Picture) => true;
    protected override bool Visit(GemBox.Document.Run run) => true;
    protected override bool Visit(GemBox.Document.BookmarkStart BookmarkStart) => true;
    protected override bool Visit(GemBox.Document.BookmarkEnd BookmarkEnd) => true;
    protected override bool Visit(GemBox.Document.SpecialCharacter specialChar) => true;
    protected override bool Visit(GemBox.Document.PreservedInline PreservedInline) => true;
    protected override bool Visit(GemBox.Document.TableOfEntries TableOfEntries) => true;
    /// <summary>
    /// Notes likewise stop the walk without a result.
    /// </summary>
    protected override bool Visit(GemBox.Document.Note note) => false;
    protected override bool Visit(GemBox.Document.CustomMarkups.BlockContentControl BlockContentControl) => true;
    protected override bool Visit(GemBox.Document.CustomMarkups.InlineContentControl InlineContentControl) => true;
    protected override bool Visit(GemBox.Document.Chart Chart) => true;
    protected override bool Visit(GemBox.Document.CommentStart CommentStart) => true;
    protected override bool Visit(GemBox.Document.CommentEnd CommentEnd) => true;
    protected override bool Visit(GemBox.Document.Comment Comment) => true;
    protected override bool Visit(GemBox.Document.Tracking.MoveRangeSeparator MoveRangeSeparator) => true;
    protected override bool Visit(GemBox.Document.AlignmentTab alignmentTab) => true;
    protected override bool Visit(GemBox.Document.EditableRangeStart EditableRangeStart) => true;
    protected override bool Visit(GemBox.Document.EditableRangeEnd EditableRangeEnd) => true;

    /// <summary>
    /// These helpers turn an element into the interface type at compile time, so the interface's
    /// members can be called on it.
    /// </summary>
    private static IFormatSource<ParagraphProperties> AsFormatSource<U>(U element) where U : IFormatSource<ParagraphProperties> => element;
    private static ITableStyleSource<ParagraphProperties> AsTableStyleSource<U>(U tableStyle) where U : ITableStyleSource<ParagraphProperties> => tableStyle;

    /// <summary>
    /// Resolves a paragraph property for an element through its formatting hierarchy and returns true if the value is found.
    /// </summary>
    public static bool Resolve<U>(GemBox.Document.Element element, Func<ParagraphProperties, U> selector, out U value)
    {
        // Resolve is static and builds a PropertyResolver<U>, so the class's own T plays no part
        // for callers.
        var resolver = PropertyResolver<U>.Acquire(selector);
        element.Accept(resolver);
        // Result and found are copied out before Dispose releases the resolver.
        value = resolver.result;
        var resolved = resolver.found;
        resolver.Dispose();
        return resolved;
    }

    internal static PropertyResolver<T> Acquire(Func<ParagraphProperties, T> selector)
    {
        // A pooled instance is given the new selector and reused.
        if (ObjectPool<PropertyResolver<T>>.TryTake(out var resolver))
        {
            resolver.SetSelector(selector);
            return resolver;
        }

        return new PropertyResolver<T>(selector);
    }

    internal void SetSelector(Func<ParagraphProperties, T> selector)
    {
        this.selector = selector;
    }

    private protected override void Reset()
    {
        // Clearing currentCell stops a cell from one walk from affecting a table in the next.
        selector = null;
        currentCell = null;
        result = default(T);
        found = false;
    }
}
