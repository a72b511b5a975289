/*
 * While the base TextRangeWriter writes element text into a StringWriter, this visitor maps each
 * given TextSpan, an offset and length in that full text, to a TextRange of start and end
 * positions in the element tree. Every Visit override wraps the base visit: it records a start
 * position on entering a node, then, after the node's text is written, closes every span whose end
 * the text now reaches. Spans are consumed strictly in list order, with the count of found ranges
 * serving as the index of the next span, so they must be sorted by offset.
 */
using GemBox.Presentation;
using GemBox.Presentation.Tables;
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class TextRangeCollector : TextRangeWriter
{
    readonly List<TextSpan> textElements;
    readonly StringWriter textWriter;
    /// <summary>
    /// Holds the start of the pending span across elements until enough text is written to reach
    /// its end. It is null between spans.
    /// </summary>
    TextPosition fullTextStartPosition;
    readonly List<TextRange> foundRanges = new List<TextRange>();
    /// <summary>
    /// Set to -1 until the first entered node, after which it is the full-text offset already
    /// accounted for.
    /// </summary>
    int fullTextOffset = -1;

    public TextRangeCollector(TextRange stopAfter, StringWriter textWriter, IEnumerable<TextSpan> textElements) : base(stopAfter, textWriter)
    {
        this.textElements = new List<TextSpan>(textElements);
        this.textWriter = textWriter;
    }

    private int GetFullTextLength() => this.textWriter.GetStringBuilder().Length;

    public List<TextRange> GetRanges() => this.foundRanges;

    /// <summary>
    /// Returns null once every span has a range.
    /// </summary>
    private TextSpan? GetCurrentTextElement() => this.textElements.Count != this.foundRanges.Count ? this.textElements[this.foundRanges.Count] : null;

    private void VisitTextElement(ContentNode2 element, Action baseVisit, Func<int, TextPosition>? getHiddenEndPosition = null)
    {
        this.StartPositionIfVisited(element);

        baseVisit();

        this.EndPositionIfVisited(element, getHiddenEndPosition);
    }

    private void StartPositionIfVisited(ContentNode2 element)
    {
        if (!this.EnterNode(element))
            return;

        if (this.fullTextOffset == -1)
            this.fullTextOffset = 0;

        var currentTextElement = this.GetCurrentTextElement();
        if (currentTextElement == null)
            return;

        // A span that begins exactly where this element's text begins starts at the element
        // itself.
        if (currentTextElement.Value.GetOffset() == this.fullTextOffset)
            this.fullTextStartPosition = new TextPosition(element);
    }

    private void EndPositionIfVisited(ContentNode2 element, Func<int, TextPosition>? getHiddenEndPosition)
    {
        int currentTextLength = this.GetFullTextLength();
        int previousTextOffset = this.fullTextOffset;
        // Example: the offset is 10 and a run writes "Hello", giving a length of 15. A span at
        // offset 12 with length 2 starts at TextPosition(run, 2) and ends at TextPosition(run, 4),
        // and the offset becomes 14.
        while (this.fullTextOffset < currentTextLength)
        {
            var currentTextElement = this.GetCurrentTextElement();
            if (currentTextElement == null)
                break;

            if (this.fullTextStartPosition == null)
            {
                // The span begins in text not yet written, so it waits for a later element.
                if (currentTextLength < currentTextElement.Value.GetOffset())
                    break;

                // For runs and fields, the callback gives a character position relative to where
                // this element's text began. Other elements fall back to a position built from the
                // element and true.
                this.fullTextStartPosition = getHiddenEndPosition?.Invoke(currentTextElement.Value.GetOffset() - previousTextOffset) ?? new TextPosition(element, true);
            }

            int currentElementEndOffset = currentTextElement.Value.GetOffset() + currentTextElement.Value.GetLength();
            // The span's end has not been written yet. The start is kept for a later element to
            // finish.
            if (currentTextLength < currentElementEndOffset)
                break;

            var fullTextEndPosition = getHiddenEndPosition?.Invoke(currentElementEndOffset - previousTextOffset) ?? new TextPosition(element, true);

            this.foundRanges.Add(new TextRange(this.fullTextStartPosition, fullTextEndPosition));

            this.fullTextStartPosition = null!;
            this.fullTextOffset = currentElementEndOffset;
        }

        // Resyncing to the written length even after an early break keeps the next element's
        // relative offsets measured from its own text.
        this.fullTextOffset = currentTextLength;
    }

    public override void Visit(PresentationDocument element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(MasterSlide element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(LayoutSlide element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(Slide element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(MasterNotesSlide element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(NotesSlide element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(GroupShape element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(Connector element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(Picture element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(Shape element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(GraphicFrame element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(UnknownDrawing element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(Table element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(TableRow element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(TableCell element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(TextParagraph element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(TextRun element)
    {
        // Runs and fields supply in-element positions, so a span can start or end inside their
        // text.
        this.VisitTextElement(element, () => base.Visit(element), (length) => new TextPosition(element, length));
    }

    public override void Visit(TextField element)
    {
        this.VisitTextElement(element, () => base.Visit(element), (length) => new TextPosition(element, length));
    }

    public override void Visit(TextLineBreak element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }

    public override void Visit(TextUnknown element)
    {
        this.VisitTextElement(element, () => base.Visit(element));
    }
}
