/*
 * Inserts elements or text into a document at a ContentPosition by walking the tree with a
 * visitor, starting from the position's parent element. The static Apply methods build a concrete
 * visitor (ImportPositionResolver or TextVisitor), make the parent accept it, and read back the
 * ContentSpan it records. Each Accept overload sends the element to an abstract Visit method, and
 * subclasses decide there where the content goes. Subclasses share a position index and flag taken
 * from the starting position, and can fetch or create child elements through ResolveWith.
 */
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;
using GemBox.Document.Tables;

internal abstract partial class ContentPositionVisitor : ElementVisitor
{
    /// <summary>
    /// Factory used by CreateElement when ResolveWith has to insert a missing element; when no
    /// importer is passed, it is an ElementImporter built with four null arguments.
    /// </summary>
    protected readonly ElementImporter Defaults;
    /// <summary>
    /// Result of the most recent Accept call. Every Accept overload overwrites it,
    /// GetDescendantPosition reads it after the root accepts the visitor, and ResumeFrom clears it.
    /// </summary>
    private ContentSpan? currentSpan;

    /// <summary>
    /// Copied from the starting ContentPosition. Zero means no position is left, which is what
    /// HasPosition tests.
    /// </summary>
    private int positionIndex;
    private bool positionFlag;

    protected ContentPositionVisitor(ContentPosition position, ElementImporter? importer)
    {
        this.Defaults = importer ?? new ElementImporter(null, null, null, null);
        this.SetPositionIndex(position.GetPositionIndex());
        this.SetPositionFlag(position.GetPositionFlag());
    }

    protected int GetPositionIndex()
    {
        return positionIndex;
    }

    private void SetPositionIndex(int value)
    {
        positionIndex = value;
    }

    protected bool GetPositionFlag()
    {
        return positionFlag;
    }

    protected void SetPositionFlag(bool value)
    {
        positionFlag = value;
    }

    protected bool HasPosition()
    {
        return GetPositionIndex() != 0;
    }

    protected void SetPositionLimit(bool counting)
    {
        // True stores int.MaxValue, so HasPosition stays true; false stores 0, so HasPosition
        // turns false.
        SetPositionIndex(counting ? int.MaxValue : 0);
    }

    #region Static methods

    public static ContentPosition ApplyElement(ContentPosition position, Element? element, ElementImporter importer)
    {
        // The anchor of the returned span is the position just after the inserted element. The
        // document's pending import is cleared once the walk has finished.
        ContentPosition lastDescendant = GetDescendantPosition(position.Parent, new ImportPositionResolver(position, element, importer, null)).Anchor();
        position.Parent.Document.SetPendingImport(null);
        return lastDescendant;
    }

    public static ContentPosition ApplyText(ContentPosition position, string text, ElementImporter importer)
    {
        // Runs the same walk as ApplyElement but with a TextVisitor, and leaves the document's
        // pending import as it is.
        return GetDescendantPosition(position.Parent, new TextVisitor(position, text, importer)).Anchor();
    }

    public static ContentSpan ApplyElements(ContentPosition position, IEnumerable<Element> elements, ElementImporter importer, CloneOptions? options)
    {
        // One resolver is created from the first element and then moved along with Reposition for
        // each later element, so any state it holds carries over from one element to the next.
        ImportPositionResolver? currentResolver = null;
        ContentSpan? span = null;

        foreach (Element element in elements)
        {
            ContentSpan result;

            if (currentResolver == null)
                currentResolver = new ImportPositionResolver(position, element, importer, options);

            currentResolver = currentResolver.Reposition(element, position);
            result = GetDescendantPosition(position.Parent, currentResolver);

            // Each element is inserted at the anchor left by the previous one, which keeps the
            // input order. The combined span keeps the start of the first result and the end and
            // anchor of the latest: results [a,b] then [c,d] give a span from a to d.
            position = result.Anchor();
            span = new ContentSpan(span?.Start() ?? result.Start(), result.End(), result.Anchor());
        }

        position.Parent.Document.SetPendingImport(null);
        // The document adopts the import source of the first element that belongs to a document,
        // unless it already has one. This enumerates elements a second time.
        if (position.Parent.Document.GetImportSource() == null)
            position.Parent.Document.SetImportSource(elements.FirstOrDefault(element => element.Document != null)?.Document.GetImportSource());

        // With no elements, the result is a span with no element, anchored at the unchanged
        // position.
        return span ?? new ContentSpan((Element?)null, position);
    }

