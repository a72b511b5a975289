/*
 * Flattens a document's elements into one string. Walk visits elements in order and descends into
 * groups. AppendText adds each text run's characters, inserting a space or dropping a trailing
 * hyphen depending on how far the run starts from the previous one. Marked-content start and end
 * elements are paired on a stack. Reversed-character regions are flipped, a span with replacement
 * text substitutes that text for its contents, and suspect regions are reversed as a whole when
 * they close.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class PlainTextExtractor
{
    private readonly Document document;

    private readonly StringBuilder builder;

    /// <summary>
    /// Open start marks; each end mark pops the most recent one, whatever its type.
    /// </summary>
    private readonly Stack<MarkItem> marks = new Stack<MarkItem>();

    /// <summary>
    /// Count of open reversed-character marks; text is flipped only when it is odd, so two nested
    /// regions cancel.
    /// </summary>
    private int reversedDepth;

    /// <summary>
    /// Builder index where the outermost suspect region began, or -1 when none is open; while set,
    /// no spaces are inserted or hyphens dropped.
    /// </summary>
    private int suspectStart = -1;

    private int suspectDepth;

    /// <summary>
    /// Replacement text of the open span, or null; while set, text runs are not appended and only
    /// lastOffset advances.
    /// </summary>
    private string spanText;

    /// <summary>
    /// marks.Count right after the span's start mark was pushed, used to match its own end mark.
    /// </summary>
    private int spanDepth;

    private double lastOffset;

    /// <summary>
    /// Starts at double.MaxValue so the first spacing check's Math.Min falls back to the current
    /// run's width.
    /// </summary>
    private double lastSpaceWidth = 1.7976931348623157E+308;

    internal PlainTextExtractor(Document document)
    {
        this.document = document;
        this.builder = StringBuilderPool.Acquire(16);
    }

    internal string Extract()
    {
        this.Walk(this.document, AffineTransform.GetIdentity());
        return StringBuilderPool.ToStringAndRelease(this.builder);
    }

    private void Walk(Document box, AffineTransform transform)
    {
        using (Document.ElementEnumerator enumerator = box.GetElements())
        {
            while (enumerator.MoveNext())
            {
                Element3 element = enumerator.Current;
                switch (element.GetKind())
                {
                    case ElementKind.Text:
                        this.AppendText((ContentStream)element, transform);
                        continue;
                    case ElementKind.Mark:
                        this.HandleMark((MarkItem)element);
                        continue;
                    case ElementKind.Group:
                        this.AppendGroup((GroupElement)element, transform);
                        continue;
                    case ElementKind.Form:
                        this.AppendForm((FormElement)element, transform);
                        continue;
                }
                // Every kind not matched above is cast to OtherElement.
                this.HandleOther((OtherElement)element, transform);
            }
        }
    }

    private void AppendText(ContentStream text, AffineTransform transform)
    {
        transform.Prepend(in text.Transform);
        AffineTransform fontMatrix = text.Font.GetFace().GetFontMatrix();
        AffineTransform textMatrix = text.TextMatrix;
        textMatrix.ScaleBy(text.GetHorizontalScale());
        textMatrix.Append(in transform);
        textMatrix.Prepend(in fontMatrix);
        if (this.spanText == null)
        {
            AffineTransform glyphMatrix = text.TextMatrix;
            glyphMatrix.Append(in transform);
            glyphMatrix.Prepend(in fontMatrix);
            // length marks where this run begins in the builder; reversal and the spacing decision
            // both work from it.
            int length = this.builder.Length;
            text.AppendTo(this.builder);
            if (this.reversedDepth % 2 == 1)
            {
                TextHelper.Reverse(this.builder, length, this.builder.Length - length);
            }
            double spaceWidth = text.Font.GetFace().GetSpaceWidth(in glyphMatrix);
            // Spacing is decided only between two non-whitespace characters, when something was
            // already appended and no suspect region is open.
            if (length > 0 && this.builder.Length > length && !CharClass.IsWhiteSpace(this.builder[length - 1]) && !CharClass.IsWhiteSpace(this.builder[length]) && this.suspectStart < 0)
            {
                // The threshold is the smaller of the two runs' space widths. With width 2.5, a
                // forward gap of 3 inserts a space. A backward jump of 3 or more removes a
                // trailing hyphen or soft hyphen to join the word, or else inserts a space. A gap
                // of 1 adds nothing.
                double num = Math.Min(this.lastSpaceWidth, spaceWidth);
                double num2 = glyphMatrix.OffsetX - this.lastOffset;
                if (num2 >= num)
                {
                    this.builder.Insert(length, ' ');
                }
                else if (-num2 >= num)
                {
                    if (PlainTextExtractor.EndsWithHyphen(this.builder, length))
                    {
                        this.builder.Remove(length - 1, 1);
                    }
                    else
                    {
                        this.builder.Insert(length, ' ');
                    }
                }
            }
            this.lastOffset = textMatrix.OffsetX;
            this.lastSpaceWidth = spaceWidth;
            return;
        }
        // Inside a span, text is skipped but the furthest offset is remembered for spacing after
        // the span.
        if (textMatrix.OffsetX > this.lastOffset)
        {
            this.lastOffset = textMatrix.OffsetX;
        }
    }

    private static bool EndsWithHyphen(StringBuilder builder, int index)
    {
        return index > 0 && (builder[index - 1] == '-' || builder[index - 1] == '\u00AD');
    }

    internal static bool IsSpace(char character)
    {
        return character == ' ' || character == '\u00A0';
    }

    private void HandleMark(MarkItem mark)
    {
        AnchorPoint anchor = mark.GetAnchor();
        if (anchor == AnchorPoint.Start)
        {
            this.marks.Push(mark);
            switch (mark.GetTag().GetAction())
            {
                case MarkAction.ReversedChars:
                    this.reversedDepth++;
                    return;
                case MarkAction.Span:
                    if (this.spanText == null)
                    {
                        string data = mark.GetProperties().ActualText;
                        if (data != null)
                        {
                            this.spanText = data;
                            this.spanDepth = this.marks.Count;
                        }
                    }
                    return;
                case MarkAction.TagSuspect:
                    // Only the outermost suspect mark records the start; nested ones just raise
                    // the depth.
                    if (mark.GetProperties().IsSuspect() && this.suspectDepth++ == 0)
                    {
                        this.suspectStart = this.builder.Length;
                    }
                    return;
                default:
                    return;
            }
        }
        // End marks with no open start are ignored.
        if (anchor != AnchorPoint.End || this.marks.Count <= 0)
        {
            return;
        }
        MarkItem started = this.marks.Pop();
        switch (started.GetTag().GetAction())
        {
            case MarkAction.ReversedChars:
                this.reversedDepth--;
                return;
            case MarkAction.Span:
                // A span without replacement text, or a nested one, leaves the buffer unchanged.
                if (started.GetProperties().ActualText == null || this.marks.Count + 1 != this.spanDepth)
                {
                    return;
                }
                this.builder.Append(this.spanText);
                if (this.reversedDepth % 2 == 1)
                {
                    TextHelper.Reverse(this.builder, this.builder.Length - this.spanText.Length, this.spanText.Length);
                }
                this.spanText = null;
                return;
            case MarkAction.TagSuspect:
                // When the outermost suspect region closes, everything appended since its start is
                // reversed, so "cba" becomes "abc".
                if (started.GetProperties().IsSuspect() && --this.suspectDepth == 0)
                {
                    TextHelper.Reverse(this.builder, this.suspectStart, this.builder.Length - this.suspectStart);
                    this.suspectStart = -1;
                }
                return;
            default:
                return;
        }
    }

    private void AppendGroup(GroupElement group, AffineTransform transform)
    {
        transform.Prepend(in group.Transform);
        this.Walk(group.GetContent(), transform);
    }

    private void AppendForm(FormElement form, AffineTransform transform)
    {
        transform.Prepend(in form.Transform);
        // Form values are appended as is, with no spacing check, reversal or span suppression, and
        // lastOffset is left unchanged.
        this.builder.Append(form.GetValue().ToString());
    }

    private void HandleOther(OtherElement element, AffineTransform transform)
    {
        transform.Prepend(in element.Transform);
        // Non-text elements matter only inside a span, where they can push lastOffset forward.
        if (this.spanText != null && transform.OffsetX > this.lastOffset)
        {
            this.lastOffset = transform.OffsetX;
        }
    }
}
