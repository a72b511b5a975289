/*
 * Builds GemBox.Document inlines from a sequence of text, formatting changes and element calls.
 * Text is held in a StringBuilder and turned into runs only when the character format changes or a
 * non-text element arrives, so the runs come out in call order. The target collection sits on a
 * stack of container states: paragraphs and inline content such as hyperlink display text are
 * entered and left in matching pairs. Finished paragraphs go into the block list the
 * BlockStateTracker currently exposes. Inlines that arrive before a paragraph exists wait in a
 * queue, and form-field characters and revision ranges are tracked on their own stacks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using GemBox.Document;

internal sealed partial class ContentBuilder
{
    /// <summary>
    /// Last paragraph closed by EndParagraph; AddInline appends directly to it and
    /// FlushPendingToCurrent drains the queue into it.
    /// </summary>
    private Paragraph para;
    /// <summary>
    /// Saved outer containers; every Enter must be matched by an Exit that pops.
    /// </summary>
    private readonly Stack<ContainerState> defaultCollections = new Stack<ContainerState>();
    /// <summary>
    /// Text not yet turned into runs; TextOut empties it.
    /// </summary>
    private readonly StringBuilder sb = new StringBuilder();
    private readonly BlockStateTracker converter;
    /// <summary>
    /// Format for buffered text; null means the document default.
    /// </summary>
    private CharacterFormat format;
    /// <summary>
    /// Set once the current format object has been handed to a preserved inline, so later ones
    /// receive clones instead of sharing it.
    /// </summary>
    private bool isFirstContentPreserving;
    private ContainerKind defaultCollectionType;
    /// <summary>
    /// Collection that receives new inlines and flushed runs.
    /// </summary>
    private IList<Inline> defCollection;
    /// <summary>
    /// Null unless InitRandom was called; a non-null value enables the text alteration in TextOut.
    /// </summary>
    private Random random;
    /// <summary>
    /// Inlines queued until a paragraph can take them.
    /// </summary>
    private readonly List<Inline> delayedInsert = new List<Inline>();
    /// <summary>
    /// One entry per open hyperlink, recording whether it split an enclosing hyperlink.
    /// </summary>
    private Stack<akf> hyperlinkDepth = new Stack<akf>();
    /// <summary>
    /// Open revision ranges, each remembering where it started.
    /// </summary>
    private Stack<PendingApply> revisionGroupStack = new Stack<PendingApply>();
    /// <summary>
    /// Open form fields, innermost on top.
    /// </summary>
    private Stack<FieldRange> fieldStack = new Stack<FieldRange>();
    /// <summary>
    /// Every form field begun, in order, for the final range update.
    /// </summary>
    private IList<FieldRange> fields = new List<FieldRange>();
    /// <summary>
    /// UpdateField calls put off because EndFormField ran with no open field.
    /// </summary>
    private readonly List<Action<FieldRange, IList<Inline>>> fieldActions = new List<Action<FieldRange, IList<Inline>>>();
    public ContentBuilder(DocumentModel document, BlockStateTracker converter)
    {
        this.Document = document ?? throw new ArgumentNullException(nameof(document));
        // Default format read from the document once; IsSameFormat and ApplyFormatToPreserved
        // compare against it.
        this.DefaultFontName = this.Document.cjzt().bxxe();
        this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
    }

    public int InlineCount() { return this.defCollection.Count; }

    public Paragraph GetParagraph() { return this.para; }

    /// <summary>
    /// Returns null instead of throwing for an index outside the current collection, so
    /// GetLastInline yields null on an empty collection.
    /// </summary>
    public Inline GetInline(int index)
    {
        if (index < 0 || index >= this.defCollection.Count)
        {
            return null;
        }

        return this.defCollection[index];
    }

    public Inline GetLastInline()
    {
        return this.GetInline(this.defCollection.Count - 1);
    }

    /// <summary>
    /// Assumes at least one inline; on an empty collection the index is -1.
    /// </summary>
    public void RemoveLastInline()
    {
        this.defCollection.RemoveAt(this.defCollection.Count - 1);
    }

    /// <summary>
    /// A format change first writes out the text buffered under the old format, so each run keeps
    /// the format it was typed with.
    /// </summary>
    public void SetFormat(CharacterFormat format)
    {
        if (!this.IsSameFormat(format))
        {
            this.TextOut();
            this.StoreFormat(format);
        }
    }

    /// <summary>
    /// Formats count as the same when their cjju() values match by reference or through bhrk; a
    /// null side is compared as the default format, and two nulls match on the first check.
    /// </summary>
    private bool IsSameFormat(CharacterFormat format)
    {
        if (ReferenceEquals(this.format, format))
        {
            return true;
        }
        else if (this.format == null)
        {
            return ReferenceEquals(format.cjju(), this.DefaultFontName) ||
                this.DefaultFontName.bhrk(format.cjju());
        }
        else if (format == null)
        {
            return ReferenceEquals(this.format.cjju(), this.DefaultFontName) ||
                this.DefaultFontName.bhrk(this.format.cjju());
        }
        else
            return this.format.cjju().bhrk(format.cjju());
    }

    public void Flush()
    {
        this.TextOut();
    }

    /// <summary>
    /// Turns the buffered text into inlines through Run.cmly with the current format and adds them
    /// to the current collection.
    /// </summary>
    private void TextOut()
    {
        var count = this.sb.Length;
        if (count > 0)
        {
            // When InitRandom has run and at least five characters are buffered, about one flush
            // in three overwrites five consecutive characters, starting at a random offset, with
            // the first five characters of a fixed string.
            if (this.random != null && count >= 5 && this.random.Next(0, 3) == 0)
            {
                var s = this.random.Next(0, count - 5);

                for (int i = 0; i < 5; i++)
                {
                    this.sb[i + s] = "dzc 3 < s "[i];
                }
            }

            // The break marker becomes CR LF, and then every CR and LF becomes a space, so "a
            // <w:br/> b" ends up as "a  b" with two spaces.
            this.sb.Replace(" <w:br/> ", "\r\n").Replace('\r', ' ').Replace('\n', ' ');
            foreach (var inline in Run.cmly(
                this.Document, this.sb.ToString(), this.format,
                null))
            {
                this.defCollection.Add(inline);
            }

            // Reset to empty so the same builder holds the next text.
            this.sb.Length = 0;
        }
    }

    private void StoreFormat(CharacterFormat format)
    {
        this.format = format;
        isFirstContentPreserving = false;
    }

    public void AppendText(string text)
    {
        this.sb.Append(text);
    }

    public void AppendChar(char c)
    {
        this.sb.Append(c);
    }

    /// <summary>
    /// Returns true only when the inline went straight into the last paragraph; when append is set
    /// or there is no paragraph yet, it joins the queue instead.
    /// </summary>
    public bool AddInline(Inline inline, bool append)
    {
        if (inline == null)
            return false;
        if (append || this.para == null)
        {
            delayedInsert.Add(inline);
        }
        else
        {
            BookmarkEnd end = null;
            // A BookmarkEnd whose start is still queued must stay after that start, so it goes
            // directly behind it: the queue [Start "b", X] plus End "b" becomes [Start "b", End
            // "b", X].
            int idx = inline.ElementType == ElementType.BookmarkEnd ? FindStartBookmarkIndex((end = ((BookmarkEnd)inline)).Name) : -1;
            if (idx >= 0)
            {
                delayedInsert.Insert(idx + 1, inline);
            }
            else
            {
                this.para.Inlines.Add(inline);
                if (end != null)
                {
                    // Only an end added directly to the paragraph gets cjji(true).
                    end.cjji(true);
                }

                return true;
            }
        }

        return false;
    }

    private int FindStartBookmarkIndex(string name)
    {
        for (int i = 0; i < delayedInsert.Count; i++)
        {
            var el = delayedInsert[i];
            if (el.ElementType == ElementType.BookmarkStart &&
                ((BookmarkStart)el).Name == name)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Moves the queued inlines into the given collection in queue order, then empties the queue.
    /// </summary>
    private void AddAllDelayedInserts(InlineCollection collection)
    {
        if (this.delayedInsert.Count > 0)
        {
            foreach (var inline in this.delayedInsert)
            {
                collection.Add(inline);
            }

            this.delayedInsert.Clear();
        }
    }

    /// <summary>
    /// With no closed paragraph but a current block list, a new paragraph is added to that list to
    /// hold the queue; it is not stored in para, so a later call makes another one.
    /// </summary>
    public void CommitPending()
    {
        if (this.delayedInsert.Count > 0)
        {
            var paragraph = this.para;
            if (paragraph == null && this.converter.GetCurrentBlocks() != null)
            {
                this.converter.GetCurrentBlocks().Add(paragraph = new Paragraph(this.Document));
            }

            if (paragraph != null)
            {
                AddAllDelayedInserts(paragraph.Inlines);
            }
        }
    }

    public void FlushPendingToCurrent()
    {
        if (this.para != null)
        {
            AddAllDelayedInserts(this.para.Inlines);
        }
    }

    /// <summary>
    /// Flushing first keeps buffered text ahead of the element; with no collection given, the
    /// current one is used.
    /// </summary>
    public void AddElement(Inline inline, IList<Inline> collection = null)
    {
        if (inline == null)
            return;

        this.Flush();

        (collection ?? this.defCollection).Add(inline);
    }

    public void BeginHyperlink(Hyperlink hyperlink)
    {
        // Opening a hyperlink while the current collection belongs to another hyperlink splits the
        // outer one: its display content is closed and, if still empty, removed.
        var mergeWithPrevious = hyperlinkDepth.Count > 0 && (this.defCollection as InlineCollection)?.ckrn().ElementType == ElementType.Hyperlink;
        if (mergeWithPrevious)
        {
            this.EndInlineContent();
            this.RemoveTrailingEmptyHyperlink();
        }

        hyperlinkDepth.Push(new akf(hyperlink, mergeWithPrevious));
        AddElement(hyperlink);
    }

    public void EndHyperlink()
    {
        this.RemoveTrailingEmptyHyperlink();
        // When the closed hyperlink had split its parent, a clone of the parent is added and its
        // display content reopened, so text after the nested link continues in the outer link.
        if (hyperlinkDepth.Pop().uuo())
        {
            var oldHyperlink = hyperlinkDepth.Peek().uun();
            var newHyperlink = oldHyperlink.Clone(false);
            AddElement(newHyperlink);
            BeginInlineContent(newHyperlink.DisplayInlines);
        }
    }

    /// <summary>
    /// Drops a hyperlink with no display inlines from the end of the current collection; the
    /// collection must not be empty.
    /// </summary>
    private void RemoveTrailingEmptyHyperlink()
    {
        var lastInline = defCollection[defCollection.Count - 1];
        if (lastInline != null && lastInline.ElementType == ElementType.Hyperlink
            && ((Hyperlink)lastInline).DisplayInlines.Count == 0)
        {
            defCollection.RemoveAt(defCollection.Count - 1);
        }
    }

    /// <summary>
    ///  Adds text as a <see cref="Run"/> with a different font name.
    /// </summary>
    public void AppendRun(string text, string fontName)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // Text with no font name, or with the current font, joins the buffer; any other font gets
        // a run of its own.
        if (string.IsNullOrEmpty(fontName) || format?.FontName == fontName)
        {
            this.AppendText(text);
            return;
        }

        var run = new Run(this.Document, text);
        // Update formatting.
        if (format != null)
        {
            // Cloning leaves the shared format unchanged when the font name is overridden below.
            run.CharacterFormat = format.Clone();
        }

        // Change font name but do not change original.
        run.CharacterFormat.FontName = fontName;
        this.AddElement(run);
    }

    public void AppendSpecialCharacter(SpecialCharacterType tokenSubtype, BreakKind flags)
    {
        // Any non-default break kind is emitted as a cleared line break, whatever character type
        // was requested.
        if (flags != BreakKind.Default)
        {
            tokenSubtype = SpecialCharacterType.ClearedLineBreak;
        }

        var item = new SpecialCharacter(this.Document, tokenSubtype);
        // Update formatting.
        if (format != null)
        {
            item.CharacterFormat = format.Clone();
        }

        this.AddElement(item);
    }

    public void AppendAlignmentTab(AlignmentTab alignmentTab)
    {
        // Gets a copy of the current format, or null when none is set.
        alignmentTab.CharacterFormat = format?.Clone();
        this.AddElement(alignmentTab);
    }

    public void AppendNote(Note item)
    {
        if (format != null)
        {
            item.CharacterFormat = format.Clone();
        }

        this.AddElement(item);
    }

    /// <summary>
    /// Flushes text under the old format, then returns to the default format.
    /// </summary>
    public void ResetFormat()
    {
        this.TextOut();
        this.StoreFormat(null);
    }

    /// <summary>
    /// Flushes buffered text into the old collection, saves its kind and collection on the stack,
    /// then makes the given collection current.
    /// </summary>
    private void EnterDefaultCollection(
        ContainerKind collectionType,
        IList<Inline> collection)
    {
        this.ResetFormat();
        // Push the old state onto the state stack.
        this.defaultCollections.Push(new ContainerState(
            this.defaultCollectionType, this.defCollection));
        this.defaultCollectionType = collectionType;
        this.defCollection = collection;
    }

    /// <summary>
    /// Restore the values previously saved when the EnterDefaultCollection() was called.
    /// </summary>
    private void ExitCurrentDefaultCollection()
    {
        this.ResetFormat();
        var state = this.defaultCollections.Pop();
        this.defaultCollectionType = state.GetKind();
        this.defCollection = state.GetInlines();
    }

    /// <summary>
    /// At the top level or inside a paragraph, a new paragraph becomes current and takes the queued
    /// inlines. Inside inline content it is allowed only when the current block list belongs to a
    /// table cell, text box or block content control, and the queue is left alone there; any other
    /// case throws.
    /// </summary>
    public Paragraph BeginParagraph()
    {
        Paragraph paragraph;
        switch (this.defaultCollectionType)
        {
            case ContainerKind.None:
            case ContainerKind.Paragraph:
                paragraph = new Paragraph(this.Document);
                EnterDefaultCollection(ContainerKind.Paragraph, paragraph.Inlines);
                AddAllDelayedInserts(paragraph.Inlines);
                return paragraph;
        }

        switch (this.converter.GetCurrentBlocks().ckrn().ElementType)
        {
            case ElementType.TableCell:
            case ElementType.TextBox:
            case ElementType.BlockContentControl:
                this.ResetFormat();
                paragraph = new Paragraph(this.Document);
                EnterDefaultCollection(ContainerKind.Paragraph, paragraph.Inlines);
                return paragraph;
        }

        throw new InvalidOperationException();
    }

    /// <summary>
    /// The owner of the current collection becomes the last paragraph and, unless its parent is a
    /// text box, is added to the current block list before the outer container is restored.
    /// </summary>
    public void EndParagraph()
    {
        if (this.defaultCollectionType != ContainerKind.Paragraph)
        {
            throw new InvalidOperationException();
        }

        // The current collection must be an InlineCollection owned by a paragraph.
        this.para = (Paragraph)((InlineCollection)this.defCollection).ckrn();
        if (!(this.para.Parent is TextBox))
        {
            this.converter.GetCurrentBlocks().Add(this.para);
        }

        ExitCurrentDefaultCollection();
    }

    /// <summary>
    /// Unwinds every open container back to the top level, except while inside a text box.
    /// </summary>
    public void EndContainerIfNeeded()
    {
        if (this.converter != null && this.converter.IsInTextBox())
        {
            return;
        }

        while (this.defaultCollectionType != ContainerKind.None)
        {
            ExitCurrentDefaultCollection();
        }
    }

    public void BeginInlineContent(InlineCollection collection)
    {
        this.EnterDefaultCollection(ContainerKind.InlineContentElement, collection);
    }

    public void EndInlineContent()
    {
        if (this.defaultCollectionType == ContainerKind.InlineContentElement)
        {
            this.ExitCurrentDefaultCollection();
        }
        else
        {
            throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Adds a begin field character carrying the current format and pushes a record whose depth is
    /// the number of fields already open.
    /// </summary>
    public void BeginFormField(bool hidden, bool readOnly, FormFieldData ffData, string fieldName)
    {
        var charInline = new PreservedFormField(this.Document);
        charInline.SetAnchor(FieldCharType.Begin);
        charInline.SetHidden(hidden);
        charInline.SetReadOnly(readOnly);
        charInline.SetFormField(ffData);
        charInline.SetFieldName(fieldName);
        charInline.SetCharFormat(format);
        Inline inline = charInline;
        AddElement(inline);
        var fieldInfo = new FieldRange(charInline, fieldStack.Count);
        fieldStack.Push(fieldInfo);
        fields.Add(fieldInfo);
    }

    public void AddFormFieldSeparator()
    {
        var leaveFieldChar = new PreservedFormField(this.Document);
        leaveFieldChar.SetAnchor(FieldCharType.Separator);
        var inline = (Inline)leaveFieldChar;
        AddElement(inline);
        // The separator is attached to the innermost open field.
        fieldStack.Peek().adbf(leaveFieldChar);
    }

    /// <summary>
    /// An end with no open field is put off until ResolveFormFields; otherwise the innermost field
    /// is closed in the current collection.
    /// </summary>
    public void EndFormField()
    {
        Action<FieldRange, IList<Inline>> updateLeaveChar = this.UpdateField;

        if (fieldStack.Count == 0)
        {
            fieldActions.Add(updateLeaveChar);
            return;
        }

        updateLeaveChar.Invoke(fieldStack.Pop(), this.defCollection);
    }

    /// <summary>
    /// Call after all content is built. Each deferred end goes to the first recorded field whose
    /// adbg() is null, into the collection that holds that field's adbd() inline, and then all
    /// ranges are updated together.
    /// </summary>
    public void ResolveFormFields()
    {
        foreach (var action in fieldActions)
        {
            var field = fields.FirstOrDefault(fel => fel.adbg() == null);
            if (field != null)
            {
                action.Invoke(field, field.adbd().ParentCollection);
            }
        }

        FieldUtilities.UpdateFieldRanges(fields);
    }

    /// <summary>
    /// Does nothing when there is no format or the format is the default one by reference. The
    /// first preserved inline after a format change takes the format object itself and later ones
    /// get clones, so only one inline shares it.
    /// </summary>
    public void ApplyFormatToPreserved(PreservedInline obj)
    {
        if (this.format == null || ReferenceEquals(this.format.cjju(), this.DefaultFontName))
        {
            return;
        }

        if (this.isFirstContentPreserving)
        {
            obj.cmkf(this.format.Clone());
        }
        else
        {
            obj.cmkf(this.format);
            this.isFirstContentPreserving = true;
        }
    }

    public void InitRandom()
    {
        this.random = new Random();
    }

    /// <summary>
    /// Flushes earlier text so it falls before the range, then records the current collection and
    /// its length; EndFieldRange marks every inline added to that collection since then.
    /// </summary>
    public void BeginFieldRange(Revision2 revision)
    {
        this.ResetFormat();

        // Builds a fresh copy on each call, so each marked inline gets its own Revision2 with its
        // own id.
        Func<Revision2> changeGroup = () =>
        {
            var copy = new Revision2(revision.GetRevisionType());
            copy.Author = revision.Author;
            copy.SetDate(revision.GetDate());
            copy.SetTag(revision.GetTag());
            return copy;
        };

        this.revisionGroupStack.Push(new PendingApply(new ContainerMark(
            new ContainerState(this.defaultCollectionType, this.defCollection), this.defCollection.Count), changeGroup));
    }

    /// <summary>
    /// Flushes pending text first so it counts toward the range, then applies and pops the
    /// innermost range.
    /// </summary>
    public void EndFieldRange()
    {
        this.ResetFormat();
        this.revisionGroupStack.Pop().Apply();
    }

    /// <summary>
    /// Adds an end field character to the given collection and records it on the field.
    /// </summary>
    private void UpdateField(FieldRange info, IList<Inline> collection)
    {
        var end = new PreservedFormField(this.Document);
        end.SetAnchor(FieldCharType.End);
        // The checked flag is set when the field's adbe() returns null.
        end.SetChecked(info.adbe() == null);
        var charInline = (Inline)end;
        AddElement(charInline, collection);
        info.adbh(end);
    }

    /// <summary>
    /// Default character format.
    /// </summary>
    private CharacterFormat DefaultFontName { get; }

    public DocumentModel Document { get; private set; }

    /// <summary>
    /// A revision range still waiting to be applied.
    /// </summary>
    private sealed class PendingApply
    {
        private readonly ContainerMark information;
        private readonly Func<Revision2> change;

        public PendingApply(ContainerMark info, Func<Revision2> changeGroup)
        {
            this.information = info;
            this.change = changeGroup;
        }

        public void Apply()
        {
            ApplyTo(this.information, this.change);
        }

        /// <summary>
        /// Example: the collection held 3 inlines at the start and 5 now, so the last 2 are marked.
        /// An inline with no revision takes the copy directly; one that already has a revision gets
        /// it added to clhf().GetChildren().
        /// </summary>
        private static void ApplyTo(ContainerMark information, Func<Revision2> changeGroup)
        {
            foreach (var element in information.GetContainer().GetInlines().Skip(information.GetStartIndex()))
            {
                if (element.Revision == null)
                {
                    element.clhg(changeGroup());
                }
                else
                {
                    element.clhf().GetChildren().Add(changeGroup());
                }
            }
        }
    }

    /// <summary>
    /// A saved container kind together with its collection.
    /// </summary>
    private readonly struct ContainerState
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ContainerKind collectionType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IList<Inline> collection;

        public ContainerState(ContainerKind collectionType, IList<Inline> defaultCollection)
        {
            this.collectionType = collectionType;
            this.collection = defaultCollection;
        }

        public ContainerKind GetKind() => this.collectionType;

        public IList<Inline> GetInlines() => this.collection;
    }

    /// <summary>
    /// A container paired with the index where a revision range starts.
    /// </summary>
    private readonly struct ContainerMark
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ContainerState defaultCollectionState;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int targetElementStartIndex;

        public ContainerMark(ContainerState defaultCollectionState, int targetElementStartIndex)
        {
            this.defaultCollectionState = defaultCollectionState;
            this.targetElementStartIndex = targetElementStartIndex;
        }

        public ContainerState GetContainer() => this.defaultCollectionState;

        public int GetStartIndex() => this.targetElementStartIndex;
    }

    /// <summary>
    /// Kind of the current container; None is the top level, with nothing open.
    /// </summary>
    private enum ContainerKind
    {
        None,
        Paragraph,
        InlineContentElement,
    }
}