    private static ContentSpan GetDescendantPosition(Element element, ContentPositionVisitor visitor)
    {
        // Accept dispatches on the element's runtime type to one of the Accept overloads below,
        // and that overload stores the span. The null-forgiving read relies on that store having
        // happened.
        element.Accept(visitor);

        return visitor.currentSpan!;
    }

    protected void ResumeFrom(ContentPosition position)
    {
        // Acts only once a span has been recorded. It reloads the index and flag from the given
        // position and drops the span, so the next walk starts from that position.
        if (currentSpan != null)
        {
            SetPositionIndex(position.GetPositionIndex());
            SetPositionFlag(position.GetPositionFlag());

            currentSpan = null;
        }
    }

    #endregion

    #region ElementVisitor methods

    public void Accept(DocumentModel documentModel)
    {
        // Each overload casts the element to ElementCore, runs the matching abstract Visit method
        // and stores its result in currentSpan.
        currentSpan = VisitDocumentModel((ElementCore)(Element)documentModel);
    }

    public void Accept(Section section)
    {
        currentSpan = VisitSection((ElementCore)(Element)section);
    }

    public void Accept(HeaderFooter headerFooter)
    {
        currentSpan = VisitHeaderFooter((ElementCore)(Element)headerFooter);
    }

    public void Accept(TableOfEntries tableOfEntries)
    {
        currentSpan = VisitTableOfEntries((ElementCore)(Element)tableOfEntries);
    }

    public void Accept(Table table)
    {
        currentSpan = VisitTable((ElementCore)(Element)table);
    }

    public void Accept(TableRow tableRow)
    {
        currentSpan = VisitTableRow((ElementCore)(Element)tableRow);
    }

    public void Accept(TableCell tableCell)
    {
        currentSpan = VisitTableCell((ElementCore)(Element)tableCell);
    }

    public void Accept(Paragraph paragraph)
    {
        currentSpan = VisitParagraph((ElementCore)(Element)paragraph);
    }

    public void Accept(Run run)
    {
        currentSpan = VisitRun((ElementCore)(Element)run);
    }

    public void Accept(SpecialCharacter specialChar)
    {
        currentSpan = VisitSpecialCharacter((ElementCore)(Element)specialChar);
    }

    public void Accept(Field field)
    {
        currentSpan = VisitField((ElementCore)(Element)field);
    }

    public void Accept(Hyperlink hyperlink)
    {
        currentSpan = VisitHyperlink((ElementCore)(Element)hyperlink);
    }

    public void Accept(BookmarkStart bookmarkStart)
    {
        currentSpan = VisitBookmarkStart((ElementCore)(Element)bookmarkStart);
    }

    public void Accept(BookmarkEnd bookmarkEnd)
    {
        currentSpan = VisitBookmarkEnd((ElementCore)(Element)bookmarkEnd);
    }

    public void Accept(GemBox.Document.Drawing.PreservedDrawingElement preservedDrawingElement)
    {
        // Unlike the other overloads, this one passes the element to ResolvePreservedDrawing
        // without the ElementCore cast.
        currentSpan = ResolvePreservedDrawing(preservedDrawingElement);
    }

    public void Accept(GemBox.Document.Drawing.Shape shape)
    {
        currentSpan = VisitShape((ElementCore)(Element)shape);
    }

    public void Accept(OleObject oleObject)
    {
        currentSpan = VisitOleObject((ElementCore)(Element)oleObject);
    }

    public void Accept(GemBox.Document.Drawing.Group group)
    {
        currentSpan = VisitGroup((ElementCore)(Element)group);
    }

    public void Accept(TextBox textBox)
    {
        currentSpan = VisitTextBox((ElementCore)(Element)textBox);
    }

    public void Accept(Picture picture)
    {
        currentSpan = VisitPicture((ElementCore)(Element)picture);
    }

    public void Accept(PreservedInline preservedInline)
    {
        currentSpan = VisitPreservedInline((ElementCore)(Element)preservedInline);
    }

    public void Accept(Note note)
    {
        currentSpan = VisitNote((ElementCore)(Element)note);
    }

    public void Accept(GemBox.Document.CustomMarkups.BlockContentControl blockContentControl)
    {
        currentSpan = VisitBlockContentControl((ElementCore)(Element)blockContentControl);
    }

