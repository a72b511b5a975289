/*
 * Holds extracted page text as a string together with a parallel array of glyphs, where one glyph
 * may repeat across several adjacent characters. A PdfText is a window (offset, count) over that
 * shared string and array. Subtext and Find create new windows without copying. Redact removes the
 * covered glyphs from their content collections, and Highlight adds rectangle paths over them, so
 * matches found by Find can be acted on in the page content.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Collections;
using System.Text.RegularExpressions;
using System;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Content.Text.Calculators;

namespace GemBox.Pdf.Content;

/// <summary>
/// Represents a piece of a text containg glyphs.
/// </summary>
[DebuggerDisplay("{" + nameof(DebuggerDisplayValue) + "(),nq}")]
internal sealed partial class PdfText
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int offset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int count;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string chars;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IPdfGlyph[] glyphs;

    /// <summary>
    /// Walks the content elements from first to last and lets the extractor fill the pooled builder
    /// and the glyph list in step. The window then covers the whole string.
    /// </summary>
    internal PdfText(PdfContentElement first, PdfContentElement last, PdfMatrix transform, PdfTextOptions options)
    {
        var chars = StringBuilderCache.Acquire();
        var glyphs = new List<IPdfGlyph>();

        var content = new PdfTextExtractor(GetAllTextContent(first, last), options, transform, chars, glyphs);
        content.Extract();

        this.glyphs = glyphs.ToArray();
        this.chars = StringBuilderCache.ReleaseAndToString(chars);
        this.offset = 0;
        this.count = this.chars.Length;
    }

    /// <summary>
    /// Widens the requested range so a glyph shared by several characters is never cut. For
    /// example, with glyphs [A,B,B,C], offset 2 and count 1, the backward loop moves to offset 1
    /// with count 2, and the forward loop stops because B differs from C. As a result, Length can
    /// exceed the requested length.
    /// </summary>
    private PdfText(int offset, int count, string chars, IPdfGlyph[] glyphs)
    {
        while (offset > 0 && offset < glyphs.Length && glyphs[offset] == glyphs[offset - 1])
        {
            offset -= 1;
            count += 1;
        }

        // The last included slot must be non-null before it can pull the following slot into the
        // range.
        while (offset + count > 0 && offset + count < glyphs.Length && glyphs[offset + count - 1] != null && glyphs[offset + count - 1] == glyphs[offset + count])
            count += 1;

        this.offset = offset;
        this.count = count;
        this.chars = chars;
        this.glyphs = glyphs;
    }

    public PdfQuad Bounds => PdfQuad.Union(this.Glyphs.Select(x => x.Bounds));

    /// <summary>
    /// Gets the length of the string.
    /// </summary>
    public int Length => this.count;

    /// <summary>
    /// Applies the same offset and count as the characters, which relies on the two sequences being
    /// indexed in parallel.
    /// </summary>
    internal IEnumerable<IPdfGlyph> Glyphs => this.glyphs.Skip(this.offset).Take(this.count);

    private static IEnumerable<PdfTextContentExtractor.TextContentNode> GetAllTextContent(PdfContentElement first, PdfContentElement last)
    {
        foreach (var node in PdfTextContentExtractor.GetText(GetAll(first, last)))
            yield return node;
    }

    /// <summary>
    /// Always yields first, then follows Next until last has been yielded or the chain ends.
    /// </summary>
    private static IEnumerable<PdfContentElement> GetAll(PdfContentElement first, PdfContentElement last)
    {
        var node = first;

        do
        {
            yield return node;

            if (node == last)
                break;

            node = node.Next;
        }
        while (node != null);
    }

    /// <summary>
    /// Retrieves a subobject starting at a specified position in the current object and continuing to the end of the string.
    /// </summary>
    /// <param name="startIndex">The zero-based starting character position of a substring in this object.</param>
    public PdfText Subtext(int startIndex)
    {
        // A startIndex equal to count is allowed and asks for an empty window at the end.
        if (startIndex < 0 || startIndex > this.count)
            throw new ArgumentOutOfRangeException(nameof(startIndex));

        return new PdfText(this.offset + startIndex, this.count - startIndex, this.chars, this.glyphs);
    }

    /// <summary>
    /// Retrieves a subobject starting at a specified position in the current object and length.
    /// </summary>
    /// <param name="startIndex">The zero-based starting character position of a substring in this object.</param>
    /// <param name="length">The number of characters.</param>
    public PdfText Subtext(int startIndex, int length)
    {
        if (startIndex < 0)
            throw new ArgumentOutOfRangeException(nameof(startIndex));

        // This check also rejects a startIndex past the end, because count - startIndex then
        // becomes negative.
        if (length < 0 || length > this.count - startIndex)
            throw new ArgumentOutOfRangeException(nameof(length));

        return new PdfText(this.offset + startIndex, length, this.chars, this.glyphs);
    }

    public IEnumerable<PdfText> Find(string text, StringComparison comparisonType = StringComparison.CurrentCulture)
    {
        int lastMatch = 0, index;
        // IndexOf returns a position in the whole shared string, so it is passed straight to the
        // constructor. lastMatch is kept relative to offset, and matches do not overlap. For
        // example, with offset 10, count 20 and "ab" found at 14, lastMatch becomes 6, and the
        // next search covers 16 to 29.
        while ((index = this.chars.IndexOf(text, this.offset + lastMatch, this.count - lastMatch, comparisonType)) >= 0)
        {
            yield return new PdfText(index, text.Length, this.chars, this.glyphs);

            lastMatch = index - this.offset + text.Length;
        }
    }

    public IEnumerable<PdfText> Find(Regex regex)
    {
        if (regex == null) throw new ArgumentNullException(nameof(regex));

        var value = this.chars.Substring(this.offset, this.count);
        foreach (Match match in regex.Matches(value))
        {
            // Match positions are relative to the extracted substring, so offset is added back.
            yield return new PdfText(this.offset + match.Index, match.Length, this.chars, this.glyphs);
        }
    }

    public void Redact()
    {
        // ToList materialises the distinct replacement runs before any content is removed. For
        // each run, the end mark, every element back to the start mark, and the start mark itself
        // are deleted.
        foreach (var glyph in this.Glyphs.OfType<PdfReplacementText>().Distinct().ToList())
        {
            var collection = glyph.StartMark.Collection;

            var element = glyph.EndMark.Previous;
            collection.Remove(glyph.EndMark);

            while (element != glyph.StartMark)
            {
                // The previous element is captured before Remove so the walk does not depend on
                // links of an element already taken out.
                var next = element.Previous;
                collection.Remove(element);

                element = next;
            }

            collection.Remove(glyph.StartMark);
        }

        // Glyphs are removed per owning collection, and each collection commits its changes once
        // after all of its removals.
        foreach (var group in this.Glyphs.OfType<PdfTextGlyph>().GroupBy(x => x.Collection))
        {
            var parent = group.Key;

            foreach (var glyph in group)
                parent.Remove(glyph);

            parent.CommitChanges();
        }
    }

    public PdfContentFormat Highlight()
    {
        PdfPathContent paths = null;

        // Each group's character bounds are unioned in text space and then mapped to page space
        // through the text transform combined with the element transform.
        foreach (var group in this.Glyphs.OfType<PdfTextGlyph>().GroupBy(x => x.Collection))
        {
            var parent = group.Key.Parent;

            var format = PdfFormatHelper.GetCachedTextFormatData(parent);
            var displacement = format.GetOrCreateDisplacementCalculator(null);

            var bounds = PdfRect.Union(group.Select(x => x.CharacterBounds));
            var transform = parent.TextTransform * parent.Transform;
            var transformed = displacement.GetBounds(bounds, transform);

            var left = transformed.Left;
            var bottom = transformed.Bottom;
            var right = transformed.Right;
            var top = transformed.Top;

            // A single path is created on the first group's collection, and every group's
            // rectangle is added to it. The returned format lets the caller style all highlights
            // at once.
            paths ??= parent.Collection.AddPath(parent);

            paths.AddRectangle(left, bottom, right - left, top - bottom);
        }

        return paths.Format;
    }

    public override string ToString() => this.chars.Substring(this.offset, this.count);
}
