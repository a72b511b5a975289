/*
 * Turns a tree of PDF content elements into plain text. Extract starts from an identity transform,
 * recurses into groups, and appends text runs to one pooled builder. A space is inserted when the
 * horizontal gap from the previous run reaches a space width, and a trailing hyphen is dropped
 * when text jumps back left. Start and end marks are matched on a stack. ReversedChars reverses
 * text, a Span with ActualText replaces the text inside it, and a hidden TagSuspect range is
 * reversed as a whole when it closes.
 */
#nullable disable

using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Marked;
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class PdfTextExtractor
{
    private readonly PdfContentElementCollection elements;
    /// <summary>
    /// Rented in the constructor and released by Extract, so each instance serves a single Extract
    /// call.
    /// </summary>
    private readonly StringBuilder stringBuilder;
    /// <summary>
    /// Counts open ReversedChars marks. Text is reversed while the count is odd, so two nested
    /// marks cancel out.
    /// </summary>
    private int reversedCharsMarksCount;
    /// <summary>
    /// ActualText of the outermost open Span that carries one. While it is set, text runs are not
    /// appended and only move lastXMax.
    /// </summary>
    private string markSpan;
    private int markSpanDepth;
    private readonly Stack<PdfContentMark> startMarks = new Stack<PdfContentMark>();
    /// <summary>
    /// Builder length when the outermost hidden TagSuspect opened, or -1 when none is open. While
    /// it is 0 or more, the space and hyphen logic is skipped.
    /// </summary>
    private int tagSuspectMarkLength = -1;
    private int hiddenTagSuspectDepth;
    private double lastXMax;
    /// <summary>
    /// Space width of the previous run. It starts at double.MaxValue so that Math.Min takes the
    /// current run's width on the first comparison.
    /// </summary>
    private double sumMarkSpanWidths = 1.7976931348623157E+308;

    internal PdfTextExtractor(PdfContentElementCollection elements)
    {
        this.elements = elements;
        stringBuilder = StringBuilderPool.Rent(16);
    }

    internal string Extract()
    {
        ExtractFrom(elements, PdfMatrix.Identity);
        return StringBuilderPool.ToStringAndRelease(stringBuilder);
    }

    private void ExtractFrom(PdfContentElementCollection elements, PdfMatrix transform)
    {
        foreach (PdfContentElement element in elements)
        {
            switch (element.ElementType)
            {
                case PdfContentElementType.Text:
                    ProcessTextContent((PdfTextContent)element, transform);
                    break;
                case PdfContentElementType.Mark:
                    ProcessMarkContent((PdfContentMark)element);
                    break;
                case PdfContentElementType.Group:
                    ProcessGroupContent((PdfContentGroup)element, transform);
                    break;
                case PdfContentElementType.Form:
                    ProcessFormContent((PdfFormContent)element, transform);
                    break;
                default:
                    ProcessVisualContent((PdfVisualContentElement)element, transform);
                    break;
            }
        }
    }

    private void ProcessTextContent(PdfTextContent content, PdfMatrix transform)
    {
        transform.Append(content.TransformMatrix);

        PdfMatrix fontMatrix = content.GraphicsState.GetTextState().GetFontMatrix();
        // Where the run ends: TextMatrix moved by the run's width, then placed in device space
        // with the accumulated transform and the font matrix.
        PdfMatrix endMatrix = content.TextMatrix;
        endMatrix.TranslateX(content.GetCachedWidth());
        endMatrix.Prepend(transform);
        endMatrix.Append(fontMatrix);

        if (markSpan is null)
        {
            // m is the same mapping at the run's start, so m.OffsetX is where this text begins.
            PdfMatrix m = content.TextMatrix;
            m.Prepend(transform);
            m.Append(fontMatrix);

            int length = stringBuilder.Length;

            content.AppendTo(stringBuilder);

            // Reverse text for ReversedChars.
            if (reversedCharsMarksCount % 2 == 1)
            {
                TextHelper.Reverse(stringBuilder, length, stringBuilder.Length - length);
            }

            double contentTextWidth = content.GraphicsState.GetTextState().GetSpaceWidth(in m);

            // Spacing is decided only when text existed before and this run added some, neither
            // neighbouring character is special, and no hidden TagSuspect is open.
            if (length > 0 && stringBuilder.Length > length && !TextCharacters.IsSpecialChar(stringBuilder[length - 1]) && !TextCharacters.IsSpecialChar(stringBuilder[length]) &&
                tagSuspectMarkLength < 0)
            {
                // Using min between the previous and the current width to estimate the space size.
                double localSpaceWidth = Math.Min(sumMarkSpanWidths, contentTextWidth);

                // Text is separated if the distance between current and last position is greater than an estimated space width.
                double textDistance = m.OffsetX - lastXMax;

                // Example: lastXMax 100, space width 3. A run starting at 104 gets a space and one
                // at 101 joins directly. One at 20 has its preceding hyphen removed, or gets a
                // space if there is none.
                if (textDistance >= localSpaceWidth)
                {
                    // There is no separtor, so insert space.
                    stringBuilder.Insert(length, ' ');
                }
                else if (-textDistance >= localSpaceWidth)
                {
                    // Check for hypen.
                    if (IsHyphen(stringBuilder, length))
                    {
                        // Remove hypen.
                        stringBuilder.Remove(length - 1, 1);
                    }
                    else
                    {
                        // Text is probably added from right to left.
                        stringBuilder.Insert(length, ' ');
                    }
                }
            }

            lastXMax = endMatrix.OffsetX;
            sumMarkSpanWidths = contentTextWidth;
            return;
        }

        // Inside an ActualText span lastXMax only grows, so the run after the span is measured
        // against the span's rightmost extent.
        if (endMatrix.OffsetX > lastXMax)
        {
            lastXMax = endMatrix.OffsetX;
        }
    }

    private static bool IsHyphen(StringBuilder stringBuilder, int index)
    {
        if (index > 0)
        {
            char str = stringBuilder[index - 1];

            // Hypen is reported as -
            // but it is not always ascii
            // hypen (there is also unicode variant)
            if (str == '-' || str == (char)0xAD)
            {
                return true;
            }
        }

        return false;
    }

    internal static bool IsSpaceChar(char c) => c == ' ' || c == (char)0xA0;

    private void ProcessMarkContent(PdfContentMark content)
    {
        PdfContentMarkType type = content.MarkType;

        switch (type)
        {
            case PdfContentMarkType.Start:
                // Every start mark is pushed whatever its role, so each End mark pops its own
                // start and reads the role from it.
                startMarks.Push(content);

                switch (content.Tag.Role)
                {
                    case PdfContentMarkTagRole.ReversedChars:
                        reversedCharsMarksCount++;
                        break;
                    case PdfContentMarkTagRole.Span:
                        // Only the first Span with ActualText is kept. markSpanDepth records the
                        // stack size including that span.
                        if ((markSpan is null) && content.Properties.ActualText is not null)
                        {
                            markSpan = content.Properties.ActualText;
                            markSpanDepth = startMarks.Count;
                        }

                        break;
                    case PdfContentMarkTagRole.TagSuspect:
                        // Nested hidden TagSuspect marks only raise the depth; the builder length
                        // is recorded when the first one opens.
                        if (content.Properties.IsHidden() && hiddenTagSuspectDepth++ == 0)
                        {
                            tagSuspectMarkLength = stringBuilder.Length;
                        }

                        break;
                    default:
                        break;
                }

                break;
            case PdfContentMarkType.End:
                if (startMarks.Count > 0)
                {
                    content = startMarks.Pop();

                    switch (content.Tag.Role)
                    {
                        case PdfContentMarkTagRole.ReversedChars:
                            reversedCharsMarksCount--;
                            break;
                        case PdfContentMarkTagRole.Span:
                            // markSpan can belong to an outer span, so only the span that set it
                            // ends it; a nested span with ActualText leaves it open.
                            if (content.Properties.ActualText is not null && startMarks.Count + 1 == markSpanDepth)
                            {
                                // The ActualText is appended as it stands, with no space check
                                // against earlier text.
                                stringBuilder.Append(markSpan);

                                // Reverse text for ReversedChars.
                                if (reversedCharsMarksCount % 2 == 1)
                                {
                                    TextHelper.Reverse(stringBuilder, stringBuilder.Length - markSpan.Length, markSpan.Length);
                                }

                                markSpan = null;
                            }

                            break;
                        case PdfContentMarkTagRole.TagSuspect:
                            if (content.Properties.IsHidden() && --hiddenTagSuspectDepth == 0)
                            {
                                // When the last hidden TagSuspect closes, everything appended
                                // since it opened is reversed in one piece.
                                TextHelper.Reverse(stringBuilder, tagSuspectMarkLength, stringBuilder.Length - tagSuspectMarkLength);
                                tagSuspectMarkLength = -1;
                            }

                            break;
                        default:
                            break;
                    }
                }

                break;
        }
    }

    private void ProcessGroupContent(PdfContentGroup content, PdfMatrix transform)
    {
        transform.Append(content.TransformMatrix);
        ExtractFrom(content.Elements, transform);
    }

    private void ProcessFormContent(PdfFormContent content, PdfMatrix transform)
    {
        transform.Append(content.TransformMatrix);
        // Form content is appended as its ToString text, with no spacing check and no change to
        // lastXMax.
        stringBuilder.Append(content.Content.ToString());
    }

    private void ProcessVisualContent(PdfVisualContentElement content, PdfMatrix transform)
    {
        transform.Append(content.TransformMatrix);

        // Non-text elements matter only inside an ActualText span, where their position can push
        // lastXMax further right.
        if (!(markSpan is null) && transform.OffsetX > lastXMax)
        {
            lastXMax = transform.OffsetX;
        }
    }
}
