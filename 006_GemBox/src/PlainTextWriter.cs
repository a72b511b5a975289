/*
 * Writes the plain text of a ContentRange by visiting the element tree from the range's root and
 * emitting only content that falls inside the range. Each Visit method brackets its work with
 * Enter and Exit, which drive a four-state machine: Enter reports whether the element's own text
 * should be written, and Exit reports when the range's end element has been left. VisitCollection
 * stops the walk once the state reaches End, so callers return early and skip their trailing
 * output. Notes are numbered as they are met and written after the sections, headers and footers
 * follow only when the whole document is covered, and text boxes are either written inline or
 * collected for GetTextBoxRanges.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GemBox.Document;
using GemBox.Document.CustomMarkups;
using GemBox.Document.Drawing;
using GemBox.Document.Tables;
using GemBox.Document.Tracking;

internal class PlainTextWriter : ElementVisitor
{
    /// <summary>
    /// The start and end positions of this range decide where writing begins and where it stops.
    /// </summary>
    protected readonly ContentRange range;
    private readonly string paragraphBreak;
    private readonly TextWriter writer;
    private readonly ListItemMap listItems;
    private readonly TextExportOption option;
    private readonly bool includeTextBoxes;
    private readonly bool writeInstructions;
    private readonly FieldContext fieldContext;
    /// <summary>
    /// Starts at Before, the enum's first value, and moves only forward to End.
    /// </summary>
    private PlainTextWriter.WriterState state;
    /// <summary>
    /// Stays null until a text box is collected.
    /// </summary>
    private List<ContentRange> textBoxRanges;
    private Element root;
    /// <summary>
    /// Created by the first visited note and cleared again by WriteNotes.
    /// </summary>
    private NoteNumbering2 noteNumbering;

    public PlainTextWriter(ContentRange a, string b, TextWriter c, TextExportOption d, bool e)
    {
        this.range = a ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864914985));
        this.paragraphBreak = b ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864914980));
        this.writer = c ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864915007));
        // Computed field results such as sequence numbers are taken from the document of the range
        // start.
        this.fieldContext = new FieldContext(a.Start.Parent.Document);
        // List labels come from a document-wide map only for full-document export; other modes
        // keep this map null.
        if (d == TextExportOption.WriteTxtDocument)
            this.listItems = a.Start.Parent.Document.CreateListItemMap(false);
        // True when either end of the range lies inside a field instruction. Fields then write
        // their instruction elements instead of their results.
        this.writeInstructions = PlainTextWriter.IsInFieldInstruction(a.Start.Parent) || PlainTextWriter.IsInFieldInstruction(a.End.Parent);
        this.option = d;
        this.includeTextBoxes = e;
    }

    public IEnumerable<ContentRange> GetTextBoxRanges()
    {
        // Holds entries only after Write has run with includeTextBoxes off and found non-empty
        // text boxes; otherwise the result is empty.
        IEnumerable<ContentRange> ranges = this.textBoxRanges;
        return ranges ?? Array.Empty<ContentRange>();
    }

    public void Write()
    {
        // The walk begins at the range's root rather than at the document, so elements outside
        // that root are never visited.
        this.root = this.range.GetRoot();
        this.root.Accept(this);
        // Finishing the walk without reaching End means the range end was never passed, and this
        // is reported as an error.
        if (this.state != PlainTextWriter.WriterState.End)
            throw new InvalidOperationException(ResourceStrings.GetString(-1864915402));
        this.writer.Flush();
    }

    /// <summary>
    /// While Before, only the start position's parent begins writing. If the start sits at that
    /// element's end, nothing of it is written and writing waits for its Exit. While Writing, the
    /// end position's parent is still written when the end lies inside it or at its end. An end at
    /// offset 0 switches to End at once: a range ending at offset 0 of a run writes none of that
    /// run.
    /// </summary>
    protected bool Enter(Element a)
    {
        if (this.state == PlainTextWriter.WriterState.Before)
        {
            ContentPosition start = this.range.Start;
            if (start.Parent != a)
                return false;
            if (start.IsAtEnd())
            {
                this.state = PlainTextWriter.WriterState.BeforeWaitForEndElement;
                return false;
            }
            this.state = PlainTextWriter.WriterState.Writing;
        }
        if (this.state != PlainTextWriter.WriterState.Writing)
            return false;
        ContentPosition end = this.range.End;
        if (end.Parent == a)
        {
            if (end.IsAtEnd() || end.GetOffset() > 0)
                return true;
            this.state = PlainTextWriter.WriterState.End;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true once the range end has been passed, and on every call after the state is End.
    /// </summary>
    private bool Exit(Element a)
    {
        if (this.state == PlainTextWriter.WriterState.BeforeWaitForEndElement)
        {
            // Leaving the start's parent resumes writing with the next sibling. The switch below
            // still runs, so a start and an end in the same element end the walk here.
            if (this.range.Start.Parent == a)
            {
                this.state = PlainTextWriter.WriterState.Writing;
            }
            else
            {
                if (this.range.End.Parent != a)
                    return false;
                this.state = PlainTextWriter.WriterState.End;
                return true;
            }
        }
        switch (this.state)
        {
            case PlainTextWriter.WriterState.Before:
                return false;
            case PlainTextWriter.WriterState.Writing:
                if (this.range.End.Parent != a)
                    return false;
                this.state = PlainTextWriter.WriterState.End;
                return true;
            default:
                return true;
        }
    }

    /// <summary>
    /// Enter's result is ignored because container elements write nothing of their own; the call
    /// only advances the state for their children.
    /// </summary>
    private void VisitContent(Element a)
    {
        this.Enter(a);
        if (a is IContentElement contentElement)
        {
            foreach (ElementCollection a1 in contentElement.Content)
                this.VisitCollection(a1);
        }
        this.Exit(a);
    }

    /// <summary>
    /// Returns true as soon as a child brings the state to End, and the remaining siblings are
    /// skipped.
    /// </summary>
    private bool VisitCollection(ElementCollection a)
    {
        foreach (Element element in a)
        {
            element.Accept(this);
            if (this.state == PlainTextWriter.WriterState.End)
                return true;
        }
        return false;
    }

    private void VisitDrawing<T>(T a, Layout b, Action<T> c) where T : Element
    {
        // Enter is evaluated first, so the state advances even when the later tests decide the
        // outcome. A drawing is also handled when it is the walk's root or contains the range
        // start, so writing that starts inside a text box reaches its content.
        if (this.Enter((Element) a) || this.root == (Element) a || this.range.Start.Parent.IsDescendantOf((Element) a))
        {
            if (!b.IsFloating && this.root.ElementType != ElementType.TextBox)
                this.writer.Write(this.option == TextExportOption.InsertSpecialFindCharacters ? PlainTextWriter.GetPlaceholderChar(a.ElementType) : ' ');
            if (c != null)
                c(a);
        }
        this.Exit((Element) a);
    }

    private static char GetPlaceholderChar(ElementType a)
    {
        switch (a)
        {
            case ElementType.Shape:
                return '\b';
            case ElementType.Picture:
                return '\u0001';
            // Other drawing types, such as charts and OLE objects, fall back to a space.
            default:
                return ' ';
        }
    }

    public virtual void Visit(DocumentModel a)
    {
        this.Enter((Element) a);
        // When the sections already contain the range end, notes, headers and footers are skipped.
        if (this.VisitCollection(a.Sections))
            return;
        if (this.noteNumbering != null)
            this.WriteNotes();
        // Headers and footers are written only for a whole-document range, and they come after the
        // notes.
        if (this.range.CoversWholeDocument())
            this.VisitHeadersFooters(a.Sections);
        // The document is the outermost element, so leaving it without reaching End is an error.
        if (!this.Exit((Element) a))
            throw new InvalidOperationException(ResourceStrings.GetString(-1864915444));
    }

    private void WriteNotes()
    {
        // Each note's mark is made current before its body is visited, so a NoteMark character
        // inside the body writes that mark. Footnotes come before endnotes, and afterwards one
        // separator is written for each kind that had marks.
        if (this.noteNumbering.HasFootnoteMarks())
        {
            foreach (KeyValuePair<Note, string> keyValuePair in this.noteNumbering.FootnoteMarks)
            {
                this.noteNumbering.SetCurrentMark(keyValuePair.Value);
                this.WriteNote(keyValuePair.Key);
            }
        }
        if (this.noteNumbering.HasEndnoteMarks())
        {
            foreach (KeyValuePair<Note, string> keyValuePair in this.noteNumbering.EndnoteMarks)
            {
                this.noteNumbering.SetCurrentMark(keyValuePair.Value);
                this.WriteNote(keyValuePair.Key);
            }
        }
        if (this.noteNumbering.HasFootnoteMarks())
            this.WriteNoteSeparator();
        if (this.noteNumbering.HasEndnoteMarks())
            this.WriteNoteSeparator();
        this.noteNumbering = (NoteNumbering2) null;
    }

    private void WriteNote(Note a)
    {
        this.Enter(a);
        // Returning early skips Exit. Later notes then write nothing, because Enter returns false
        // once the state is End.
        if (this.VisitCollection(a.Blocks))
            return;
        this.Exit(a);
    }

    private void WriteNoteSeparator()
    {
        this.writer.WriteLine(ResourceStrings.GetString(-1864915386));
        this.writer.WriteLine();
        this.writer.WriteLine(ResourceStrings.GetString(-1864915280));
        this.writer.WriteLine();
    }

    private void VisitHeadersFooters(SectionCollection a)
    {
        // Find-characters mode leaves headers and footers out entirely.
        if (this.option == TextExportOption.InsertSpecialFindCharacters)
            return;
        // Each section tries the types in enum declaration order and skips the ones it lacks.
        HeaderFooterType[] headerFooterTypeArray = (HeaderFooterType[]) Enum.GetValues(typeof (HeaderFooterType));
        foreach (Section section in a)
        {
            foreach (HeaderFooterType headerFooterType in headerFooterTypeArray)
            {
                HeaderFooter headerFooter = section.HeadersFooters[headerFooterType];
                if (headerFooter != null)
                {
                    headerFooter.Accept(this);
                    // Exit returns true in the End state, so the loop stops once the range end has
                    // been passed inside a header or footer.
                    if (this.Exit((Element) headerFooter))
                        return;
                }
            }
        }
    }

    public virtual void Visit(Section a)
    {
        this.Enter((Element) a);
        // Once a note has been seen, each section loads its own note settings. A
        // RestartEachSection setting resets the matching counter to its StartAt value.
        if (this.noteNumbering != null)
        {
            this.noteNumbering.SetFootnoteSettings(a.FootnoteSettings);
            if (this.noteNumbering.GetFootnoteSettings().Numbering == NoteNumbering.RestartEachSection)
                this.noteNumbering.SetFootnoteCounter(this.noteNumbering.GetFootnoteSettings().StartAt);
            this.noteNumbering.SetEndnoteSettings(a.EndnoteSettings);
            if (this.noteNumbering.GetEndnoteSettings().Numbering == NoteNumbering.RestartEachSection)
                this.noteNumbering.SetEndnoteCounter(this.noteNumbering.GetEndnoteSettings().StartAt);
        }
        if (this.VisitCollection(a.Blocks))
            return;
        // In find-characters mode, the end of a section is written as a form feed, but only if the
        // range still covers the section at this point.
        if (this.option == TextExportOption.InsertSpecialFindCharacters && this.Enter((Element) a))
            this.writer.Write('\f');
        this.Exit((Element) a);
    }

    public virtual void Visit(HeaderFooter a) => this.VisitContent((Element) a);

    public virtual void Visit(Paragraph a)
    {
        // This result is taken before the list label, so a bare tab separator is written only for
        // a paragraph inside the range.
        bool entered = this.Enter((Element) a);
        this.fieldContext.Track(a);
        ListFormat listFormat = a.ListFormat;
        // With a list-item map, the paragraph's computed label text is written. Without one, a
        // tab-trailing list level writes only a tab, and not in find-characters mode.
        if (listFormat.IsList)
        {
            bool flag = listFormat.ListLevelFormat.TrailingCharacter == ListTrailingCharacter.Tab;
            if (this.listItems != null)
            {
                string str = this.listItems.GetItem(a).ToString();
                if (this.option == TextExportOption.InsertSpecialFindCharacters & flag)
                    str = str.Substring(0, str.Length - 1);
                this.writer.Write(str);
            }
            else if (!(this.option == TextExportOption.InsertSpecialFindCharacters) & flag & entered)
                this.writer.Write('\t');
        }
        if (this.VisitCollection(a.Inlines))
            return;
        if (this.Enter((Element) a))
        {
            // The paragraph break is left out only when the range ends in this paragraph and its
            // end position reports IsAfterMark.
            if (this.range.End.Parent != a || !this.range.End.IsAfterMark())
                this.writer.Write(this.paragraphBreak);
        }
        this.Exit((Element) a);
    }

    public virtual void Visit(Table a) => this.VisitContent((Element) a);

    public virtual void Visit(TableRow a) => this.VisitContent((Element) a);

    public virtual void Visit(TableCell a) => this.VisitContent((Element) a);

    public virtual void Visit(PreservedDrawingElement a) => this.VisitContent((Element) a);

    public virtual void Visit(Shape a) => this.VisitDrawing<Shape>(a, a.Layout, (Action<Shape>) null);

    public virtual void Visit(OleObject a)
    {
        // An OLE object that has a drawing element is treated as a drawing, using that element's
        // layout; otherwise its content is visited.
        if (a.GetDrawingElement() != null)
            this.VisitDrawing<OleObject>(a, a.GetDrawingElement().Layout, (Action<OleObject>) null);
        else
            this.VisitContent((Element) a);
    }

    public void Visit(Group a) => this.VisitContent((Element) a);

    public virtual void Visit(GemBox.Document.TextBox a)
    {
        GemBox.Document.TextBox item = a;
        this.VisitDrawing<GemBox.Document.TextBox>(item, item.Layout, (Action<GemBox.Document.TextBox>) (c =>
        {
            // When the walk starts at or inside this text box, its blocks are the main content and
            // are written without a leading break.
            if (this.root == (Element) item || this.range.Start.Parent.IsDescendantOf((Element) item))
            {
                this.VisitCollection(item.Blocks);
                return;
            }
            // With includeTextBoxes on, the text-box content is written inline after one paragraph
            // break.
            if (this.includeTextBoxes)
            {
                if (this.Enter((Element) item))
                    this.writer.Write(this.paragraphBreak);
                this.VisitCollection(item.Blocks);
                return;
            }
            // Otherwise nothing is written, and the content range of each non-empty text box is
            // saved so the caller can export it separately.
            if (c.Blocks.Count > 0)
            {
                if (this.textBoxRanges == null)
                    this.textBoxRanges = new List<ContentRange>();
                this.textBoxRanges.Add(c.Content);
            }
        }));
    }

    public virtual void Visit(Picture a) => this.VisitDrawing<Picture>(a, a.Layout, (Action<Picture>) null);

    public virtual void Visit(BookmarkStart a) => this.VisitContent((Element) a);

    public virtual void Visit(BookmarkEnd a) => this.VisitContent((Element) a);

    public virtual void Visit(Field a)
    {
        this.Enter((Element) a);
        // Seq fields use a computed sequence result, but only when the range starts at the
        // document level.
        if (a.FieldType == FieldType.Seq && this.range.Start.Parent.ElementType == ElementType.DocumentModel)
            this.fieldContext.GetSequenceResult(a).Accept(this);
        else if (a.FieldType == FieldType.ListNum)
        {
            // ListNum fields take their numbering from the list-item map when it exists, and
            // otherwise from the stored result elements.
            foreach (Element element in this.listItems != null ? a.GetListNumElements(this.listItems) : a.ResultElements)
                element.Accept(this);
        }
        else if ((this.option == TextExportOption.WriteTxtDocument || this.option == TextExportOption.WritePartialTxtDocumentWriteFields) && !FieldExtensions.IsPageField(a.FieldType))
        {
            // In full-text or field-writing modes, non-page fields write the elements from
            // FieldExtensions.GetFieldElements. Page fields fall through to the stored result or
            // the instruction elements.
            foreach (Element element in FieldExtensions.GetFieldElements(a))
                element.Accept(this);
        }
        else if (this.VisitCollection(this.writeInstructions ? a.InstructionElements : a.ResultElements))
            return;
        // Only the last branch checks whether the range end was reached; the others always call
        // Exit.
        this.Exit((Element) a);
    }

    public virtual void Visit(Hyperlink a) => this.VisitContent((Element) a);

    public virtual void Visit(Run a)
    {
        if (this.Enter((Element) a))
        {
            int startIndex = 0;
            string str;
            ContentPosition start = this.range.Start;
            if (start.Parent == a)
            {
                if (start.IsAtEnd())
                {
                    str = string.Empty;
                    startIndex = a.Text.Length;
                }
                else
                {
                    // For example, text "Hello world" with the start at offset 6 gives "world" and
                    // a startIndex of 6.
                    str = a.Text.Substring(start.GetOffset(), a.Text.Length - start.GetOffset());
                    startIndex = start.GetOffset();
                }
            }
            else
                str = a.Text;
            ContentPosition end = this.range.End;
            if (end.Parent == a && !end.IsAtEnd())
                str = str.Substring(0, end.GetOffset() - startIndex);
            CharacterFormat characterFormat = a.CharacterFormat;
            // Small caps and all caps are written in uppercase using the invariant culture.
            if (characterFormat.SmallCaps || characterFormat.AllCaps)
                str = str.ToUpperInvariant();
            this.writer.Write(str);
        }
        this.Exit((Element) a);
    }

    public virtual void Visit(SpecialCharacter a)
    {
        if (this.Enter((Element) a))
        {
            switch (a.CharacterType)
            {
                case SpecialCharacterType.Tab:
                    this.writer.Write('\t');
                    break;
                case SpecialCharacterType.ColumnBreak:
                    this.writer.Write('\u000E');
                    break;
                case SpecialCharacterType.LineBreak:
                case SpecialCharacterType.ClearedLineBreak:
                    this.writer.Write('\v');
                    break;
                case SpecialCharacterType.PageBreak:
                    this.writer.Write('\f');
                    break;
                case SpecialCharacterType.NoteMark:
                    // Without note numbering, a fixed resource string is written in place of the
                    // mark.
                    this.writer.Write(this.noteNumbering?.GetCurrentMark() ?? ResourceStrings.GetString(-1865223900));
                    break;
                default:
                    this.writer.Write(this.paragraphBreak);
                    break;
            }
        }
        this.Exit((Element) a);
    }

    public virtual void Visit(PreservedInline a)
    {
        this.Enter((Element) a);
        // Preserved inlines write nothing in find-characters mode.
        if (this.option != TextExportOption.InsertSpecialFindCharacters)
            this.writer.Write(ResourceStrings.GetString(-1865220374));
        this.Exit((Element) a);
    }

    public virtual void Visit(TableOfEntries a) => this.VisitContent((Element) a);

    public virtual void Visit(Note a)
    {
        if (this.noteNumbering == null)
        {
            // The first note creates the numbering from its enclosing section's settings, with
            // both counters at their StartAt values.
            Section section = (Section) ElementExtensions.FindAncestor(a, ElementType.Section);
            this.noteNumbering = new NoteNumbering2();
            this.noteNumbering.SetFootnoteSettings(section.FootnoteSettings);
            this.noteNumbering.SetFootnoteCounter(this.noteNumbering.GetFootnoteSettings().StartAt);
            this.noteNumbering.SetEndnoteSettings(section.EndnoteSettings);
            this.noteNumbering.SetEndnoteCounter(this.noteNumbering.GetEndnoteSettings().StartAt);
        }
        // A mark is assigned even to notes before the range, so those notes still advance the
        // counters.
        string mark = this.noteNumbering.AssignMark(a);
        if (this.Enter((Element) a))
            this.writer.Write(mark);
        this.Exit((Element) a);
    }

    public void Visit(BlockContentControl a)
    {
        this.Enter((Element) a);
        if (this.VisitCollection(a.Blocks))
            return;
        this.Exit((Element) a);
    }

    public void Visit(InlineContentControl a)
    {
        this.Enter((Element) a);
        if (this.VisitCollection(a.Inlines))
            return;
        this.Exit((Element) a);
    }

    public virtual void Visit(Chart a) => this.VisitDrawing<Chart>(a, a.Layout, (Action<Chart>) null);

    public void Visit(CommentStart a) => this.VisitContent((Element) a);

    public void Visit(CommentEnd a) => this.VisitContent((Element) a);

    public void Visit(Comment a) => this.VisitContent((Element) a);

    public void Visit(MoveRangeSeparator a) => this.VisitContent((Element) a);

    public void Visit(AlignmentTab a) => this.VisitContent((Element) a);

    public void Visit(EditableRangeStart a) => this.VisitContent((Element) a);

    public void Visit(EditableRangeEnd a) => this.VisitContent((Element) a);

    /// <summary>
    /// A range covering the whole document is exported as a full document, which turns on list
    /// labels; any other range is exported as partial.
    /// </summary>
    public static string GetText(ContentRange a, TxtSaveOptions b) => PlainTextWriter.GetText(a, a.CoversWholeDocument() ? TextExportOption.WriteTxtDocument : TextExportOption.WritePartialTxtDocument, b);

    public static string GetText(ContentRange a, TextExportOption b, TxtSaveOptions c)
    {
        // The invariant culture keeps formatted output independent of the current culture, and the
        // writer is disposed in finally even when writing throws.
        StringWriter stringWriter = new StringWriter((IFormatProvider) CultureInfo.InvariantCulture);
        try
        {
            new PlainTextWriter(a, c.ParagraphBreak, (TextWriter) stringWriter, b, c.IncludeTextBoxes).Write();
            return stringWriter.ToString();
        }
        finally
        {
            stringWriter.Dispose();
        }
    }

    /// <summary>
    /// Walks up the ancestor chain from the element. Returns true when a Field ancestor lists the
    /// child on that path among its instruction elements, so an element nested deeper inside an
    /// instruction also counts.
    /// </summary>
    private static bool IsInFieldInstruction(Element a)
    {
        Element parent;
        while ((parent = a.Parent) != null)
        {
            if (parent.ElementType == ElementType.Field && ((Field)parent).InstructionElements.Contains(a))
                return true;
            a = a.Parent;
        }
        return false;
    }

    /// <summary>
    /// Before means the range start is not yet reached. BeforeWaitForEndElement means the start
    /// lies at an element's end and writing waits for that element's Exit. Writing means inside the
    /// range, and End means the range end has been passed.
    /// </summary>
    private enum WriterState
    {
        Before,
        BeforeWaitForEndElement,
        Writing,
        End,
    }
}
