/*
 * Walks a content tree depth-first and builds plain text in a pooled StringBuilder. Text items
 * append their characters, and range markers decide reversal, replacement text and tag reversal.
 * Shape groups recurse with their transform applied. Horizontal positions from the transforms
 * decide where spaces are inserted or trailing hyphens are removed between adjacent pieces.
 * ExtractText returns the pooled builder through btwj, so each instance is meant for one call.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class PlainTextExtractor
{
    /// <summary>
    /// Open start markers; an end marker pops the latest one regardless of which it names.
    /// </summary>
    private readonly Stack<RangeMarkerNode> markers = new Stack<RangeMarkerNode>();

    private readonly ContentContainer root;

    private readonly StringBuilder builder;

    /// <summary>
    /// Odd depth means newly appended text is reversed in place.
    /// </summary>
    private int reversedDepth;

    /// <summary>
    /// Builder index where the outermost tag-suspect range began; -1 outside such a range, which
    /// also disables spacing logic.
    /// </summary>
    private int tagStart = -1;

    private int tagDepth;

    /// <summary>
    /// Replacement text of the outermost active span; while set, text items add nothing and only
    /// advance lastRight.
    /// </summary>
    private string spanText;

    private int spanDepth;

    private double lastRight;

    /// <summary>
    /// Starts at MaxValue so the first Min() comparison falls back to the current item's space
    /// width.
    /// </summary>
    private double lastSpaceWidth = double.MaxValue;

    internal PlainTextExtractor(ContentContainer dt)
    {
        root = dt;
        builder = StringBuilderPool.btwh(16);
    }

    internal string ExtractText()
    {
        ProcessContainer(root, Matrix.byir());
        return StringBuilderPool.btwj(builder);
    }

    private void ProcessContainer(ContentContainer dt, Matrix vb)
    {
        using (ContentContainer.ContentEnumerator enumerator = dt.cpxu())
        {
            while (enumerator.MoveNext())
            {
                dje_zBB9YKSXH8XHKAMRDFBE7SZD4SUM82KDEL2_ejd current = enumerator.Current;
                switch (current.Kind())
                {
                    case ContentKind3.Text:
                        ProcessText((ContainerItem)(object)current, vb);
                        break;
                    case ContentKind3.Mark:
                        ProcessMarker((RangeMarkerNode)(object)current);
                        break;
                    case ContentKind3.Group:
                        ProcessShape((AnchoredShape)(object)current, vb);
                        break;
                    case ContentKind3.Form:
                        ProcessForm((FormNode)(object)current, vb);
                        break;
                    default:
                        ProcessElement((Element7)(object)current, vb);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// vb is combined with the item's own transform first; start and end positions then come from
    /// the item matrices combined with vb and the font matrix.
    /// </summary>
    private void ProcessText(ContainerItem cba, Matrix vb)
    {
        vb.byjn(cba.qhk);
        Matrix fontMatrix = cba.qhj.aruw().lpq();
        Matrix endMatrix = cba.cxzy;
        endMatrix.byjp(cba.cyac());
        endMatrix.byjo(vb);
        endMatrix.byjn(fontMatrix);
        if (spanText == null)
        {
            Matrix startMatrix = cba.cxzy;
            startMatrix.byjo(vb);
            startMatrix.byjn(fontMatrix);
            int length = builder.Length;
            cba.cyap(builder);
            if (reversedDepth % 2 == 1)
            {
                StringBuilderExtensions2.Reverse(builder, length, builder.Length - length);
            }
            double spaceWidth = cba.qhj.aruw().lpo(startMatrix);
            // The spacing check runs only between two non-word characters, when earlier text
            // exists and new text was appended.
            if (length > 0 && builder.Length > length && !CharClassifier.IsWordChar(builder[length - 1]) && !CharClassifier.IsWordChar(builder[length]) && tagStart < 0)
            {
                // For example, with lastRight 100 and threshold 3, a start of 104 inserts a space.
                // A start of 95 (overlap 5) removes a trailing hyphen, or inserts a space if there
                // is none.
                double threshold = Math.Min(lastSpaceWidth, spaceWidth);
                double distance = startMatrix.byin - lastRight;
                if (distance >= threshold)
                {
                    builder.Insert(length, ' ');
                }
                else if (0.0 - distance >= threshold)
                {
                    if (EndsWithHyphen(builder, length))
                    {
                        builder.Remove(length - 1, 1);
                    }
                    else
                    {
                        builder.Insert(length, ' ');
                    }
                }
            }
            lastRight = endMatrix.byin;
            lastSpaceWidth = spaceWidth;
        }
        else if (endMatrix.byin > lastRight)
        {
            lastRight = endMatrix.byin;
        }
    }

    /// <summary>
    /// A trailing regular hyphen or soft hyphen before position counts; position 0 returns false.
    /// </summary>
    private static bool EndsWithHyphen(StringBuilder vg, int position)
    {
        if (position > 0)
        {
            char c = vg[position - 1];
            if (c == '-' || c == '\u00AD')
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True for a regular space or a no-break space.
    /// </summary>
    internal static bool IsSpace(char ch)
    {
        if (ch != ' ')
        {
            return ch == '\u00A0';
        }
        return true;
    }

    private void ProcessMarker(RangeMarkerNode hi)
    {
        switch (hi.GetPosition())
        {
            case MarkBoundary.Start:
                markers.Push(hi);
                switch (hi.GetStyle().bndr())
                {
                    case SpanKind2.ReversedChars:
                        reversedDepth++;
                        break;
                    // Only the first span with text wins; nested spans are ignored until it
                    // closes.
                    case SpanKind2.Span:
                        if (!(spanText != null))
                        {
                            string text = hi.GetProperties().cyiy;
                            if (text != null)
                            {
                                spanText = text;
                                spanDepth = markers.Count;
                            }
                        }
                        break;
                    case SpanKind2.TagSuspect:
                        // tagStart is set only on entering depth 1, so nested tag ranges share one
                        // start.
                        if (hi.GetProperties().afnr() && tagDepth++ == 0)
                        {
                            tagStart = builder.Length;
                        }
                        break;
                }
                break;
            case MarkBoundary.End:
                // Unbalanced end markers are ignored instead of popping an empty stack.
                if (markers.Count <= 0)
                {
                    break;
                }
                hi = markers.Pop();
                switch (hi.GetStyle().bndr())
                {
                    case SpanKind2.ReversedChars:
                        reversedDepth--;
                        break;
                    case SpanKind2.Span:
                        // The replacement text is emitted only when the popped marker sits at the
                        // recorded depth, i.e. the stack is back to one below spanDepth.
                        if (hi.GetProperties().cyiy != null && markers.Count + 1 == spanDepth)
                        {
                            builder.Append(spanText);
                            if (reversedDepth % 2 == 1)
                            {
                                StringBuilderExtensions2.Reverse(builder, builder.Length - spanText.Length, spanText.Length);
                            }

                            spanText = null;
                        }
                        break;
                    case SpanKind2.TagSuspect:
                        if (hi.GetProperties().afnr() && --tagDepth == 0)
                        {
                            // Closing the outermost tag range reverses everything appended since
                            // tagStart.
                            StringBuilderExtensions2.Reverse(builder, tagStart, builder.Length - tagStart);
                            tagStart = -1;
                        }
                        break;
                }
                break;
        }
    }

    private void ProcessShape(AnchoredShape hd, Matrix vb)
    {
        vb.byjn(hd.qhk);
        ProcessContainer(hd.csks(), vb);
    }

    /// <summary>
    /// Form nodes append their bgit() text directly, without any spacing check.
    /// </summary>
    private void ProcessForm(FormNode fo, Matrix vb)
    {
        vb.byjn(fo.qhk);
        builder.Append(fo.bgit().ToString());
    }

    /// <summary>
    /// Other elements add no text; they only extend lastRight while a span replacement is active.
    /// </summary>
    private void ProcessElement(Element7 hf, Matrix vb)
    {
        vb.byjn(hf.qhk);
        if (spanText != null && vb.byin > lastRight)
        {
            lastRight = vb.byin;
        }
    }
}
