/*
 * Searches from an element through the visitor for the first ShapeProperties value that a caller's
 * converter accepts, giving a value of type T. Each Visit returns true to continue and false to
 * stop. Most element kinds just continue. A table row checks its own format, and a table checks
 * its style and then always stops. Reaching a DocumentModel stops with the default value and still
 * reports found. Finders come from an object pool, and Reset clears their state.
 */
using GemBox.Document;
using GemBox.Document.Tables;
using System;
using System.Runtime.CompilerServices;


internal sealed partial class ElementFinder2<T> : VisitorBase<ElementFinder2<T>>
{

    private ElementFinder2(Func<ShapeProperties, T> converter)
    {
        selector = converter;
    }


    /// <summary>
    /// Reaching the document counts as found with default(T), so TryFind returns true here even
    /// though nothing resolved.
    /// </summary>
    protected override bool Visit(DocumentModel a)
    {
        result = default(T);
        found = true;
        return false;
    }


    protected override bool Visit(Section a)
    {
        return true;
    }


    protected override bool Visit(HeaderFooter a)
    {
        return true;
    }


    protected override bool Visit(Paragraph a)
    {
        return true;
    }


    protected override bool Visit(Table a)
    {
        // The style lookup receives lastRow, which is set only if a row was visited before this
        // table. When no row was visited, it is null.
        TableProperties properties = ((IFormatHolder<TableProperties>)a).__na66ab98c497f131c39aa3b0e();
        T value;
        if (properties.awlc() != null && AsStyleSource(properties.awlc()).TryResolve(properties.awle(), lastRow, selector, out value))
        {
            result = value;
            found = true;
            return false;
        }
        // A table ends the search whether or not its style resolves; if it does not, found stays
        // false.
        return false;
    }


    protected override bool Visit(TableRow a)
    {
        // The row's own format takes priority. Only when it yields nothing is the row remembered
        // for the table style lookup.
        if (AsFormatSource(a).__na66ab98c497f131c39aa3b0e().__n4ff4c648b433ff27e4d0a31d(selector, out T value))
        {
            result = value;
            found = true;
            return false;
        }
        lastRow = a;
        return true;
    }


    protected override bool Visit(TableCell a)
    {
        return true;
    }


    protected override bool Visit(Field a)
    {
        return true;
    }


    protected override bool Visit(Hyperlink a)
    {
        return true;
    }


    protected override bool Visit(GemBox.Document.Drawing.PreservedDrawingElement a)
    {
        return true;
    }


    protected override bool Visit(GemBox.Document.Drawing.Shape a)
    {
        return true;
    }


    protected override bool Visit(OleObject a)
    {
        return true;
    }


    protected override bool Visit(GemBox.Document.Drawing.Group a)
    {
        return true;
    }


    protected override bool Visit(TextBox a)
    {
        return true;
    }


    protected override bool Visit(Picture a)
    {
        return true;
    }


    protected override bool Visit(Run a)
    {
        return true;
    }


    protected override bool Visit(BookmarkStart a)
    {
        return true;
    }


    protected override bool Visit(BookmarkEnd a)
    {
        return true;
    }


    protected override bool Visit(SpecialCharacter a)
    {
        return true;
    }


    protected override bool Visit(PreservedInline a)
    {
        return true;
    }


    protected override bool Visit(TableOfEntries a)
    {
        return true;
    }


    protected override bool Visit(Note a)
    {
        return true;
    }


    protected override bool Visit(GemBox.Document.CustomMarkups.BlockContentControl a)
    {
        return true;
    }


    protected override bool Visit(GemBox.Document.CustomMarkups.InlineContentControl a)
    {
        return true;
    }


    protected override bool Visit(Chart a)
    {
        return true;
    }


    protected override bool Visit(CommentStart a)
    {
        return true;
    }


    protected override bool Visit(CommentEnd a)
    {
        return true;
    }


    protected override bool Visit(GemBox.Document.Tracking.MoveRangeSeparator a)
    {
        return true;
    }


    protected override bool Visit(Comment a)
    {
        return true;
    }


    protected override bool Visit(AlignmentTab a)
    {
        return true;
    }


    protected override bool Visit(EditableRangeStart a)
    {
        return true;
    }


    protected override bool Visit(EditableRangeEnd a)
    {
        return true;
    }


    /// <summary>
    /// Views the item only through its IFormatSource&lt;ShapeProperties&gt; implementation, so that
    /// interface's member is the one called.
    /// </summary>
    private static IFormatSource<ShapeProperties> AsFormatSource<U>(U item)
        where U : IFormatSource<ShapeProperties>
    {
        return item;
    }


    private static ITableStyleSource<ShapeProperties> AsStyleSource<U>(U item)
        where U : ITableStyleSource<ShapeProperties>
    {
        return item;
    }


    public static bool TryFind<U>(Element el, Func<ShapeProperties, U> converter, out U value)
    {
        ElementFinder2<U> finder = ElementFinder2<U>.Create(converter);
        el.Accept(finder);
        // The result and found flag are copied out before axqw is called on the finder, so the
        // returned values do not depend on its later state.
        value = finder.result;
        bool found = finder.found;
        finder.axqw();
        return found;
    }


    internal static ElementFinder2<T> Create(Func<ShapeProperties, T> converter)
    {
        ElementFinder2<T> pooled;
        // A pooled instance is reused with the new converter; a new one is built only when the
        // pool yields none.
        if (!ObjectPool<ElementFinder2<T>>.bzme(out pooled))
        {
            return new ElementFinder2<T>(converter);
        }
        pooled.SetSelector(converter);
        return pooled;
    }


    internal void SetSelector(Func<ShapeProperties, T> converter)
    {
        selector = converter;
    }


    /// <summary>
    /// Clears every search field, so a reused finder starts with no selector, no row and found
    /// false.
    /// </summary>
    private protected override void Reset()
    {
        selector = null;
        lastRow = null;
        result = default(T);
        found = false;
    }

}
