/*
 * Runs the base plain-text export and, as each element's text is appended to the StringWriter,
 * turns the requested character index pairs into ContentRange objects. Each Visit overload wraps
 * the base visit in EnterElement and ExitElement. Entry may open a range at the element's start,
 * and exit compares the output length with the pending pairs to open and close ranges inside the
 * text just written. The next pair to map is always the one at index ranges.Count, and position
 * plus pendingStart carry progress between elements, so a range may begin in one element and end
 * in a later one.
 */
using System;
using System.Collections.Generic;
using System.IO;

using GemBox.Document;

// Maps index ranges of the written plain text back to content ranges.
// ASSUMPTION: index ranges are given in ascending order.
internal sealed class RangeCollector : PlainTextWriter
{
    /// <summary>
    /// Copied into a list so the next pair can be picked by index: pair i produces range i.
    /// </summary>
    private readonly List<IndexPair> indexPairs;
    /// <summary>
    /// The same writer handed to the base class, so the length of its StringBuilder is the number
    /// of characters exported so far.
    /// </summary>
    private readonly StringWriter writer;
    private readonly List<ContentRange> ranges = new List<ContentRange>();
    /// <summary>
    /// Start of a range whose pair has opened but whose end has not yet been written; it survives
    /// across elements until ExitElement closes the range.
    /// </summary>
    private ContentPosition pendingStart;
    /// <summary>
    /// Output index up to which pairs have been handled; -1 until the first qualifying element is
    /// entered.
    /// </summary>
    private int position = -1;
    public RangeCollector(ContentRange contentRange, string text, StringWriter output, TextExportOption options, IEnumerable<IndexPair> pairs) : base(contentRange, text, output, options, false)
    {
        indexPairs = new List<IndexPair>(pairs);
        writer = output;
    }

