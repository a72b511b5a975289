/*
 * Copies elements from a source document into the target DocumentModel, keeps a map from each copy
 * back to its source, and calls an overridable hook for each element type. Each public Import
 * overload passes its element, together with the matching OnImporting overload, to ImportContent.
 * ImportContent clones the element (or reuses DocumentModel when the source is a document),
 * records the pair, places the copy, and then descends when deep import is on. The first element
 * imported becomes the root and is not added anywhere. Every later element is appended to the
 * collection on top of a stack, which ImportChildren(IEnumerable, ElementCollection) pushes and
 * pops around each batch of source elements it visits. The root, the stack and the mapping are
 * shared by all calls on one instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;
using CustomMarkups = GemBox.Document.CustomMarkups;
using Drawing = GemBox.Document.Drawing;
using Tables = GemBox.Document.Tables;
using Tracking = GemBox.Document.Tracking;

internal abstract class ImportContextBase : ElementVisitor
{
    /// <summary>
    /// When false, the private ImportChildren returns at once, and Import(HeaderFooter) skips its
    /// watermark step.
    /// </summary>
    private readonly bool deepImport;
    /// <summary>
    /// Created on first use by GetContentStack. Its top is the collection that receives each copy
    /// made after the root.
    /// </summary>
    private Stack<ElementCollection>? contentStack;
    /// <summary>
    /// Null until the first ImportContent call. That call's target then stays the root, because
    /// nothing here ever clears it.
    /// </summary>
    private Element? root;

    /// <summary>
    /// Maps each created target element to its source. ImportContent fills it, and
    /// Import(HeaderFooter) searches it by value.
    /// </summary>
    protected readonly ImportMapping Mapping;

    protected ImportContextBase(DocumentModel documentModel, bool deepImport, ImportMapping importMapping)
    {
        this.DocumentModel = documentModel;
        this.deepImport = deepImport;
        this.Mapping = importMapping;
    }

    /// <summary>
    /// Returns null before anything has been imported, and ImportContent uses this to decide
    /// whether the current element becomes the root.
    /// </summary>
    protected Element GetRootElement()
    {
        return this.root;
    }

    private void SetRoot(Element element)
    {
        this.root = element;
    }

    private Stack<ElementCollection> GetContentStack()
    {
        if (this.contentStack == null)
        {
            this.contentStack = new Stack<ElementCollection>();
        }

        return this.contentStack;
    }

    /// <summary>
    /// Each OnImporting overload is an empty hook that a derived class overrides for one element
    /// type. It runs once per copied element with the source and its new target, after the pair is
    /// mapped but before the target is added to any collection.
    /// </summary>
    protected virtual void OnImporting(DocumentModel source, DocumentModel target)
    {
    }

    protected virtual void OnImporting(Section source, Section target)
    {
    }

    protected virtual void OnImporting(HeaderFooter source, HeaderFooter target)
    {
    }

    protected virtual void OnImporting(Paragraph source, Paragraph target)
    {
    }

    protected virtual void OnImporting(Tables.Table source, Tables.Table target)
    {
    }

    protected virtual void OnImporting(Tables.TableRow source, Tables.TableRow target)
    {
    }

    protected virtual void OnImporting(Tables.TableCell source, Tables.TableCell target)
    {
    }

    protected virtual void OnImporting(Field source, Field target)
    {
    }

    protected virtual void OnImporting(Hyperlink source, Hyperlink target)
    {
    }

    protected virtual void OnImporting(Drawing.PreservedDrawingElement source, Drawing.PreservedDrawingElement target)
    {
    }

    protected virtual void OnImporting(Drawing.Shape source, Drawing.Shape target)
    {
    }

    protected virtual void OnImporting(OleObject source, OleObject target)
    {
    }

    protected virtual void OnImporting(Drawing.Group source, Drawing.Group target)
    {
    }

    protected virtual void OnImporting(TextBox source, TextBox target)
    {
    }

    protected virtual void OnImporting(Picture source, Picture target)
    {
    }

    protected virtual void OnImporting(Run source, Run target)
    {
    }

    protected virtual void OnImporting(BookmarkStart source, BookmarkStart target)
    {
    }

    protected virtual void OnImporting(BookmarkEnd source, BookmarkEnd target)
    {
    }

    protected virtual void OnImporting(SpecialCharacter source, SpecialCharacter target)
    {
    }

    protected virtual void OnImporting(PreservedInline source, PreservedInline target)
    {
    }

    protected virtual void OnImporting(TableOfEntries source, TableOfEntries target)
    {
    }

    protected virtual void OnImporting(Note source, Note target)
    {
    }

    protected virtual void OnImporting(CustomMarkups.BlockContentControl source, CustomMarkups.BlockContentControl target)
    {
    }

    protected virtual void OnImporting(CustomMarkups.InlineContentControl source, CustomMarkups.InlineContentControl target)
    {
    }

    protected virtual void OnImporting(Chart source, Chart target)
    {
    }

    protected virtual void OnImporting(CommentStart source, CommentStart target)
    {
    }

    protected virtual void OnImporting(CommentEnd source, CommentEnd target)
    {
    }

    protected virtual void OnImporting(Comment source, Comment target)
    {
    }

    protected virtual void OnImporting(Tracking.MoveRangeSeparator source, Tracking.MoveRangeSeparator target)
    {
    }

    protected virtual void OnImporting(AlignmentTab source, AlignmentTab target)
    {
    }

    protected virtual void OnImporting(EditableRangeStart source, EditableRangeStart target)
    {
    }

    protected virtual void OnImporting(EditableRangeEnd source, EditableRangeEnd target)
    {
    }

    /// <summary>
    /// Builds the target for one source element and places it. A DocumentModel source maps onto
    /// this.DocumentModel itself, so importing a whole document fills the existing model instead of
    /// creating a new one. Any other element is cloned into this.DocumentModel. The cast (T)target
    /// throws InvalidCastException unless Clone returns an element of the source's own type.
    /// </summary>
    private void ImportContent<T>(T source, Action<T, T> onImporting) where T : Element
    {
        Element target = (source.ElementType == ElementType.DocumentModel) ? this.DocumentModel : source.Clone(this.DocumentModel);
        // The key is the target and the value is the source, which is why Import(HeaderFooter) has
        // to search by value to find the copy of a given source.
        this.Mapping.GetElementMap()[target] = source;

        // The root is recorded before its hook runs and is never added to a collection.
        if (this.GetRootElement() == null)
        {
            this.SetRoot(target);

            onImporting(source, (T)target);
        }
        else
        {
            onImporting(source, (T)target);

            // Peek throws InvalidOperationException when no collection has been pushed. Every
            // element after the root must therefore be reached while ImportChildren(IEnumerable,
            // ElementCollection) has a collection on the stack.
            var content = this.GetContentStack().Peek();
            content.Add(target);
        }

        RangeMarkers.Track(target, source);

        // Children are handled only after the target has been mapped, hooked and placed, so the
        // descent always sees a fully attached parent copy.
        this.ImportChildren(source, target);
    }

    /// <summary>
    /// Pushing target before the loop makes it the Peek result for every ImportContent reached from
    /// the Accept calls. Popping afterwards restores the outer collection, so nested calls fill
    /// nested collections. If an Accept call throws, Pop is not reached and target stays on top.
    /// </summary>
    protected void ImportChildren(IEnumerable<Element> source, ElementCollection target)
    {
        this.GetContentStack().Push(target);

        foreach (var element in source)
        {
            element.Accept(this);
        }

        this.GetContentStack().Pop();
    }

    /// <summary>
    /// Walks source and target content side by side, in order, and recurses on each pair. The
    /// target is cast to IContentElement, so a source with content and a target without it throws
    /// InvalidCastException. The walk stops at the end of the shorter sequence; for example, 3
    /// source children against 2 target children give 2 recursive calls.
    /// </summary>
    private void ImportChildren(Element source, Element target)
    {
        if (!this.deepImport)
        {
            return;
        }

        if (source is IContentElement sourceContent)
        {
            var sourceEnumerator = sourceContent.Content.GetEnumerator();
            var targetEnumerator = ((IContentElement)target).Content.GetEnumerator();

            while (sourceEnumerator.MoveNext() && targetEnumerator.MoveNext())
            {
                this.ImportChildren(sourceEnumerator.Current, targetEnumerator.Current);
            }
        }
    }

    /// <summary>
    /// Each Import overload passes the OnImporting overload for its own parameter type, chosen by
    /// method-group conversion to Action&lt;T, T&gt;. A subclass therefore hooks one element type
    /// by overriding just that overload.
    /// </summary>
    public void Import(DocumentModel element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Section element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    /// <summary>
    /// After the normal import, a deep import of a header or footer whose source has a watermark
    /// looks up the copy in the map and calls SetWatermark on it.
    /// </summary>
    public void Import(HeaderFooter element)
    {
        var source = element;
        this.ImportContent(source, this.OnImporting);

        if (this.deepImport && source.Watermark != null)
        {
            // The search is linear over the whole map and takes the first entry whose value is
            // this source. When none matches, the default entry's Key is null, and SetWatermark is
            // not called.
            var drawingElement = this.Mapping.GetElementMap().FirstOrDefault(m => m.Value == source).Key as HeaderFooter;
            drawingElement?.SetWatermark();
        }
    }

    public void Import(Paragraph element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Tables.Table element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Tables.TableRow element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Tables.TableCell element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(BookmarkStart element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(BookmarkEnd element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Field element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Hyperlink element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Drawing.PreservedDrawingElement element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Drawing.Shape element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(OleObject element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Drawing.Group element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(TextBox element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Picture element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Run element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(SpecialCharacter element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(PreservedInline element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(TableOfEntries element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Note element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(CustomMarkups.BlockContentControl element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(CustomMarkups.InlineContentControl element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Chart element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(CommentStart element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(CommentEnd element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Comment element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(Tracking.MoveRangeSeparator element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(AlignmentTab element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(EditableRangeStart element)
    {
        this.ImportContent(element, this.OnImporting);
    }

    public void Import(EditableRangeEnd element)
    {
        this.ImportContent(element, this.OnImporting);
    }
}