    public void Accept(GemBox.Document.CustomMarkups.InlineContentControl inlineContentControl)
    {
        currentSpan = VisitInlineContentControl((ElementCore)(Element)inlineContentControl);
    }

    public void Accept(Chart chart)
    {
        currentSpan = VisitChart((ElementCore)(Element)chart);
    }

    public void Accept(CommentStart commentStart)
    {
        currentSpan = VisitCommentStart((ElementCore)(Element)commentStart);
    }

    public void Accept(CommentEnd commentEnd)
    {
        currentSpan = VisitCommentEnd((ElementCore)(Element)commentEnd);
    }

    public void Accept(Comment comment)
    {
        currentSpan = VisitComment((ElementCore)(Element)comment);
    }

    public void Accept(GemBox.Document.Tracking.MoveRangeSeparator moveRangeSeparator)
    {
        currentSpan = VisitMoveRangeSeparator((ElementCore)(Element)moveRangeSeparator);
    }

    public void Accept(AlignmentTab alignmentTab)
    {
        currentSpan = VisitAlignmentTab((ElementCore)(Element)alignmentTab);
    }

    public void Accept(EditableRangeStart editableRangeStart)
    {
        currentSpan = VisitEditableRangeStart((ElementCore)(Element)editableRangeStart);
    }

    public void Accept(EditableRangeEnd editableRangeEnd)
    {
        currentSpan = VisitEditableRangeEnd((ElementCore)(Element)editableRangeEnd);
    }
    #endregion

    protected ElementCore ResolveWith(ElementCore element, bool firstFlag, bool secondFlag, ElementType elementType)
    {
        // Asks the element to return, or insert, a child of elementType as chosen by the two
        // flags. When an insert is needed, CreateElement builds the child through Defaults.
        return element.GetOrInsertElement(firstFlag, secondFlag, elementType, CreateElement);
    }

    private ElementCore CreateElement(ElementType elementType, DocumentModel document)
    {
        return (ElementCore)Defaults.CreateElement(elementType, document);
    }

    /// <summary>
    /// Each Visit method returns the span produced at that element, or null. The Accept overload
    /// that called it stores the value as currentSpan.
    /// </summary>
    protected abstract ContentSpan? VisitDocumentModel(ElementCore element);

    protected abstract ContentSpan? VisitSection(ElementCore element);

    protected abstract ContentSpan? VisitHeaderFooter(ElementCore element);

    protected abstract ContentSpan? VisitTableOfEntries(ElementCore element);

    protected abstract ContentSpan? VisitTable(ElementCore element);

    protected abstract ContentSpan? VisitTableRow(ElementCore element);

    protected abstract ContentSpan? VisitTableCell(ElementCore element);

    protected abstract ContentSpan? VisitParagraph(ElementCore element);

    protected abstract ContentSpan? VisitRun(ElementCore element);

    protected abstract ContentSpan? VisitSpecialCharacter(ElementCore element);

    protected abstract ContentSpan? VisitField(ElementCore element);

    protected abstract ContentSpan? VisitHyperlink(ElementCore element);

    protected abstract ContentSpan? VisitBookmarkStart(ElementCore element);

    protected abstract ContentSpan? VisitBookmarkEnd(ElementCore element);

    protected abstract ContentSpan? VisitShape(ElementCore element);

    protected abstract ContentSpan? VisitOleObject(ElementCore element);

    protected abstract ContentSpan? VisitGroup(ElementCore element);

    protected abstract ContentSpan? VisitTextBox(ElementCore element);

    protected abstract ContentSpan? VisitPicture(ElementCore element);

    protected abstract ContentSpan? VisitPreservedInline(ElementCore element);

    protected abstract ContentSpan? VisitNote(ElementCore element);

    protected abstract ContentSpan? VisitBlockContentControl(ElementCore element);

    protected abstract ContentSpan? VisitInlineContentControl(ElementCore element);

    protected abstract ContentSpan? VisitChart(ElementCore element);

    protected abstract ContentSpan? VisitCommentStart(ElementCore element);

    protected abstract ContentSpan? VisitCommentEnd(ElementCore element);

    protected abstract ContentSpan? VisitComment(ElementCore element);

    protected abstract ContentSpan? VisitMoveRangeSeparator(ElementCore element);

    protected abstract ContentSpan? VisitAlignmentTab(ElementCore element);

    protected abstract ContentSpan? VisitEditableRangeStart(ElementCore element);

    protected abstract ContentSpan? VisitEditableRangeEnd(ElementCore element);
}
