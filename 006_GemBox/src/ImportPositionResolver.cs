/*
 * Works out where an element copied from another document should land relative to a content
 * position in the target document, and inserts it there. Each visit method is handed the target
 * node and switches on the type of the element being imported. The method either inserts the
 * element directly, or asks ResolveWith for an intermediate container (section, table, row, cell,
 * paragraph or text box) and continues in that container's visit method. It can also split the
 * target block or run and revisit the piece it got back. The import mapping is registered in the
 * constructor before any visit, and the reference element can later be swapped through Reposition.
 * Each path ends in a ContentSpan: the inserted element plus a position, or only a position when
 * nothing was inserted.
 */
#nullable disable warnings
using GemBox.Document;
using GemBox.Document.Drawing;
using System;

/// <summary>
/// The reference element and the clone options are the only state of its own. Insertion direction
/// and limits come from the inherited HasPosition, GetPositionFlag, GetPositionIndex and
/// SetPositionLimit, which are read afresh at each step.
/// </summary>
internal sealed class ImportPositionResolver : ContentPositionVisitor {
    // Reference element on which movement is based.
	private ElementNode referenceElement;
    /// <summary>
    /// Read only in ResolveInline, through PreserveParagraphSplit and AdjustEmptyParagraphPosition.
    /// It is never null after construction because the constructor substitutes a default instance.
    /// </summary>
    private readonly CloneOptions cloneOptions;

    /// <summary>
    /// The position is passed to the base visitor, and the element becomes the first reference
    /// element. The element must be castable to ElementNode, because every switch below reads its
    /// type through that cast.
    /// </summary>
    internal ImportPositionResolver(ContentPosition position, Element element, ElementImporter importer, CloneOptions cloneOptions = null)
        : base(position, importer) {
        referenceElement = (ElementNode)element;
        // A missing argument falls back to a default CloneOptions, so ResolveInline can call its
        // methods without null checks.
        this.cloneOptions = cloneOptions ?? new CloneOptions();

        // Registers a mapping from the element's own document to the document that owns the target
        // position. This happens before any visit inserts content, so imported content is mapped
        // as it arrives.
        position.Parent.Document.SetImportMapping(new ImportMapping(element.Document, position.Parent.Document, true));
    }

    // Updates the reference element on which movement is based.
    public ImportPositionResolver Reposition(Element element, ContentPosition contentPosition) {
        // Only the reference element and the position change. The import mapping registered in the
        // constructor is left as it was, and the clone options stay the same.
        referenceElement = (ElementNode)element;
        // ResumeFrom, from the base visitor, takes the new position. The method then returns this
        // so a repositioning can be chained with the next step.
        ResumeFrom(contentPosition);
        return this;
    }

