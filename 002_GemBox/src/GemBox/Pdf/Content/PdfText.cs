/*
 * Represents a run of extracted page text as a window (start index and length) over a shared
 * string and a matching array of per-character source elements, so sub-ranges and search results
 * reuse the same data. The internal constructor runs a text extractor over grouped content
 * elements, which fills a pooled string builder and an element list. Subtext and Find create new
 * windows through the private constructor, which widens each window so it does not cut a source
 * element in two. Bounds, Redact, Replace and Highlight follow the window's elements back to their
 * content groups to measure, remove, overwrite or overlay them. The interface members forward
 * graphics-state reads to the text content of the first text span, and every setter throws
 * NotSupportedException.
 */
namespace GemBox.Pdf.Content
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Text.RegularExpressions;
    using GemBox.Pdf.Content.Text;
    using GemBox.Pdf.Objects;

    /// <summary>
    /// Represents text in the content of a PDF document page.
    /// </summary>
    public sealed class PdfText : IGraphicsState, ContentStream, IDocumentProvider
    {
        /// <summary>
        /// Offset into text and characters where this window begins: zero for text built by the
        /// extractor, shifted by Subtext and Find.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int startIndex;

        /// <summary>
        /// Number of positions in the window; together with startIndex it selects what ToString,
        /// Elements and Find see.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int length;

        /// <summary>
        /// The full extracted string, shared by reference by every window derived from the same
        /// extraction.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string text;

        /// <summary>
        /// Indexed by the same positions as text: entry i is the source element behind character i.
        /// Consecutive entries may hold the same element, and entries may be null, which the
        /// callers check for.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TransformedObject[] characters;

        /// <summary>
        /// Cached result of Bounds; null until the first read, and reset by Redact.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfQuad? bounds;

        internal PdfText(
            PdfDocument document,
            PdfContentElementCollection.AllEnumerable elements,
            PdfMatrix initialTextRenderingTransform,
            PdfMatrix initialTextTransform,
            PdfTextOptions options)
        {
            // Pooled builder with a capacity hint of 16; it goes back to the pool at the
            // RetrieveStringAndRecycle call below, so nothing may use it after that.
            var stringBuilder = StringBuilders.Retrieve(16);
            var charactersList = new List<TransformedObject>();

            // The extractor writes into both stringBuilder and charactersList, so Extract must
            // finish before either is read below.
            var textExtractionState = new TextExtractor(
                document, MarkedContentGrouper.Group(elements), options, initialTextRenderingTransform, initialTextTransform, stringBuilder, charactersList);
            textExtractionState.Extract();

            // Both are taken from the same extraction, so their positions line up.
            this.characters = charactersList.ToArray();
            this.text = StringBuilders.RetrieveStringAndRecycle(stringBuilder);

            // A freshly extracted text covers its whole string.
            this.startIndex = 0;
            this.length = this.text.Length;
        }

        /// <summary>
        /// Builds a window over existing data. The loops widen it at both ends until it does not
        /// split a run of equal elements, so Length can end up larger than requested.
        /// </summary>
        private PdfText(int startIndex, int length, string text, TransformedObject[] characters)
        {
            // Extend range to include adjacent instances of the same element.
            while (startIndex > 0 && startIndex < characters.Length && characters[startIndex] == characters[startIndex - 1]) { startIndex--; length++; }
            // The first loop moves the start back while the element at the start equals the one
            // before it. This loop grows the length while the last included element equals the
            // next one, and it stops when that last entry is null. Example: characters [A,B,B,B,C]
            // with start 2 and length 1 become start 1, length 2, then length 3, which covers all
            // three B entries.
            while (startIndex + length > 0 && startIndex + length < characters.Length && characters[startIndex + length - 1] != null && characters[startIndex + length - 1] == characters[startIndex + length]) { length++; }

            this.startIndex = startIndex;
            this.length = length;

            this.text = text;
            this.characters = characters;
        }

        /// <summary>
        /// Gets the bounding quad of the text.
        /// </summary>
        public PdfQuad Bounds
        {
            // Computed once and cached. If every element is a text span from the same page object,
            // the union of their glyph bounds is transformed once into a single quad. Otherwise
            // the result is the union of each element's own quad.
            get
            {
                // The cache is cleared only by Redact.
                if (this.bounds.HasValue)
                    return this.bounds.Value;

                // Check if we can transform whole text as one.

                bool isSameCanvasString = true;

                // The glyph collection of the first text span; every other span is compared
                // against it by reference.
                GlyphCollection canvasStringFirst = null;
                // The first entry of the window, whose matrix supplies the transform in the
                // single-quad path.
                TransformedObject characterFirst = null;

                // A null entry or any element that is not a text span ends the check at once and
                // selects the per-element union.
                foreach (var character in this.Elements)
                {
                    if (characterFirst == null)
                        characterFirst = character;

                    if (!(character?.GetInner() is PdfTextSpan textCharacter))
                    {
                        isSameCanvasString = false;
                        break;
                    }

                    if (canvasStringFirst == null)
                    {
                        // The first span sets the reference page object. A later span from a
                        // different instance breaks the single-quad case, even if it has the same
                        // content.
                        canvasStringFirst = textCharacter.GetPage();
                    }
                    else if (canvasStringFirst != textCharacter.GetPage()) // Instance equality.
                    {
                        isSameCanvasString = false;
                        break;
                    }
                }

                // An empty window leaves canvasStringFirst null and so goes to the per-element
                // branch. In this branch characterFirst is non-null, because a null first entry
                // would already have failed the span test.
                if (isSameCanvasString && canvasStringFirst != null)
                {
                    // Here every element is known to be a text span, so the Cast cannot fail. The
                    // rectangles are still in text space, before any transform.
                    var charactersBounds = PdfRect.Union(
                        from textCharacter in this.Elements.Where(character => character != null).Select(character => character.GetInner()).Cast<PdfTextSpan>()
                        select textCharacter.GetBounds());

                    // Text state taken from the shared glyph collection's graphics state, used to
                    // map the united rectangle.
                    var textState = canvasStringFirst.GetGraphicsState().GetOrCreateState(null);

                    // The transform is the collection's text matrix times the first element's
                    // matrix.
                    this.bounds = textState.GetQuad(charactersBounds, canvasStringFirst.GetTextMatrix() * characterFirst.GetMatrix());
                }
                else
                {
                    // The fallback skips null entries and unions each element's quad, which is
                    // already transformed on its own.
                    this.bounds = PdfQuad.Union(
                        from character in this.Elements where character != null select character.GetQuad());
                }

                return this.bounds.Value;
            }
        }

        /// <summary>
        /// Gets the number of characters in the text.
        /// </summary>
        public int Length => this.length;

        /// <summary>
        /// Lazily re-enumerated on each use, and it can yield null entries. The Skip/Take makes it
        /// empty when startIndex is beyond the array.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IEnumerable<TransformedObject> Elements => this.characters.Skip(this.startIndex).Take(this.length);

        /// <summary>
        /// Returns part of the current <see cref="PdfText"/> from <paramref name="startIndex"/> to the end.
        /// </summary>
        /// <param name="startIndex">The starting <paramref name="startIndex"/>.</param>
        /// <returns>Part of the current <see cref="PdfText"/> from <paramref name="startIndex"/> to the end.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> is out of range.</exception>
        public PdfText Subtext(int startIndex)
        {
            // An index equal to length is accepted and gives an empty range at the end, before the
            // private constructor widens it.
            if (startIndex < 0 || startIndex > this.length)
                throw new ArgumentOutOfRangeException("startIndex");

            // The argument is relative to this window, so it is added to this.startIndex to get a
            // position in the shared array.
            return new PdfText(this.startIndex + startIndex, this.length - startIndex, this.text, this.characters);
        }

        /// <summary>
        /// Returns part of the current <see cref="PdfText"/> from <paramref name="startIndex"/> to <paramref name="startIndex"/> + <paramref name="length"/>.
        /// </summary>
        /// <param name="startIndex">The starting <paramref name="startIndex"/>.</param>
        /// <param name="length">The number of characters to include.</param>
        /// <returns>Part of the current <see cref="PdfText"/> from <paramref name="startIndex"/> to <paramref name="startIndex"/> + <paramref name="length"/>.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="startIndex"/> or <paramref name="length"/> is out of range.
        /// -or-
        /// <paramref name="startIndex"/> + <paramref name="length"/> is out of range.
        /// </exception>
        public PdfText Subtext(int startIndex, int length)
        {
            if (startIndex < 0)
                throw new ArgumentOutOfRangeException("startIndex");

            if (length < 0)
                throw new ArgumentOutOfRangeException("length");

            // The sum is checked against this window's length. Example: with length 10, start 8
            // and length 3 give 11 and throw.
            if (startIndex + length > this.length)
                throw new ArgumentOutOfRangeException();

            // The new window may come out wider than length, because the private constructor
            // extends it over equal elements.
            return new PdfText(this.startIndex + startIndex, length, this.text, this.characters);
        }

        /// <summary>
        /// Returns an enumerable collection of <see cref="PdfText"/> instances where each contains a substring from the current <see cref="PdfText"/> where the <paramref name="text"/> was found.
        /// </summary>
        /// <param name="text">The text to search.</param>
        /// <param name="comparisonType">The string comparison used for searching.</param>
        /// <returns>An enumerable collection of <see cref="PdfText"/> instances where each contains a substring from the current <see cref="PdfText"/> where the <paramref name="text"/> was found.</returns>
        public IEnumerable<PdfText> Find(string text, StringComparison comparisonType = StringComparison.InvariantCulture)
        {
            // Null or empty search text yields no results instead of throwing. The parameter text
            // shadows the field, so the extracted string is reached through this.text.
            if (string.IsNullOrEmpty(text))
                yield break;

            // index is relative to the window and advances by the match length, so matches never
            // overlap. Example: searching "aa" in window "aaaa" yields positions 0 and 2, then the
            // search at 4 with count 0 finds nothing.
            for (int index = 0;; index += text.Length)
            {
                // The search is limited to the remaining part of the window. Subtracting
                // startIndex turns the absolute hit into a relative one, and a miss (-1) becomes
                // negative, which the test below catches.
                index = this.text.IndexOf(text, this.startIndex + index, this.length - index, comparisonType) - this.startIndex;

                if (index < 0)
                    break;

                // Results come lazily, one per enumeration step, and each may be widened by the
                // private constructor.
                yield return new PdfText(this.startIndex + index, text.Length, this.text, this.characters);
            }
        }

        /// <summary>
        /// Returns an enumerable collection of <see cref="PdfText"/> instances where each contains a substring from the current <see cref="PdfText"/> where the <paramref name="regex"/> was found.
        /// </summary>
        /// <param name="regex">The regular expression to search.</param>
        /// <returns>An enumerable collection of <see cref="PdfText"/> instances where each contains a substring from the current <see cref="PdfText"/> where the <paramref name="regex"/> was found.</returns>
        public IEnumerable<PdfText> Find(Regex regex)
        {
            // Because this method is an iterator, the null check runs only when enumeration
            // starts, not when Find is called.
            ArgumentChecks.ThrowIfNull(regex, "regex");

            // The regex runs on the window's substring, so match.Index is relative and startIndex
            // converts it back to a position in the shared arrays.
            foreach (Match match in regex.Matches(this.text.Substring(this.startIndex, this.length)))
                yield return new PdfText(this.startIndex + match.Index, match.Length, this.text, this.characters);
        }

        /// <summary>
        /// Removes the text content.
        /// </summary>
        public void Redact()
        {
            // Remove marked content ranges together with the elements between their marks.

            var markedContentRanges = this.Elements.Select(character => character?.GetInner()).OfType<MarkedContentRange>().Distinct().ToList();

            // Distinct makes sure a range shared by many characters is removed only once. Each
            // range is removed with its end mark, everything between the marks, and then its start
            // mark.
            foreach (var markedContentRange in markedContentRanges)
            {
                // All removals use the collection that holds the start mark.
                var rangeElements = markedContentRange.GetStartMark().Collection;
                // The walk starts from the element before the end mark and is read before the end
                // mark is removed.
                var element = markedContentRange.GetEndMark().Previous;

                rangeElements.Remove(markedContentRange.GetEndMark());

                // The walk goes backward until it reaches the start mark. Previous is saved before
                // each Remove so the walk keeps its place once the element is detached.
                while (element != markedContentRange.GetStartMark())
                {
                    var elementPrevious = element.Previous;

                    rangeElements.Remove(element);

                    element = elementPrevious;
                }

                rangeElements.Remove(markedContentRange.GetStartMark());
            }

            // Remove text spans.

            var characterGroups =
                from textCharacter in this.Elements.Select(character => character?.GetInner()).OfType<PdfTextSpan>()
                group textCharacter by textCharacter.GetPage();

            // Spans are grouped by their page object, so each glyph collection loses its spans and
            // then commits once.
            foreach (var characterGroup in characterGroups)
            {
                var content = characterGroup.Key;

                foreach (var character in characterGroup)
                    content.Remove(character);

                // Applies the removals to the collection's text content; it runs once per group,
                // after all of that group's spans are gone.
                content.CommitText();
            }

            // The elements are gone, so the cached bounds no longer apply.
            this.bounds = null;
        }

        /// <summary>
        /// Replaces the text content with the specified <paramref name="formattedText"/>.
        /// </summary>
        /// <param name="formattedText">The formatted text content.</param>
        public void Replace(PdfFormattedText formattedText)
        {
            // Only the first element of the window decides where and how the replacement is drawn.
            var firstCharacter = this.Elements.FirstOrDefault();

            // An empty window or a null first entry returns without drawing and without redacting.
            if (firstCharacter?.GetInner() == null)
                return;

            switch (firstCharacter.GetInner())
            {
                // Marked content: the new text is drawn into the parent group of the range's start
                // mark, at the first point of the first element's quad.
                case MarkedContentRange markedContentRange:
                    var formGroup = markedContentRange.GetStartMark().Collection?.ParentGroup;
                    if (formGroup != null)
                    {
                        var formElementPosition = firstCharacter.GetQuad().Point0;
                        formGroup.DrawText(formattedText, formElementPosition);
                    }
                    break;
                // Text span: the new text is written into the parent group of the span's text
                // content, with a transform derived from the existing text so it lands near the
                // old glyphs.
                case PdfTextSpan textCharacter:
                    var canvasText = textCharacter.GetPage().GetTextContent();
                    var contentGroup = canvasText.Collection?.ParentGroup;

                    if (contentGroup != null)
                    {
                        // The font from this text's format, whose size rescales the transform
                        // below.
                        var font = this.Format.Text.Font;

                        var textRect = textCharacter.GetQuadAndPoints(out var point0, out var point1);
                        var boundsRect = canvasText.Bounds;

                        var textTransform = canvasText.TextRenderingTransform;
                        // Says whether the content's own transform flips the x axis.
                        bool isTransformMirrored = canvasText.Transform.M11 < 0;

                        double x;
                        // The x origin is chosen from four cases. If the content transform and the
                        // text transform disagree on horizontal mirroring, x is measured from the
                        // right edges. Otherwise a mirrored rendering transform measures from the
                        // left edges, a skew (M21) adds the distance from the bounds' left edge,
                        // and a plain case uses textRect.Left. Example: no mirroring and no skew
                        // with Left 72 gives x = 72.
                        if (isTransformMirrored != canvasText.TextTransform.M11 < 0)
                            x = textTransform.offsetX + boundsRect.Right - textRect.Right;
                        else if (textTransform.M11 < 0)
                            x = textTransform.offsetX + boundsRect.Left - textRect.Left;
                        else if (textTransform.M21 != 0)
                            x = textTransform.offsetX - boundsRect.Left + textRect.Left;
                        else
                            x = textRect.Left;

                        // Vertical midpoint of the two points returned with the span's quad.
                        var center = (point0.Y + point1.Y) / 2;

                        double y;
                        // Which branch runs depends on whether Corner0 lies above Corner2. Both
                        // branches subtract the descent part (Height minus Baseline) scaled by
                        // |scaleY| / font size. Example: size 12, scaleY 12, Height 14, Baseline
                        // 11 subtract 3, so in the second branch a center of 700 gives y = 697.
                        if (textRect.Corner0.Y > textRect.Corner2.Y)
                            y = textRect.Top - (boundsRect.Top - center - (formattedText.Height - formattedText.Baseline) * (Math.Abs(textTransform.scaleY) / font.Size));
                        else
                            y = textRect.Bottom + (center - textRect.Bottom) - (formattedText.Height - formattedText.Baseline) * (Math.Abs(textTransform.scaleY) / font.Size);

                        // Divides the linear part by the font size, so a scale of 12 with a
                        // 12-point font becomes 1, and sets the chosen x and y as the offset.
                        textTransform = new PdfMatrix(textTransform.scaleX / font.Size, textTransform.skewY / font.Size, textTransform.skewX / font.Size, textTransform.scaleY / font.Size, x, y);

                        var fontFace = FontFaceOps.ResolveFont(font.Face);

                        if (fontFace != null)
                        {
                            if (fontFace.GetIsBold())
                            {
                                // For a bold face the origin moves down and left by 1% of the font
                                // size, for example 0.12 at 12 points.
                                double fakeBoldOffset = 0.01 * font.Size;
                                textTransform.offsetX -= fakeBoldOffset;
                                textTransform.offsetY -= fakeBoldOffset;
                            }

                            // For an italic face the skew is reduced by ItalicAngleOffset, with
                            // the sign of scaleX so mirrored text skews the matching way.
                            if (fontFace.GetIsItalic())
                                textTransform.skewX -= Math.Sign(textTransform.scaleX) * FontFileMatch.ItalicAngleOffset;
                        }

                        contentGroup.WriteText(formattedText, textTransform, canvasText);
                    }

                    break;
            }

            // Runs after either case, and also when the group is null or the first element is
            // neither type, so the original text is removed in every case that gets past the early
            // return.
            this.Redact();
        }

        /// <summary>
        /// Replaces the text content with the specified <paramref name="text"/>.
        /// </summary>
        /// <param name="text">The plain text content.</param>
        public void Replace(string text)
        {
            // The formatted text exists only for this call and is disposed once Replace returns.
            using (var formattedText = new PdfFormattedText())
            {
                // Font and fill color are copied from the current text so the plain replacement
                // looks like the original.
                formattedText.Font = this.Format.Text.Font;
                formattedText.Color = this.Format.Fill.Color;
                formattedText.Append(text);
                Replace(formattedText);
            }
        }

        /// <summary>
        /// Highlights the text content with fill color.
        /// </summary>
        /// <returns>The format that is used to modify appearance of the highlighting changes.</returns>
        public PdfContentFormat Highlight()
        {
            // Holds each group's text content in turn; the first one also hosts the highlight
            // path.
            PdfTextContent canvasText;

            PdfPathContent pathContent = null;

            var characterGroups =
                from textCharacter in this.Elements.Select(character => character?.GetInner()).OfType<PdfTextSpan>()
                group textCharacter by textCharacter.GetPage();

            foreach (var characterGroup in characterGroups)
            {
                canvasText = characterGroup.Key.GetTextContent();

                double left, bottom;

                // Text state of the group's text content, used to map its glyph bounds into a
                // quad.
                var textState = GraphicsStateExtensions.ResolveTextState(canvasText).GetOrCreateState(null);
                // Union of the group's glyph bounds, still in text space.
                var boundsRect = PdfRect.Union(characterGroup.Select(character => character.GetBounds()));

                // The text transform is applied before the content transform to place the
                // rectangle on the page.
                var canvasTextTransform = canvasText.TextTransform * canvasText.Transform;

                double right, top;

                // The quad is reduced to an axis-aligned rectangle through its Left, Bottom, Right
                // and Top.
                var canvasTextRectangle = textState.GetQuad(boundsRect, canvasTextTransform);

                left = canvasTextRectangle.Left;
                bottom = canvasTextRectangle.Bottom;
                right = canvasTextRectangle.Right;
                top = canvasTextRectangle.Top;

                // Only the first group creates the path. Rectangles from later groups go into that
                // same path, which sits in the first group's collection.
                if (pathContent == null)
                    pathContent = canvasText.Collection.AddPath(canvasText);

                pathContent.AddRectangle(left, bottom, right - left, top - bottom);
            }

            // This needs at least one text span in the window; otherwise pathContent is still null
            // here.
            return pathContent.Format;
        }

        /// <summary>
        /// Gets the format of the text.
        /// </summary>
        public PdfContentFormat Format
        {
            get
            {
                // A new format object over this text is built on every read.
                return new PdfContentFormat(this);
            }
        }

        /// <summary>
        /// Returns the text as a <see cref="string"/>.
        /// </summary>
        /// <returns>The text as a <see cref="string"/>.</returns>
        public override string ToString()
        {
            // Returns a new string holding only the window's characters.
            return this.text.Substring(this.startIndex, this.length);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IGraphicsState CanvasText
        {
            get
            {
                // The text content of the first text span in the window, or null when the window
                // has none. Each call re-enumerates Elements, and every interface getter below
                // reads through it.
                return (this.Elements.FirstOrDefault(character => character != null && character.GetInner() is PdfTextSpan)?.GetInner() as PdfTextSpan)?.GetPage().GetTextContent();
            }
        }

        PdfDocument IDocumentProvider.GetDocument()
        {
            // Null when the window holds no text span.
            return this.CanvasText?.GetDocument();
        }

        TextAppearance ContentStream.GetGraphicsState()
        {
            return this.CanvasText?.GetGraphicsState();
        }

        /// <summary>
        /// This view is read-only: every state setter and apply or restore call in this class
        /// throws NotSupportedException.
        /// </summary>
        void ContentStream.ApplyGraphicsState(TextAppearance graphicsState)
        {
            throw new NotSupportedException();
        }

        void ContentStream.RestoreGraphicsState(TextAppearance graphicsState)
        {
            throw new NotSupportedException();
        }

        void IGraphicsState.SetGraphicsState(TextAppearance graphicsState)
        {
            throw new NotSupportedException();
        }

        void IGraphicsState.SetContentTag(FillColorState fillColorState)
        {
            throw new NotSupportedException();
        }

        bool IGraphicsState.GetVisible()
        {
            // Each getter uses the window's text content. With a value-type result the default
            // after ?? is used only when there is no text content; with a reference-type result it
            // is also used when the content returns null.
            return this.CanvasText?.GetVisible() ??
                PaintOperatorExtensions.HasPaint(TextState.Default.GetRenderingMode(), PathPaintMode.Fill);
        }

        void IGraphicsState.SetVisible(bool visible)
        {
            throw new NotSupportedException();
        }

        PdfColor IGraphicsState.GetStrokeColor()
        {
            // Falls back to a color built from FillColorState.Default when the window has no text
            // span.
            return this.CanvasText?.GetStrokeColor() ??
                FillColorState.Default.ToPdfColor();
        }

        void IGraphicsState.SetStrokeColor(PdfColor strokeColor)
        {
            throw new NotSupportedException();
        }

        double IGraphicsState.GetStrokeOpacity()
        {
            return this.CanvasText?.GetStrokeOpacity() ??
                FillColorState.Default.GetAlpha();
        }

        void IGraphicsState.SetStrokeOpacity(double strokeOpacity)
        {
            throw new NotSupportedException();
        }

        PdfFillRule IGraphicsState.GetFillRule()
        {
            // Without a text span the fill rule falls back to nonzero winding.
            return this.CanvasText?.GetFillRule() ??
                PdfFillRule.NonzeroWindingNumber;
        }

        void IGraphicsState.SetFillRule(PdfFillRule fillRule)
        {
            throw new NotSupportedException();
        }

        void IGraphicsState.SetStrokeStyle(StrokeStyle3 strokeStyle)
        {
            throw new NotSupportedException();
        }

        bool IGraphicsState.GetStrokeEnabled()
        {
            return this.CanvasText?.GetStrokeEnabled() ??
                PaintOperatorExtensions.HasPaint(TextState.Default.GetRenderingMode(), PathPaintMode.Stroke);
        }

        void IGraphicsState.SetStrokeEnabled(bool strokeEnabled)
        {
            throw new NotSupportedException();
        }

        PdfColor IGraphicsState.GetFillColor()
        {
            return this.CanvasText?.GetFillColor() ??
                StrokeStyle3.Default.GetColor();
        }

        void IGraphicsState.SetFillColor(PdfColor fillColor)
        {
            throw new NotSupportedException();
        }

        double IGraphicsState.GetMiterLimit()
        {
            return this.CanvasText?.GetMiterLimit() ??
                StrokeStyle3.Default.GetAlpha();
        }

        void IGraphicsState.SetMiterLimit(double miterLimit)
        {
            throw new NotSupportedException();
        }

        double IGraphicsState.GetLineWidth()
        {
            return this.CanvasText?.GetLineWidth() ??
                StrokeStyle3.Default.GetWidth();
        }

        void IGraphicsState.SetLineWidth(double lineWidth)
        {
            throw new NotSupportedException();
        }

        PdfLineCap IGraphicsState.GetLineCap()
        {
            return this.CanvasText?.GetLineCap() ??
                StrokeStyle3.Default.GetLineCap();
        }

        void IGraphicsState.SetLineCap(PdfLineCap lineCap)
        {
            throw new NotSupportedException();
        }

        PdfLineJoin IGraphicsState.GetLineJoin()
        {
            return this.CanvasText?.GetLineJoin() ??
                StrokeStyle3.Default.GetLineJoin();
        }

        void IGraphicsState.SetLineJoin(PdfLineJoin lineJoin)
        {
            throw new NotSupportedException();
        }

        double IGraphicsState.GetFlatness()
        {
            return this.CanvasText?.GetFlatness() ??
                StrokeStyle3.Default.GetMiterLimit();
        }

        void IGraphicsState.SetFlatness(double flatness)
        {
            throw new NotSupportedException();
        }

        PdfLineDashPattern IGraphicsState.GetDashPattern()
        {
            return this.CanvasText?.GetDashPattern() ??
                StrokeStyle3.Default.GetDashPattern();
        }

        void IGraphicsState.SetDashPattern(PdfLineDashPattern dashPattern)
        {
            throw new NotSupportedException();
        }

        bool IGraphicsState.GetStrokeOverprint()
        {
            return this.CanvasText?.GetStrokeOverprint() ??
                StrokeStyle3.Default.GetIsAdjusted();
        }

        void IGraphicsState.SetStrokeOverprint(bool strokeOverprint)
        {
            throw new NotSupportedException();
        }

        void IGraphicsState.SetTextState(TextState textState)
        {
            throw new NotSupportedException();
        }

        bool IGraphicsState.GetTextFillEnabled()
        {
            return this.CanvasText?.GetTextFillEnabled() ??
                PaintOperatorExtensions.HasPaint(TextState.Default.GetRenderingMode(), PathPaintMode.Fill);
        }

        void IGraphicsState.SetTextFillEnabled(bool textFillEnabled)
        {
            throw new NotSupportedException();
        }

        bool IGraphicsState.GetFillEnabled()
        {
            return this.CanvasText?.GetFillEnabled() ??
                PaintOperatorExtensions.HasPaint(TextState.Default.GetRenderingMode(), PathPaintMode.Stroke);
        }

        void IGraphicsState.SetFillEnabled(bool fillEnabled)
        {
            throw new NotSupportedException();
        }

        bool IGraphicsState.GetFillOverprint()
        {
            return this.CanvasText?.GetFillOverprint() ??
                PaintOperatorExtensions.HasPaint(TextState.Default.GetRenderingMode(), PathPaintMode.Clip);
        }

        void IGraphicsState.SetFillOverprint(bool fillOverprint)
        {
            throw new NotSupportedException();
        }

        PdfFont IGraphicsState.Font2
        {
            get
            {
                // Has no fallback, so it is null when the window has no text span.
                return this.CanvasText?.Font2;
            }
        }

        PdfBasicFont IGraphicsState.GetBasicFont(out double sizePoints)
        {
            // Read once into a local because the out parameter cannot pass through a ?. chain.
            var canvasText = this.CanvasText;

            // Without text content the font and size come from TextState.Default's GetFontAndSize.
            if (canvasText == null)
                return TextState.Default.GetFontAndSize(out sizePoints);

            return canvasText.GetBasicFont(out sizePoints);
        }

        void IGraphicsState.SetBasicFont(PdfBasicFont basicFont, double sizePoints)
        {
            throw new NotSupportedException();
        }

        double IGraphicsState.GetFontSize()
        {
            return this.CanvasText?.GetFontSize() ??
                TextState.Default.GetCharacterSpacing();
        }

        void IGraphicsState.SetFontSize(double fontSize)
        {
            throw new NotSupportedException();
        }

        double IGraphicsState.GetCharacterSpacing()
        {
            return this.CanvasText?.GetCharacterSpacing() ??
                TextState.Default.GetWordSpacing();
        }

        void IGraphicsState.SetCharacterSpacing(double characterSpacing)
        {
            throw new NotSupportedException();
        }

        double IGraphicsState.GetWordSpacing()
        {
            return this.CanvasText?.GetWordSpacing() ??
                TextState.Default.GetHorizontalScaling();
        }

        void IGraphicsState.SetWordSpacing(double wordSpacing)
        {
            throw new NotSupportedException();
        }

        double IGraphicsState.GetHorizontalScaling()
        {
            return this.CanvasText?.GetHorizontalScaling() ??
                TextState.Default.GetLeading();
        }

        void IGraphicsState.SetHorizontalScaling(double horizontalScaling)
        {
            throw new NotSupportedException();
        }

        double IGraphicsState.GetLeading()
        {
            return this.CanvasText?.GetLeading() ??
                TextState.Default.GetRise();
        }

        void IGraphicsState.SetLeading(double leading)
        {
            throw new NotSupportedException();
        }

        bool IGraphicsState.GetTextFlag()
        {
            return this.CanvasText?.GetTextFlag() ??
                TextState.Default.GetKnockout();
        }

        void IGraphicsState.SetTextFlag(bool textFlag)
        {
            throw new NotSupportedException();
        }

        bool IGraphicsState.GetTextFlagEnabled()
        {
            return this.CanvasText?.GetTextFlagEnabled() ??
                PaintOperatorExtensions.HasPaint(TextState.Default.GetRenderingMode(), PathPaintMode.Clip);
        }

        void IGraphicsState.SetTextFlagEnabled(bool textFlagEnabled)
        {
            throw new NotSupportedException();
        }

        PdfFillRule IGraphicsState.GetTextFillRule()
        {
            // Like GetFillRule, this falls back to nonzero winding.
            return this.CanvasText?.GetTextFillRule() ??
                PdfFillRule.NonzeroWindingNumber;
        }

        void IGraphicsState.SetTextFillRule(PdfFillRule fillRule)
        {
            throw new NotSupportedException();
        }

        void IGraphicsState.SetTextRenderMode(ExtGState extGState)
        {
            throw new NotSupportedException();
        }

        PdfObjectKey IGraphicsState.GetTextMatrix()
        {
            // The fallback builds a new key on each call from ExtGState.DefaultState.
            return this.CanvasText?.GetTextMatrix() ??
                new PdfObjectKey(ExtGState.DefaultState.RenderingIntent2());
        }

        void IGraphicsState.SetTextMatrix(PdfObjectKey textMatrix)
        {
            throw new NotSupportedException();
        }

        PdfBasicObject IGraphicsState.GetColorSpaceObject()
        {
            return this.CanvasText?.GetColorSpaceObject() ??
                ExtGState.DefaultState.BlendMode2();
        }

        void IGraphicsState.SetColorSpaceObject(PdfBasicObject colorSpaceObject)
        {
            throw new NotSupportedException();
        }

        PdfBasicObject IGraphicsState.GetPatternObject()
        {
            return this.CanvasText?.GetPatternObject() ??
                ExtGState.DefaultState.SoftMask2();
        }

        void IGraphicsState.SetPatternObject(PdfBasicObject patternObject)
        {
            throw new NotSupportedException();
        }

        bool IGraphicsState.GetObjectFlag()
        {
            return this.CanvasText?.GetObjectFlag() ??
                ExtGState.DefaultState.AlphaSource2();
        }

        void IGraphicsState.SetObjectFlag(bool objectFlag)
        {
            throw new NotSupportedException();
        }

        PdfName IGraphicsState.GetResourceName()
        {
            return this.CanvasText?.GetResourceName() ??
                ExtGState.DefaultState.BlackPointCompensation2();
        }

        void IGraphicsState.SetResourceName(PdfName resourceName)
        {
            throw new NotSupportedException();
        }

        void IGraphicsState.SetGraphicsMode(BorderStyle borderStyle)
        {
            throw new NotSupportedException();
        }

        bool IGraphicsState.GetImageFlag()
        {
            // Defaults for the image-related getters come from BorderStyle.Default.
            return this.CanvasText?.GetImageFlag() ??
                BorderStyle.Default.GetImageFlag();
        }

        void IGraphicsState.SetImageFlag(bool imageFlag)
        {
            throw new NotSupportedException();
        }

        bool IGraphicsState.GetInterpolateFlag()
        {
            return this.CanvasText?.GetInterpolateFlag() ??
                BorderStyle.Default.GetInterpolateFlag();
        }

        void IGraphicsState.SetInterpolateFlag(bool interpolateFlag)
        {
            throw new NotSupportedException();
        }

        int IGraphicsState.GetSampleCount()
        {
            return this.CanvasText?.GetSampleCount() ??
                BorderStyle.Default.GetSampleCount();
        }

        void IGraphicsState.SetSampleCount(int sampleCount)
        {
            throw new NotSupportedException();
        }

        PdfBasicObject IGraphicsState.GetMaskObject()
        {
            return this.CanvasText?.GetMaskObject() ??
                BorderStyle.Default.GetMaskObject();
        }

        void IGraphicsState.SetMaskObject(PdfBasicObject maskObject)
        {
            throw new NotSupportedException();
        }

        PdfBasicObject IGraphicsState.GetDecodeObject()
        {
            return this.CanvasText?.GetDecodeObject() ??
                BorderStyle.Default.GetDecodeObject();
        }

        void IGraphicsState.SetDecodeObject(PdfBasicObject decodeObject)
        {
            throw new NotSupportedException();
        }

        PdfBasicObject IGraphicsState.GetSMaskObject()
        {
            return this.CanvasText?.GetSMaskObject() ??
                BorderStyle.Default.GetSMaskObject();
        }

        void IGraphicsState.SetSMaskObject(PdfBasicObject sMaskObject)
        {
            throw new NotSupportedException();
        }

        PdfBasicObject IGraphicsState.GetFilterObject()
        {
            return this.CanvasText?.GetFilterObject() ??
                BorderStyle.Default.GetFilterObject();
        }

        void IGraphicsState.SetFilterObject(PdfBasicObject filterObject)
        {
            throw new NotSupportedException();
        }

        PdfPoint? IGraphicsState.GetOriginPoint()
        {
            // The lifted call yields null both when there is no text content and when the content
            // has no origin point, and either case uses the default.
            var originPoint = this.CanvasText?.GetOriginPoint();

            if (!originPoint.HasValue)
                return BorderStyle.Default.GetOriginPoint();

            return originPoint;
        }

        void IGraphicsState.SetOriginPoint(PdfPoint? originPoint)
        {
            throw new NotSupportedException();
        }

        double IGraphicsState.GetOriginX()
        {
            // Like the other getters, this uses the default only when there is no text content.
            return this.CanvasText?.GetOriginX() ??
                BorderStyle.Default.GetOriginX();
        }

        void IGraphicsState.SetOriginX(double originX)
        {
            throw new NotSupportedException();
        }

        double IGraphicsState.GetOriginY()
        {
            // The last getter follows the same pattern, taking its default from
            // BorderStyle.Default.
            return this.CanvasText?.GetOriginY() ??
                BorderStyle.Default.GetOriginY();
        }

        void IGraphicsState.SetOriginY(double originY)
        {
            throw new NotSupportedException();
        }
    }
}