    // Gets the length of the text written so far.
    private int GetOutputLength()
    {
        return writer.GetStringBuilder().Length;
    }
    /// <summary>
    /// Holds one range per mapped pair, in pair order; it has fewer entries than there are pairs if
    /// some pair's end was never reached in the output.
    /// </summary>
    public List<ContentRange> GetRanges()
    {
        return ranges;
    }
    // Gets the next index pair to map, or null when all pairs are mapped.
    private IndexPair? GetNextPair() =>
        indexPairs.Count != ranges.Count ? (IndexPair?)indexPairs[ranges.Count] : null;
    /// <summary>
    /// Order matters: entering before the base visit lets a range open at the element's first
    /// character, and exiting afterwards maps pairs that fall inside the text the visit appended.
    /// </summary>
    private void VisitElement(Element element, Action visit, Func<int, ContentPosition> createPosition)
    {
        EnterElement(element);
        visit();
        ExitElement(element, createPosition);
    }
    private void EnterElement(Element element)
    {
        // Elements for which afww returns false cannot open a range on entry, though ExitElement
        // still runs for them.
        if (!afww(element))
        {
            return;
        }
        if (position == -1)
        {
            position = 0;
        }
        IndexPair? next = GetNextPair();
        if (!next.HasValue)
        {
            return;
        }
        // Opens the range here only when the next pair starts exactly at the current output index;
        // the start is the element's beginning, or offset range.Start.cjrf() when this element
        // holds the range start.
        if (next.Value.GetStart() == position)
        {
            var offset = 0;
            if (element == range.Start.Parent)
            {
                offset = range.Start.cjrf();
            }
            pendingStart = new ContentPosition(element, offset);
        }
    }
    // Completes a pair of ContentPositions (ContentRange) started with previous invocation.
    private void ExitElement(Element element, Func<int, ContentPosition> createPosition)
    {
        // elementStart is the output index before this element's own text, because the previous
        // exit set position to the output length at that time.
        int length = GetOutputLength();
        int elementStart = position;
        while (position < length)
        {
            IndexPair? next = GetNextPair();
            if (!next.HasValue)
            {
                break;
            }
            IndexPair pair = next.Value;
            if (pendingStart == null)
            {
                if (length < pair.GetStart())
                {
                    // The pair starts beyond the text written so far, so mapping waits for a later
                    // element.
                    break;
                }
                pendingStart = createPosition != null ? createPosition(pair.GetStart() - elementStart) : new ContentPosition(element, true);
            }
            // The pair's second value acts as a length. Example: a run whose text occupies 10..15
            // with pair (12, 2) gets start createPosition(2), end 14 and stop createPosition(4); a
            // following pair (20, 3) starts past 15, so the loop stops.
            int end = pair.GetStart() + pair.GetEnd();
            if (length < end)
            {
                // The end has not been written yet; pendingStart is kept so the exit of a later
                // element can close this range.
                break;
            }
            ContentPosition start = pendingStart;
            ContentPosition stop = createPosition == null ? new ContentPosition(element, true) : createPosition(end - elementStart);
            // A range that starts at the very beginning of a paragraph's first child and ends
            // directly in a paragraph has its start lifted to ContentPosition(paragraph, false),
            // so it begins on the paragraph itself rather than inside its first inline.
            if (IsAtParagraphStart(start, stop) && start.Parent.Parent is Paragraph)
            {
                start = new ContentPosition(start.Parent.Parent, false);
            }
            ranges.Add(new ContentRange(start, stop));
            pendingStart = null;
            // Later pairs are measured from this end, and clearing pendingStart makes the next
            // pair open on its own.
            position = end;
        }
        // Everything written so far counts as consumed, so the next element's elementStart is
        // where its own text begins.
        position = length;
    }
    // Checks whether the end lies in a paragraph and the start lies at the beginning of a paragraph's first element.
    private static bool IsAtParagraphStart(ContentPosition start, ContentPosition end)
    {
        if (!(end.Parent is Paragraph))
        {
            return false;
        }
        if (start.Parent is Paragraph)
        {
            return true;
        }
        if (!(start.Parent?.Parent is Paragraph))
        {
            return false;
        }
        if (start.Parent.ParentCollection.IndexOf(start.Parent) != 0)
        {
            return false;
        }
        if (start.cjrf() != 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Every overload except Run passes null for createPosition, so a range edge that falls inside
    /// such an element's text is placed at ContentPosition(element, true) rather than at a
    /// character offset.
    /// </summary>
    public override void Visit(DocumentModel element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(Section element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(HeaderFooter element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(Paragraph element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(TableOfEntries element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(GemBox.Document.Tables.Table element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(GemBox.Document.Tables.TableRow element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(GemBox.Document.Tables.TableCell element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(Run element)
    {
        var start = range.Start;
        // When the exported range begins inside this run and start.cjre() is false, indexes are
        // shifted by start.cjrf(), so output index 0 maps to where the range starts in the run.
        var offset = start.Parent != element || start.cjre() ? 0 : start.cjrf();
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , (int index) => new ContentPosition(element, offset + index));
    }
    public override void Visit(SpecialCharacter element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(Field element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(Hyperlink element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(GemBox.Document.Drawing.Shape element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(OleObject element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(TextBox element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(Picture element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(BookmarkEnd element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(BookmarkStart element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(PreservedInline element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(Chart element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }
    public override void Visit(Note element)
    {
        VisitElement(element, delegate
        {
            VisitBase(element);
        }
        , null);
    }

    /// <summary>
    /// The VisitBase helpers forward to PlainTextWriter.Visit, which writes the output that
    /// ExitElement then measures.
    /// </summary>
    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(DocumentModel element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(Section element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(HeaderFooter element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(Paragraph element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(TableOfEntries element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(GemBox.Document.Tables.Table element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(GemBox.Document.Tables.TableRow element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(GemBox.Document.Tables.TableCell element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(Run element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(SpecialCharacter element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(Field element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(Hyperlink element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(GemBox.Document.Drawing.Shape element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(OleObject element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(TextBox element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(Picture element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(BookmarkEnd element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(BookmarkStart element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(PreservedInline element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(Chart element)
    {
        base.Visit(element);
    }

    [global::System.Diagnostics.DebuggerHidden]
    private void VisitBase(Note element)
    {
        base.Visit(element);
    }
}