    /// <summary>
    /// At document level, only a Document or Section reference is inserted directly, within bounds.
    /// Every other listed type first needs a section, so the walk drops one level. For example, a
    /// Run goes ResolveWith(Section), then VisitSection, then ResolveWith(Paragraph), then
    /// VisitParagraph, which inserts it. Types not listed, such as Note or Comment, end in
    /// NotSupportedException.
    /// </summary>
    protected override ContentSpan VisitDocumentModel(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));

            case ElementType.HeaderFooter:
            case ElementType.Paragraph:
            case ElementType.TableOfEntries:
            case ElementType.Table:
            case ElementType.TableRow:
            case ElementType.TableCell:
            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.BlockContentControl:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                return VisitSection(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.Section));

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// Inside a section, Document and Section references are inserted with stayInBounds false, but
    /// block-level types are inserted with it true. Header and footer references go to
    /// ResolveHeaderFooter. Rows and cells need a table first. Inline types need a paragraph,
    /// reached through ResolveWith and VisitParagraph.
    /// </summary>
    protected override ContentSpan VisitSection(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));

            case ElementType.HeaderFooter:
                return ResolveHeaderFooter(element);

            case ElementType.Paragraph:
            case ElementType.TableOfEntries:
            case ElementType.Table:
            case ElementType.BlockContentControl:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));

            case ElementType.TableRow:
            case ElementType.TableCell:
                return VisitTable(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.Table));

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                return VisitParagraph(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.Paragraph));

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// Follows the same routing as VisitSection, with one difference: a Document or Section
    /// reference is inserted with stayInBounds true here, grouped with the block-level types.
    /// </summary>
    protected override ContentSpan VisitHeaderFooter(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
            case ElementType.Paragraph:
            case ElementType.TableOfEntries:
            case ElementType.Table:
            case ElementType.BlockContentControl:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));

            case ElementType.HeaderFooter:
                return ResolveHeaderFooter(element);

            case ElementType.TableRow:
            case ElementType.TableCell:
                return VisitTable(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.Table));

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                return VisitParagraph(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.Paragraph));

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// A table of entries can only take block-level references directly. A Paragraph reference and
    /// inline references take their stayInBounds argument from GetPositionFlag, so the flag decides
    /// which way they go.
    /// </summary>
    protected override ContentSpan VisitTableOfEntries(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
                // When the table of entries is not directly inside a section, the section-level
                // element is inserted within bounds. Otherwise the block is split at the position
                // and the section holding the split result is visited.
                if (!element.IsParentOfType(ElementType.Section)) {
                    return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));
                }

                return VisitSection(element.SplitBlock(HasPosition()));

            case ElementType.HeaderFooter:
                return ResolveHeaderFooter(element);

            case ElementType.TableOfEntries:
            case ElementType.Table:
            case ElementType.BlockContentControl:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));

            case ElementType.Paragraph:
                return ContentSpan.FromEnd((Element)element.InsertElement(GetPositionFlag(), HasPosition(), referenceElement));

            case ElementType.TableRow:
            case ElementType.TableCell:
                return VisitTable(ResolveWith(element, stayInBounds: false, HasPosition(), ElementType.Table));

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                return VisitParagraph(ResolveWith(element, GetPositionFlag(), HasPosition(), ElementType.Paragraph));

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// A Document or Section reference tries to climb out of the table before inserting. Unless a
    /// HeaderFooter is reported, there are two checks: a table whose parent is a section is split
    /// and handled at section level; otherwise a Table found by TryFindDescendant is split and
    /// visited again. Only when neither applies is the reference inserted out of bounds here.
    /// </summary>
    protected override ContentSpan VisitTable(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
                if (!element.HasDescendantOfType(ElementType.HeaderFooter)) {
                    if (element.IsParentOfType(ElementType.Section)) {
                        return VisitSection(element.SplitBlock(HasPosition()));
                    }

                    if (element.TryFindDescendant(ElementType.Table, true, out var table)) {
                        // The limit is switched off before the found table is split and revisited.
                        // That way the revisit works from the split point rather than from the
                        // original limit.
                        SetPositionLimit(false);
                        return VisitTable(table.SplitBlock(false));
                    }
                }

                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));
            case ElementType.HeaderFooter:
                return ResolveHeaderFooter(element);

            // Same checks as the Document case, except that a table directly in a section takes
            // the table of entries as an out-of-bounds insertion instead of splitting.
            case ElementType.TableOfEntries:
                if (!element.HasDescendantOfType(ElementType.HeaderFooter)) {
                    if (element.IsParentOfType(ElementType.Section)) {
                        return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));
                    }

                    if (element.TryFindDescendant(ElementType.Table, true, out var nestedTable)) {
                        SetPositionLimit(false);
                        return VisitTable(nestedTable.SplitBlock(false));
                    }
                }

                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));

            case ElementType.Paragraph:
            case ElementType.Table:
            case ElementType.BlockContentControl:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));
            // A row goes inside the table (stayInBounds true). The table-level siblings listed
            // just above are placed with stayInBounds false.
            case ElementType.TableRow:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));

            // A cell needs a row, so the table first resolves a TableRow and the row visitor then
            // places the cell.
            case ElementType.TableCell:
                return VisitTableRow(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.TableRow));

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                // The paragraph is resolved before the position limit changes, so ResolveWith
                // still runs under the current limit.
                var paragraph = ResolveWith(element, stayInBounds: false, HasPosition(), ElementType.Paragraph);
                // The limit is set to the opposite of HasPosition before the paragraph visit. For
                // example, with HasPosition true the limit becomes false for VisitParagraph.
                SetPositionLimit(!HasPosition());
                return VisitParagraph(paragraph);

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// Section-level references first try to leave a table found by TryFindDescendant, as
    /// VisitTable does; otherwise they descend into a cell. The HeaderFooter case goes through
    /// VisitHeaderFooter rather than straight to ResolveHeaderFooter, and that method's
    /// HeaderFooter case then resolves it. Every block and inline type needs a cell, reached with
    /// ResolveWith(TableCell).
    /// </summary>
    protected override ContentSpan VisitTableRow(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
            case ElementType.TableOfEntries:
                if (!element.HasDescendantOfType(ElementType.HeaderFooter)) {
                    if (element.TryFindDescendant(ElementType.Table, true, out var table)) {
                        SetPositionLimit(false);
                        return VisitTable(table.SplitBlock(false));
                    }
                }

                return VisitTableCell(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.TableCell));

            case ElementType.HeaderFooter:
                return VisitHeaderFooter(element);

            case ElementType.Paragraph:
            case ElementType.Table:
            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.BlockContentControl:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                return VisitTableCell(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.TableCell));

            // A row placed against a row is inserted with stayInBounds false; a cell placed
            // against a row goes inside it with stayInBounds true.
            case ElementType.TableRow:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));
            case ElementType.TableCell:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// A cell takes block-level references directly. A Table reference becomes a nested table
    /// inside the cell, while a TableRow reference needs a table built through ResolveWith first. A
    /// TableCell reference is inserted with stayInBounds false, and inline types go through a
    /// paragraph.
    /// </summary>
    protected override ContentSpan VisitTableCell(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
            case ElementType.TableOfEntries:
                // Section-level references check for a table found by TryFindDescendant and, if
                // there is one, split it and restart in VisitTable. Otherwise they are inserted in
                // bounds.
                if (!element.HasDescendantOfType(ElementType.HeaderFooter)) {
                    if (element.TryFindDescendant(ElementType.Table, true, out var table)) {
                        SetPositionLimit(false);
                        return VisitTable(table.SplitBlock(false));
                    }
                }

                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));

            case ElementType.HeaderFooter:
                return ResolveHeaderFooter(element);

            case ElementType.Paragraph:
            case ElementType.Table:
            case ElementType.BlockContentControl:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));

            case ElementType.TableRow:
                return VisitTable(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.Table));

            case ElementType.TableCell:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                return VisitParagraph(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.Paragraph));

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// Paragraph is where most inline content ends up, and where block-level references have to
    /// climb out. For a Document or Section reference the checks run in this order: a paragraph
    /// directly in a section splits it; a table found by TryFindDescendant is split; a
    /// TableOfEntries sibling in the HasPosition direction sends the walk to that sibling's parent.
    /// Only then is the reference inserted with stayInBounds false.
    /// </summary>
    protected override ContentSpan VisitParagraph(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
                if (!element.HasDescendantOfType(ElementType.HeaderFooter)) {
                    if (element.IsParentOfType(ElementType.Section)) {
                        return VisitSection(element.SplitBlock(HasPosition()));
                    }

                    if (element.TryFindDescendant(ElementType.Table, true, out var table)) {
                        SetPositionLimit(false);
                        return VisitTable(table.SplitBlock(false));
                    }

                    // The sibling's parent, not the sibling, is passed to VisitTableOfEntries, so
                    // the decision is made at the level that holds the table of entries.
                    if (element.TryFindSibling(HasPosition(), ElementType.TableOfEntries, out var tableOfEntries)) {
                        return VisitTableOfEntries(tableOfEntries.GetParent());
                    }
                }

                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));
            case ElementType.HeaderFooter:
                return ResolveHeaderFooter(element);

            case ElementType.TableOfEntries:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));

            case ElementType.Table:
                // A Table reference goes through the same TableOfEntries sibling check before
                // falling back to an out-of-bounds insertion.
                if (element.TryFindSibling(HasPosition(), ElementType.TableOfEntries, out var parentTable)) {
                    return VisitTableOfEntries(parentTable.GetParent());
                }
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));

            case ElementType.Paragraph:
            case ElementType.BlockContentControl:
                // A paragraph or block content control is inserted with stayInBounds false. The
                // span's position then depends on the state read next.
                var success = element.InsertElement(stayInBounds: false, HasPosition(), referenceElement);
                var endContentPosition = success.GetEndPosition();
                // The span points to the end of the inserted element when HasPosition is true, the
                // position flag is set, or the target paragraph has no parent. Otherwise it points
                // to the start of the target paragraph. For example, with both flags false and a
                // paragraph inside a section, the span holds the new element but starts at the
                // target's start.
                return HasPosition()
                    || GetPositionFlag()
                    || element.GetParent() == (ElementNode)null
                    ? new ContentSpan((Element)success, endContentPosition)
                    : new ContentSpan((Element)success, element.GetStartPosition());

            case ElementType.TableRow:
            case ElementType.TableCell:
                return VisitTable(ResolveWith(element, stayInBounds: false, HasPosition(), ElementType.Table));

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));

            // For a TextBox reference, the paragraph is searched with FindDescendantOfType. If a
            // text box turns up and a TextBox sibling exists in the HasPosition direction, that
            // text box is visited. If one turns up without such a sibling, a position-only span on
            // this paragraph is returned and nothing is inserted. If none turns up, the reference
            // is inserted in bounds.
            case ElementType.TextBox:
                var currentTextBox = element.FindDescendantOfType(ElementType.TextBox);
                if (currentTextBox != (ElementNode)null) {
                    if (element.TryFindSibling(HasPosition(), ElementType.TextBox, out var parentTextBox)) {
                        return VisitTextBox(currentTextBox);
                    }
                    else {
                        return new ContentSpan(null, new ContentPosition((Element)element, HasPosition(), GetPositionFlag()));
                    }
                }
                else {
                    return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));
                }

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// The run is split at the current index before inline resolution, so ResolveInline works on a
    /// run boundary rather than in the middle of the text.
    /// </summary>
    protected override ContentSpan VisitRun(ElementNode element) {
        return ResolveInline(element.SplitRun(GetPositionIndex()));
    }

    /// <summary>
    /// Special characters have no switch of their own; every reference type is routed by
    /// ResolveInline.
    /// </summary>
    protected override ContentSpan VisitSpecialCharacter(ElementNode element) {
        return ResolveInline(element);
    }

    /// <summary>
    /// Block-level and row or cell references cannot go inside a field, so they take the inline
    /// route, which may split the paragraph. Inline references use the position flag as their
    /// stayInBounds argument.
    /// </summary>
    protected override ContentSpan VisitField(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
            case ElementType.HeaderFooter:
            case ElementType.Paragraph:
            case ElementType.TableOfEntries:
            case ElementType.Table:
            case ElementType.TableRow:
            case ElementType.TableCell:
            case ElementType.BlockContentControl:
                return ResolveInline(element);

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                return ContentSpan.FromEnd((Element)element.InsertElement(GetPositionFlag(), HasPosition(), referenceElement));

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// Same routing as VisitField, with one exception noted on the inline branch.
    /// </summary>
    protected override ContentSpan VisitHyperlink(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
            case ElementType.HeaderFooter:
            case ElementType.Paragraph:
            case ElementType.TableOfEntries:
            case ElementType.Table:
            case ElementType.TableRow:
            case ElementType.TableCell:
            case ElementType.BlockContentControl:
                return ResolveInline(element);

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                // A Hyperlink reference is never placed inside a target hyperlink. For example,
                // with the flag true a Run is inserted with stayInBounds true, but a Hyperlink is
                // inserted with false.
                return ContentSpan.FromEnd((Element)element.InsertElement(GetPositionFlag() && referenceElement.GetElementType() != ElementType.Hyperlink, HasPosition(), referenceElement));

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// Bookmark ends and starts are placed by ResolveInline like any other inline marker.
    /// </summary>
    protected override ContentSpan VisitBookmarkStart(ElementNode element) {
        return ResolveInline(element);
    }

    protected override ContentSpan VisitBookmarkEnd(ElementNode element) {
        return ResolveInline(element);
    }

    /// <summary>
    /// How a text box behaves depends on the position flag. For Document, Section and
    /// TableOfEntries references, a false flag treats the text box as an inline item through
    /// ResolveInline, and a true flag inserts within bounds. For inline references, a false flag
    /// places them beside the text box, and a true flag resolves a paragraph inside it and
    /// continues there.
    /// </summary>
    protected override ContentSpan VisitTextBox(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
            case ElementType.TableOfEntries:
                if (!GetPositionFlag()) {
                    return ResolveInline(element);
                }

                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));

            case ElementType.HeaderFooter:
                return ResolveHeaderFooter(element);

            case ElementType.Paragraph:
            case ElementType.Table:
            case ElementType.BlockContentControl:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));

            case ElementType.TableRow:
            case ElementType.TableCell:
                return VisitTable(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.Table));

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                if (!GetPositionFlag()) {
                    return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));
                }

                return VisitParagraph(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.Paragraph));

            // A TextBox reference against a text box is inserted with stayInBounds false, so text
            // boxes are not nested through this path.
            case ElementType.TextBox:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// Pictures, shapes and OLE objects have no switch of their own; ResolveInline decides for
    /// every reference type.
    /// </summary>
    protected override ContentSpan VisitPicture(ElementNode element) {
        return ResolveInline(element);
    }

    protected override ContentSpan VisitShape(ElementNode element) {
        return ResolveInline(element);
    }

    protected override ContentSpan VisitOleObject(ElementNode element) {
        return ResolveInline(element);
    }

    /// <summary>
    /// When the flag is set, the content goes inside the note through ResolveNote. Otherwise the
    /// note is treated like any inline item.
    /// </summary>
    protected override ContentSpan VisitNote(ElementNode element) {
        if (GetPositionFlag()) {
            return ResolveNote(element);
        }

        return ResolveInline(element);
    }

    /// <summary>
    /// Routes content into a note's body much as VisitSection routes a section. Document and
    /// Section references are inserted with stayInBounds false, blocks within bounds, rows and
    /// cells through a table, and inline types through a paragraph.
    /// </summary>
    private ContentSpan ResolveNote(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));

            case ElementType.HeaderFooter:
                return ResolveHeaderFooter(element);

            case ElementType.Paragraph:
            case ElementType.TableOfEntries:
            case ElementType.Table:
            case ElementType.BlockContentControl:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));

            case ElementType.TableRow:
            case ElementType.TableCell:
                return VisitTable(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.Table));

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                return VisitParagraph(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.Paragraph));
            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// Preserved inline elements are routed by ResolveInline for every reference type.
    /// </summary>
    protected override ContentSpan VisitPreservedInline(ElementNode element) {
        return ResolveInline(element);
    }

    /// <summary>
    /// Raises a NotSupportedException whose message is built from the reference element (current)
    /// and the target node. It throws from inside the helper, so each switch's default case ends
    /// here.
    /// </summary>
    private static System.NotSupportedException CreateUnsupportedException(ElementNode element, ElementNode current) {
        throw new System.NotSupportedException(MessageFormatter.FormatMessage4(current, element));
    }

    /// <summary>
    /// Only reached from HeaderFooter cases, so the reference element can be cast to HeaderFooter.
    /// The section is looked up with FindDescendantOfType; an InvalidOperationException is thrown
    /// when none is found.
    /// </summary>
    private ContentSpan ResolveHeaderFooter(ElementNode element) {
        var section = (Section)(Element)element.FindDescendantOfType(ElementType.Section);
        if (section == null) {
            throw new System.InvalidOperationException(ResourceStrings.GetString(-1864915565));
        }

        // When the section already has a header or footer of the reference's type, the reference
        // is inserted into that one within bounds instead of adding a second of the same type.
        if (section.HeadersFooters[((HeaderFooter)(Element)referenceElement).HeaderFooterType] is HeaderFooter headerFooter) {
            return ContentSpan.FromEnd((Element)((ElementNode)headerFooter).InsertElement(true, HasPosition(), referenceElement));

        }
        else {
            var elementCollection = (ElementList3)(ElementCollection)section.HeadersFooters;
            // Otherwise the reference is added to the section's collection at the end when
            // HasPosition is true, or at the front when it is false. For example, with two
            // existing entries it goes to index 2 or index 0.
            return ContentSpan.FromEnd((Element)elementCollection.InsertElementAt(HasPosition() ? elementCollection.GetCount() : 0, referenceElement));
        }
    }

    /// <summary>
    /// Places the reference around an inline target, splitting paragraphs when the reference is
    /// block-level. For Document, Section and TableOfEntries references the order is: a paragraph
    /// sibling in the HasPosition direction (handled at its parent), then a table found by
    /// TryFindDescendant (split), then the enclosing paragraph (split). Only after these is the
    /// reference inserted with stayInBounds false.
    /// </summary>
    private ContentSpan ResolveInline(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
            case ElementType.TableOfEntries:
                if (element.TryFindSibling(HasPosition(), ElementType.Paragraph, out var parentParagraph)) {
                    return VisitParagraph(parentParagraph.GetParent());
                }

                if (element.TryFindDescendant(ElementType.Table, true, out var parentTable)) {
                    SetPositionLimit(false);
                    return VisitTable(parentTable.SplitBlock(false));
                }

                if (element.IsParentOfType(ElementType.Paragraph)) {
                    return VisitParagraph(element.SplitBlock(HasPosition()));
                }

                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));

            case ElementType.Paragraph:
            case ElementType.Table:
            case ElementType.TableRow:
            case ElementType.TableCell:
            case ElementType.BlockContentControl:
                // When a paragraph sibling exists in the HasPosition direction, the walk continues
                // at that sibling's parent instead of splitting the current paragraph.
                if (element.TryFindSibling(HasPosition(), ElementType.Paragraph, out var siblingParagraph)) {
                    // With HasPosition true and PreserveParagraphSplit set, a shallow copy of the
                    // current parent is inserted beside it before the walk moves on.
                    if (HasPosition() && cloneOptions.PreserveParagraphSplit()) {
                        element.GetParent().InsertElement(stayInBounds: false, HasPosition(), element.GetParent().CloneShallow());
                    }

                    return VisitParagraph(siblingParagraph.GetParent());
                }

                if (element.IsParentOfType(ElementType.Paragraph)) {
                    // References that Defaults.IsImportable accepts are inserted through
                    // InsertSplitElement in one step instead of a split followed by a paragraph
                    // visit.
                    if (Defaults.IsImportable((Element)referenceElement)) {
                        return ContentSpan.FromEnd((Element)element.InsertSplitElement(HasPosition(), referenceElement));
                    }

                    var paragraph = element.SplitBlock(HasPosition());

                    // An empty paragraph reference with AdjustEmptyParagraphPosition set only
                    // moves the position and inserts nothing. With HasPosition true, the span goes
                    // to the start of the split paragraph's next sibling, or to its end when there
                    // is no next sibling. With HasPosition false and index 0 it goes to the
                    // paragraph's start. Any other index falls through to VisitParagraph.
                    if (referenceElement.GetElementType() == ElementType.Paragraph
                        && ((Paragraph)(Element)referenceElement).Inlines.Count == 0
                        && cloneOptions.AdjustEmptyParagraphPosition()) {
                        if (HasPosition()) {
                            return new ContentSpan(null, paragraph.GetNextSibling()?.GetStartPosition() ?? paragraph.GetEndPosition());

                        }
                        else if (GetPositionIndex() == 0) {
                            return new ContentSpan(null, paragraph.GetStartPosition());
                        }
                    }

                    return VisitParagraph(paragraph);
                }

                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));

            case ElementType.HeaderFooter:
                return ResolveHeaderFooter(element);

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.Note:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));

            // A TextBox reference follows the same search as in VisitParagraph. The difference is
            // that a found text box with no TextBox sibling raises NotSupportedException here
            // instead of returning a bare position.
            case ElementType.TextBox:
                var currentTextBox = element.FindDescendantOfType(ElementType.TextBox);
                if (currentTextBox != (ElementNode)null) {
                    if (element.TryFindSibling(HasPosition(), ElementType.TextBox, out var parentTextBox)) {
                        return VisitTextBox(currentTextBox);
                    }
                    else {
                        throw new System.NotSupportedException(ResourceStrings.GetString(-1864915509));
                    }
                }
                else {
                    return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));
                }

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// Groups have no Document, Section or TableOfEntries case, so those references throw. For
    /// block and inline references, a false position flag places them beside the group. A true flag
    /// resolves a text box in the group and continues in VisitTextBox. Drawing references take the
    /// flag as stayInBounds.
    /// </summary>
    protected override ContentSpan VisitGroup(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.HeaderFooter:
                return ResolveHeaderFooter(element);

            case ElementType.Paragraph:
            case ElementType.Table:
            case ElementType.TableRow:
            case ElementType.TableCell:
            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.Note:
            case ElementType.BlockContentControl:
            case ElementType.InlineContentControl:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                if (!GetPositionFlag()) {
                    return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));
                }

                var textBox = ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.TextBox);

                return VisitTextBox(textBox);

            case ElementType.Group:
                return ContentSpan.FromEnd((Element)element.InsertElement(GetPositionFlag(), HasPosition(), referenceElement));

            case ElementType.Shape:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Chart:
            case ElementType.OleObject:
                return ContentSpan.FromEnd((Element)element.InsertElement(GetPositionFlag(), HasPosition(), referenceElement));

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// Follows VisitTableOfEntries for section-level references. For block, row, cell and inline
    /// references it passes the position flag where VisitSection passes fixed values.
    /// </summary>
    protected override ContentSpan VisitBlockContentControl(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
                if (!element.IsParentOfType(ElementType.Section)) {
                    return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));
                }

                return VisitSection(element.SplitBlock(HasPosition()));
            case ElementType.HeaderFooter:
                return ResolveHeaderFooter(element);

            case ElementType.Paragraph:
            case ElementType.TableOfEntries:
            case ElementType.Table:
            case ElementType.BlockContentControl:
                return ContentSpan.FromEnd((Element)element.InsertElement(GetPositionFlag(), HasPosition(), referenceElement));

            case ElementType.TableRow:
            case ElementType.TableCell:
                return VisitTable(ResolveWith(element, GetPositionFlag(), HasPosition(), ElementType.Table));

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                return VisitParagraph(ResolveWith(element, GetPositionFlag(), HasPosition(), ElementType.Paragraph));

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// Follows the first two branches of ResolveInline without consulting the clone options. The
    /// empty paragraph shortcut applies only when HasPosition is true, and there is no IsImportable
    /// branch. Inline references take the position flag as their stayInBounds argument.
    /// </summary>
    protected override ContentSpan VisitInlineContentControl(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Document:
            case ElementType.Section:
            case ElementType.TableOfEntries:
                if (element.TryFindSibling(HasPosition(), ElementType.Paragraph, out var parentParagraph)) {
                    return VisitParagraph(parentParagraph.GetParent());
                }

                if (element.TryFindDescendant(ElementType.Table, true, out var parentTable)) {
                    SetPositionLimit(false);
                    return VisitTable(parentTable.SplitBlock(false));
                }

                if (element.IsParentOfType(ElementType.Paragraph)) {
                    return VisitParagraph(element.SplitBlock(HasPosition()));
                }

                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));

            case ElementType.Paragraph:
            case ElementType.Table:
            case ElementType.TableRow:
            case ElementType.TableCell:
            case ElementType.BlockContentControl:
                if (element.TryFindSibling(HasPosition(), ElementType.Paragraph, out var siblingParagraph)) {
                    return VisitParagraph(siblingParagraph.GetParent());
                }

                if (element.IsParentOfType(ElementType.Paragraph)) {
                    var result = element.SplitBlock(HasPosition());

                    // An empty Paragraph reference with HasPosition true inserts nothing and moves
                    // the position past the split. It goes to the next sibling's start, or to the
                    // split result's end when there is no next sibling.
                    if (referenceElement.GetElementType() == ElementType.Paragraph
                        && ((Paragraph)(Element)referenceElement).Inlines.Count == 0
                        && HasPosition()) {
                        return new ContentSpan(null, result.GetNextSibling()?.GetStartPosition() ?? result.GetEndPosition());

                    }

                    return VisitParagraph(result);
                }

                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: false, HasPosition(), referenceElement));

            case ElementType.HeaderFooter:
                return ResolveHeaderFooter(element);

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                return ContentSpan.FromEnd((Element)element.InsertElement(GetPositionFlag(), HasPosition(), referenceElement));

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// The preserved drawing is cast to ElementNode so it can share the inline routing used for
    /// pictures and shapes.
    /// </summary>
    protected override ContentSpan ResolvePreservedDrawing(PreservedDrawingElement element) {
        return ResolveInline((ElementNode)(Element)element);
    }

    /// <summary>
    /// Charts and comment markers are placed by ResolveInline for every reference type.
    /// </summary>
    protected override ContentSpan VisitChart(ElementNode element) {
        return ResolveInline(element);
    }

    protected override ContentSpan VisitCommentStart(ElementNode element) {
        return ResolveInline(element);
    }

    protected override ContentSpan VisitCommentEnd(ElementNode element) {
        return ResolveInline(element);
    }

    /// <summary>
    /// A comment takes block content directly and inline content through a paragraph. Document,
    /// Section and HeaderFooter references, among other unlisted types, end in
    /// NotSupportedException.
    /// </summary>
    protected override ContentSpan VisitComment(ElementNode element) {
        switch (referenceElement.GetElementType()) {
            case ElementType.Paragraph:
            case ElementType.TableOfEntries:
            case ElementType.Table:
            case ElementType.BlockContentControl:
                return ContentSpan.FromEnd((Element)element.InsertElement(stayInBounds: true, HasPosition(), referenceElement));

            case ElementType.TableRow:
            case ElementType.TableCell:
                return VisitTable(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.Table));

            case ElementType.BookmarkStart:
            case ElementType.BookmarkEnd:
            case ElementType.Field:
            case ElementType.Hyperlink:
            case ElementType.Shape:
            case ElementType.Group:
            case ElementType.TextBox:
            case ElementType.Picture:
            case ElementType.Run:
            case ElementType.SpecialCharacter:
            case ElementType.PreservedInline:
            case ElementType.InlineContentControl:
            case ElementType.Chart:
            case ElementType.CommentStart:
            case ElementType.CommentEnd:
            case ElementType.AlignmentTab:
            case ElementType.OleObject:
            case ElementType.EditableRangeStart:
            case ElementType.EditableRangeEnd:
                return VisitParagraph(ResolveWith(element, stayInBounds: true, HasPosition(), ElementType.Paragraph));

            default:
                throw CreateUnsupportedException(element, referenceElement);
        }
    }

    /// <summary>
    /// Move range separators, alignment tabs and editable range markers are routed by ResolveInline
    /// like other inline items.
    /// </summary>
    protected override ContentSpan VisitMoveRangeSeparator(ElementNode element) {
        return ResolveInline(element);
    }

    protected override ContentSpan VisitAlignmentTab(ElementNode element) {
        return ResolveInline(element);
    }

    /// <summary>
    /// The editable range start and end have no switch of their own, so ResolveInline alone decides
    /// where the reference goes.
    /// </summary>
    protected override ContentSpan VisitEditableRangeStart(ElementNode element) {
        return ResolveInline(element);
    }

    protected override ContentSpan VisitEditableRangeEnd(ElementNode element) {
        return ResolveInline(element);
    }
}
