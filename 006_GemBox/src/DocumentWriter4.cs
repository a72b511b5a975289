/*
 * Builds document inline content from a stream of text, format and structure calls. Characters
 * collect in a buffer and become runs only when the format changes, another inline is added, or a
 * context is entered or left. A context stack records which inline collection is being filled: a
 * paragraph's inlines or an inline element's content, such as a hyperlink's display inlines.
 * Inlines that arrive with no paragraph to take them wait in a pending list until a top-level
 * paragraph begins or a flush is requested. Field begin, separator and end characters are tracked
 * as nested ranges for a later update pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using GemBox.Document;

internal sealed partial class DocumentWriter4
{
    /// <summary>
    /// Saved outer contexts with their inline collections, restored last-in-first-out by
    /// PopContext.
    /// </summary>
    private readonly Stack<ContextFrame> contextStack = new Stack<ContextFrame>();
    /// <summary>
    /// Text waiting to become runs under currentFormat; it must be flushed before the format or the
    /// target collection changes, or the text would take the wrong format or land in the wrong
    /// place.
    /// </summary>
    private readonly StringBuilder textBuffer = new StringBuilder();
    private readonly BlockContextTracker blockTracker;

    private CharacterFormat currentFormat;
    /// <summary>
    /// Target of buffered text and AddCurrentInline; it is set only by PushContext and PopContext,
    /// so it is unset until the first context is entered.
    /// </summary>
    private IList<Inline> currentInlines;
    private ContextKind currentContext;
    /// <summary>
    /// Stays null unless EnableRandomNoise is called; FlushText checks it.
    /// </summary>
    private Random random;

    /// <summary>
    /// Inlines held, in arrival order, until a paragraph exists to receive them.
    /// </summary>
    private readonly List<Inline> pendingInlines = new List<Inline>();
    /// <summary>
    /// Open fields with the innermost on top; fieldRanges keeps every field begun, in begin order,
    /// for UpdateFields.
    /// </summary>
    private Stack<FieldRange> fieldStack = new Stack<FieldRange>();
    private IList<FieldRange> fieldRanges = new List<FieldRange>();

    public DocumentWriter4(DocumentModel a, BlockContextTracker b)
    {
        hyperlinkStack = new Stack<Hyperlink>();
        document = a ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864917045));
        defaultProperties = document.GetDefaults().GetCharacterProperties();
        blockTracker = b ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864917456));
    }

    public int GetInlineCount() => currentInlines.Count;

    public Paragraph GetCurrentParagraph() => currentParagraph;

    /// <summary>
    /// Gives null instead of throwing for an index out of range, so GetLastInline returns null on
    /// an empty collection.
    /// </summary>
    public Inline GetInlineAt(int a) => 0 <= a && a < currentInlines.Count ? currentInlines[a] : null;

    public Inline GetLastInline() => GetInlineAt(currentInlines.Count - 1);

    /// <summary>
    /// Flushes only on a real change, so repeated calls with equal formats keep the text in one
    /// run.
    /// </summary>
    public void SetFormat(CharacterFormat a)
    {
        if (!IsSameFormat(a))
        {
            FlushText();
            SetCurrentFormat(a);
        }
    }

    /// <summary>
    /// A null format counts as the document defaults: with currentFormat null and a format whose
    /// properties equal the defaults, this returns true and nothing is flushed.
    /// </summary>
    private bool IsSameFormat(CharacterFormat a)
    {
        if ((object)currentFormat == a)
            return true;

        if (currentFormat == null)
            return (object)a.GetProperties() == defaultProperties || defaultProperties.ContentEquals(a.GetProperties());

        if (a == null)
            return (object)currentFormat.GetProperties() == defaultProperties || defaultProperties.ContentEquals(currentFormat.GetProperties());

        return currentFormat.GetProperties().ContentEquals(a.GetProperties());
    }

    /// <summary>
    /// Turns the buffer into runs with the current format, appends them to currentInlines, then
    /// empties the buffer.
    /// </summary>
    private void FlushText()
    {
        int length = textBuffer.Length;
        if (length > 0)
        {
            // When noise is enabled, about one flush in three of five or more characters
            // overwrites five buffered characters, starting at a random offset, with the first
            // five characters of a resource string.
            if (random != null && length >= 5 && random.Next(0, 3) == 0)
            {
                int start = random.Next(0, length - 5);
                for (int i = 0; i < 5; i++)
                    textBuffer[i + start] = ResourceStrings.GetString(-1865337013)[i];
            }

            // Line breaks become spaces, so a run never carries CR or LF.
            textBuffer.Replace(ResourceStrings.GetString(-1865297230), ResourceStrings.GetString(-1865220374)).Replace('\r', ' ').Replace('\n', ' ');
            foreach (var run in Run.CreateRuns(document, textBuffer.ToString(), currentFormat, null))
            {
                currentInlines.Add(run);
            }
            textBuffer.Length = 0;
        }
    }

    private void SetCurrentFormat(CharacterFormat a) => currentFormat = a;

    /// <summary>
    /// Appends the string.
    /// </summary>
    /// <param name="a">The string to be appended.</param>
    public void AppendText(string a) => textBuffer.Append(a);

    /// <summary>
    /// Appends the character.
    /// </summary>
    /// <param name="a">The character to be appended.</param>
    public void AppendChar(char a) => textBuffer.Append(a);

    /// <summary>
    /// Returns true only when the inline goes straight into currentParagraph. When b is set or
    /// there is no paragraph, the inline is queued instead. A bookmark end whose start is still
    /// queued is queued right after that start, so the pair stays together.
    /// </summary>
    public bool AddInline(Inline a, bool b)
    {
        if (a == null)
            return false;

        if (b || currentParagraph == null)
        {
            pendingInlines.Add(a);
        }
        else
        {
            BookmarkEnd bookmarkEnd = null;
            int index = a.ElementType == ElementType.BookmarkEnd ? FindBookmarkStart((bookmarkEnd = (BookmarkEnd)a).Name) : -1;
            if (index >= 0)
            {
                pendingInlines.Insert(index + 1, a);
            }
            else
            {
                currentParagraph.Inlines.Add(a);
                if (bookmarkEnd != null)
                    bookmarkEnd.SetResolved(true);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the index of the first queued bookmark start with this name, or -1.
    /// </summary>
    private int FindBookmarkStart(string a)
    {
        for (int i = 0; i < pendingInlines.Count; i++)
        {
            Inline inline = pendingInlines[i];
            if (inline.ElementType == ElementType.BookmarkStart && ((BookmarkStart)inline).Name == a)
                return i;
        }

        return -1;
    }

    private void MovePendingInlines(InlineCollection a)
    {
        if (pendingInlines.Count > 0)
        {
            foreach (var item in pendingInlines)
            {
                a.Add(item);
            }
            pendingInlines.Clear();
        }
    }

    /// <summary>
    /// Creates a paragraph in the current block collection when none exists, so queued inlines are
    /// not lost; if there is no block collection either, they stay queued.
    /// </summary>
    public void FlushPendingToParagraph()
    {
        if (pendingInlines.Count > 0)
        {
            var paragraph = currentParagraph;
            if (paragraph == null && blockTracker.GetCurrentBlocks() != null)
                blockTracker.GetCurrentBlocks().Add(paragraph = new Paragraph(document));

            if (paragraph != null)
                MovePendingInlines(paragraph.Inlines);
        }
    }

    public void FlushToCurrentParagraph()
    {
        if (currentParagraph != null)
            MovePendingInlines(currentParagraph.Inlines);
    }

    /// <summary>
    /// Flushes buffered text first, so the text stays ahead of this inline in document order.
    /// </summary>
    public void AddCurrentInline(Inline a)
    {
        if (a == null)
            return;

        FlushText();
        currentInlines.Add(a);
    }

    /// <summary>
    /// Opening a hyperlink while one is open first leaves the outer link's content and drops the
    /// outer link if it is still empty.
    /// </summary>
    public void BeginHyperlink(Hyperlink a)
    {
        if (hyperlinkStack.Count > 0)
        {
            EndInlineContent();
            RemoveEmptyHyperlink();
        }

        hyperlinkStack.Push(a);
        AddCurrentInline(a);
    }

    /// <summary>
    /// After an inner link closes, a copy of the outer link is added and its display inlines are
    /// entered, so the text that follows still belongs to the outer link.
    /// </summary>
    public void EndHyperlink()
    {
        RemoveEmptyHyperlink();
        hyperlinkStack.Pop();

        if (hyperlinkStack.Count > 0)
        {
            var hyperlink = hyperlinkStack.Peek().Clone(false);
            AddCurrentInline(hyperlink);
            BeginInlineContent(hyperlink.DisplayInlines);
        }
    }

    /// <summary>
    /// Inspects only the last inline of the current collection.
    /// </summary>
    private void RemoveEmptyHyperlink()
    {
        var inline = currentInlines[currentInlines.Count - 1];
        if (inline != null && inline.ElementType == ElementType.Hyperlink && ((Hyperlink)inline).DisplayInlines.Count == 0)
            currentInlines.RemoveAt(currentInlines.Count - 1);
    }

    /// <summary>
    /// Text in the current font is buffered as usual. Any other font gets its own run, with a copy
    /// of the current format and the font name overridden, so currentFormat itself is left
    /// unchanged.
    /// </summary>
    public void AppendRunWithFont(string a, string b)
    {
        if (string.IsNullOrEmpty(a))
            return;

        if (string.IsNullOrEmpty(b) || currentFormat?.FontName == b)
        {
            AppendText(a);
            return;
        }

        var run = new Run(document, a);
        if (currentFormat != null)
            run.CharacterFormat = currentFormat.Clone();
        run.CharacterFormat.FontName = b;

        AddCurrentInline(run);
    }

    public void AppendSpecialCharacter(SpecialCharacterType a)
    {
        var specialCharacter = new SpecialCharacter(document, a);
        if (currentFormat != null)
            specialCharacter.CharacterFormat = currentFormat.Clone();

        AddCurrentInline(specialCharacter);
    }

    public void EndText()
    {
        FlushText();
        SetCurrentFormat(null);
    }

    /// <summary>
    /// EndText resets the format to null, so after any push or pop the caller must call SetFormat
    /// again before adding formatted text.
    /// </summary>
    private void PushContext(ContextKind a, IList<Inline> b)
    {
        EndText();
        contextStack.Push(new ContextFrame(currentContext, currentInlines));
        currentContext = a;
        currentInlines = b;
    }

    private void PopContext()
    {
        EndText();
        ContextFrame frame = contextStack.Pop();
        currentContext = frame.GetContext();
        currentInlines = frame.GetInlines();
    }

    /// <summary>
    /// At top level or inside a paragraph, the new paragraph takes all queued inlines.
    /// </summary>
    public Paragraph BeginParagraph()
    {
        Paragraph paragraph;

        switch (currentContext)
        {
            case ContextKind.None:
            case ContextKind.Paragraph:
                paragraph = new Paragraph(document);
                PushContext(ContextKind.Paragraph, paragraph.Inlines);
                MovePendingInlines(paragraph.Inlines);
                return paragraph;

            // Elsewhere a paragraph is allowed only when the current blocks belong to a table
            // cell, text box or block content control, and queued inlines are not moved into it;
            // any other owner throws.
            default:
                switch (blockTracker.GetCurrentBlocks().GetOwner().ElementType)
                {
                    case ElementType.TableCell:
                    case ElementType.TextBox:
                    case ElementType.BlockContentControl:
                        EndText();
                        paragraph = new Paragraph(document);
                        PushContext(ContextKind.Paragraph, paragraph.Inlines);
                        return paragraph;

                    default:
                        throw new InvalidOperationException();
                }
        }
    }

    /// <summary>
    /// The finished paragraph is found as the owner of the collection being filled and stays
    /// available through GetCurrentParagraph.
    /// </summary>
    public void EndParagraph()
    {
        if (currentContext != ContextKind.Paragraph)
            throw new InvalidOperationException();

        currentParagraph = (Paragraph)((InlineCollection)currentInlines).GetOwner();

        // A paragraph whose parent is a text box is not added to the current block collection.
        if (!(currentParagraph.Parent is TextBox))
            blockTracker.GetCurrentBlocks().Add(currentParagraph);

        PopContext();
    }

    /// <summary>
    /// Unwinds every open context unless the tracker reports a text box.
    /// </summary>
    public void EndBlock()
    {
        if (blockTracker != null && blockTracker.IsInTextBox())
            return;

        while (currentContext != ContextKind.None)
            PopContext();
    }

    public void BeginInlineContent(InlineCollection a) => PushContext(ContextKind.InlineContentElement, a);

    public void EndInlineContent()
    {
        switch (currentContext)
        {
            case ContextKind.InlineContentElement:
                PopContext();
                break;

            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Records a range whose depth is the number of fields already open, so nested fields get
    /// higher depths.
    /// </summary>
    public void BeginField(bool a, bool b, FormFieldData c, string d)
    {
        var fieldChar = new PreservedFormField(document);
        fieldChar.SetAnchor(FieldCharType.Begin);
        fieldChar.SetHidden(a);
        fieldChar.SetReadOnly(b);
        fieldChar.SetFormField(c);
        fieldChar.SetFieldName(d);
        fieldChar.SetCharFormat(currentFormat);

        AddCurrentInline(fieldChar);

        var range = new FieldRange(fieldChar, fieldStack.Count);
        fieldStack.Push(range);
        fieldRanges.Add(range);
    }

    public void AddFieldSeparator()
    {
        var fieldChar = new PreservedFormField(document);
        fieldChar.SetAnchor(FieldCharType.Separator);
        AddCurrentInline(fieldChar);

        // The separator belongs to the innermost open field.
        fieldStack.Peek().SetSeparator(fieldChar);
    }

    public void EndField()
    {
        var range = fieldStack.Pop();

        var fieldChar = new PreservedFormField(document);
        fieldChar.SetAnchor(FieldCharType.End);
        // A field that ended without a separator is marked checked.
        fieldChar.SetChecked(range.GetSeparator() == null);

        AddCurrentInline(fieldChar);

        range.SetEnd(fieldChar);
    }

    public void UpdateFields()
    {
        FieldUtilities.UpdateFieldRanges(fieldRanges);
    }

    public void EnableRandomNoise()
    {
        random = new Random();
    }

    /// <summary>
    /// One saved context: its kind and the inline collection that was being filled.
    /// </summary>
    private struct ContextFrame
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ContextKind context;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IList<Inline> inlines;

        public ContextFrame(ContextKind a, IList<Inline> b)
        {
            context = a;
            inlines = b;
        }

        public ContextKind GetContext() => context;

        public IList<Inline> GetInlines() => inlines;
    }

    private enum ContextKind
    {
        None,
        Paragraph,
        InlineContentElement,
        FieldInstruction,
        FieldResult
    }
}
