/*
 * Turns a tree of page content elements into plain text in one pooled StringBuilder.
 * ProcessElements dispatches on each element's kind and recurses into groups while it appends
 * transforms. Text runs are appended in stream order. A space is inserted, or a trailing hyphen
 * removed, when the horizontal gap to the previous run's end reaches a space width. Start and end
 * markers form a stack that tracks three things: reversed-character regions, spans whose
 * replacement text stands in for their content, and reversed suspect regions, which are flipped as
 * a whole when they close.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class TextFlattener
{
    private readonly ContentElementCollection elements;

    private readonly StringBuilder builder;
    private readonly Stack<Element6> markers = new Stack<Element6>();

    /// <summary>
    /// Count of open reversed-character markers; an odd count means appended text is reversed, so
    /// two nested regions cancel out.
    /// </summary>
    private int reversedDepth;
    /// <summary>
    /// Replacement text of the outermost open span that has one; while set, text runs are skipped
    /// and only their end positions are tracked.
    /// </summary>
    private string spanText;
    private int spanDepth;

    /// <summary>
    /// Builder index where the outermost reversed suspect region began, or -1 when none is open;
    /// space insertion is suppressed while one is open.
    /// </summary>
    private int suspectStart = -1;

    private int suspectDepth;

    private double lastX;
    /// <summary>
    /// Starts at MaxValue so that the Math.Min threshold depends only on the current font until one
    /// run has been seen.
    /// </summary>
    private double lastSpaceWidth = double.MaxValue;

    internal TextFlattener(ContentElementCollection collection)
    {
        elements = collection;
        builder = StringBuilderPool.Acquire(16);
    }

    internal string Flatten()
    {
        ProcessElements(elements, AffineTransform2.GetEmpty());
        // The builder is returned to the pool here, so it must not be touched after this call.
        return StringBuilderPool.ToStringAndRelease(builder);
    }

    private void ProcessElements(ContentElementCollection collection, AffineTransform2 transform)
    {
        using (var cursor = collection.GetCursor())
        {
            while (cursor.MoveNext())
            {
                var element = cursor.Current;
                switch (element.Kind())
                {
                    case PageElementKind.Text:
                        ProcessText((TextObject)element, transform);
                        break;
                    case PageElementKind.Mark:
                        ProcessMarker((Element6)element);
                        break;
                    case PageElementKind.Group:
                        ProcessGroup((ElementGroup)element, transform);
                        break;
                    case PageElementKind.Form:
                        ProcessForm((FormInstance)element, transform);
                        break;
                    default:
                        ProcessShape((ShapeElement)element, transform);
                        break;
                }
            }
        }
    }

    private void ProcessText(TextObject text, AffineTransform2 transform)
    {
        transform.AppendMatrix(text.Transform);

        var fontMatrix = text.Properties.GetFont().GetFontMatrix();
        // The run's matrix scaled by its width, plus the outer transform and the font matrix; its
        // OffsetX is used as the x position where the run ends.
        var endMatrix = text.TextMatrix;
        endMatrix.ScaleBy(text.GetWidth());
        endMatrix.PrependMatrix(transform);
        endMatrix.AppendMatrix(fontMatrix);

        // Inside a replaced span the text itself is dropped, but lastX moves to the rightmost end
        // seen, so spacing after the replacement is measured from there.
        if (spanText != null)
        {
            if (endMatrix.OffsetX > lastX)
            {
                lastX = endMatrix.OffsetX;
            }
            return;
        }

        var startMatrix = text.TextMatrix;
        startMatrix.PrependMatrix(transform);
        startMatrix.AppendMatrix(fontMatrix);

        var start = builder.Length;
        text.AppendTo(builder);

        // Only the newly appended chunk is reversed, starting at start, so earlier text stays in
        // order.
        if (reversedDepth % 2 == 1)
        {
            StringBuilderUtil.Reverse(builder, start, builder.Length - start);
        }

        var spaceWidth = text.Properties.GetFont().GetSpaceWidth(startMatrix);

        // The gap check runs only between two non-whitespace characters at the join, and only
        // outside a suspect region, whose text is reordered later.
        if (start > 0 && builder.Length > start &&
            !ByteClassifier.IsWhitespace(builder[start - 1]) && !ByteClassifier.IsWhitespace(builder[start]) && suspectStart < 0)
        {
            // Example: previous space width 3, current 4, so threshold 3. If lastX is 100 and the
            // run starts at 104, the gap of 4 gives a space. If it starts at 20, the gap is -80,
            // which is read as a jump back, for example to a new line.
            var threshold = Math.Min(lastSpaceWidth, spaceWidth);
            var gap = startMatrix.OffsetX - lastX;
            if (gap >= threshold)
            {
                builder.Insert(start, ' ');
            }
            else if (-gap >= threshold)
            {
                // On a jump back after "-" or a soft hyphen, the hyphen is removed so the two
                // halves of a split word join.
                if (EndsWithHyphen(builder, start))
                {
                    builder.Remove(start - 1, 1);
                }
                else
                {
                    builder.Insert(start, ' ');
                }
            }
        }

        lastX = endMatrix.OffsetX;
        lastSpaceWidth = spaceWidth;
    }

    private static bool EndsWithHyphen(StringBuilder text, int index)
    {
        if (index > 0)
        {
            var previous = text[index - 1];
            if (previous == '-' || previous == '\u00AD')
            {
                return true;
            }
        }
        return false;
    }

    internal static bool IsSpaceChar(char value)
    {
        return value == ' ' || value == '\u00A0';
    }

    private void ProcessMarker(Element6 marker)
    {
        switch (marker.GetMarkerKind())
        {
            case MarkerKind.Start:
                // Every start marker is pushed, whatever its tag, so end markers pop in matching
                // order.
                markers.Push(marker);

                switch (marker.GetTagInfo().ToContentTag())
                {
                    case ContentTag.ReversedChars:
                        reversedDepth++;
                        break;

                    case ContentTag.Span:
                        // Only the first span with replacement text takes effect; nested spans
                        // inside it are ignored.
                        if (spanText == null)
                        {
                            var actualText = marker.GetProperties().ActualText;
                            if (actualText != null)
                            {
                                spanText = actualText;
                                // The stack depth including this span; at its end marker, Count
                                // after the pop plus one equals this.
                                spanDepth = markers.Count;
                            }
                        }
                        break;

                    case ContentTag.TagSuspect:
                        // The post-increment means only the outermost reversed suspect records the
                        // start position.
                        if (marker.GetProperties().IsReversed() && suspectDepth++ == 0)
                        {
                            suspectStart = builder.Length;
                        }
                        break;
                }
                break;

            case MarkerKind.End:
                // An end marker with no open start is ignored.
                if (markers.Count > 0)
                {
                    marker = markers.Pop();

                    switch (marker.GetTagInfo().ToContentTag())
                    {
                        case ContentTag.ReversedChars:
                            reversedDepth--;
                            break;

                        case ContentTag.Span:
                            // The popped start marker, not the end marker, decides whether
                            // replacement text is written; only the span that set it writes it.
                            if (marker.GetProperties().ActualText != null && markers.Count + 1 == spanDepth)
                            {
                                builder.Append(spanText);
                                if (reversedDepth % 2 == 1)
                                {
                                    // The replacement text follows the reversal parity that is in
                                    // force where the span closes.
                                    StringBuilderUtil.Reverse(builder, builder.Length - spanText.Length, spanText.Length);
                                }
                                spanText = null;
                            }
                            break;

                        case ContentTag.TagSuspect:
                            // Only when the outermost reversed suspect closes is the whole region
                            // reversed in one pass, and the -1 sentinel restored.
                            if (marker.GetProperties().IsReversed() && --suspectDepth == 0)
                            {
                                StringBuilderUtil.Reverse(builder, suspectStart, builder.Length - suspectStart);
                                suspectStart = -1;
                            }
                            break;
                    }
                }
                break;
        }
    }

    private void ProcessGroup(ElementGroup group, AffineTransform2 transform)
    {
        transform.AppendMatrix(group.Transform);
        ProcessElements(group.Children(), transform);
    }

    private void ProcessForm(FormInstance form, AffineTransform2 transform)
    {
        transform.AppendMatrix(form.Transform);
        // Form content is not walked like a group; the child group's string form is appended as it
        // is, without spacing checks.
        builder.Append(form.GetChildGroup().ToString());
    }

    private void ProcessShape(ShapeElement shape, AffineTransform2 transform)
    {
        transform.AppendMatrix(shape.Transform);
        // Shapes inside a replaced span can also push lastX to the right, as skipped text runs do.
        if (spanText != null && transform.OffsetX > lastX)
        {
            lastX = transform.OffsetX;
        }
    }
}
