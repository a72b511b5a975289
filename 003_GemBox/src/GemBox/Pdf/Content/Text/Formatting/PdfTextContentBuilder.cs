/*
 * Converts laid-out text lines into PDF text elements inserted into a content element collection,
 * each placed after the previous element so insertion order follows the text. Lines are walked
 * downward, each glyph run sets up run state, and glyphs are gathered in a PdfContentStringBuilder
 * until a change of font, vertical offset or a replacement-text boundary writes the pending glyphs
 * as one text element with its own position matrix. Clusters without a one-glyph mapping are
 * wrapped in Span marks carrying replacement text, and right-to-left strings of more than one
 * glyph are reversed inside ReversedChars marks. Content formats are cached per font, size, color
 * and bold-simulation key.
 */
using System;
using System.Collections.Generic;
using GemBox.Binary;
using GemBox.Collections;
using GemBox.Drawing;
using GemBox.Drawing.Text.Formatting;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Objects;
using PdfMarkType = GemBox.Pdf.Content.Marked.PdfContentMarkType;

namespace GemBox.Pdf.Content.Text.Formatting
{
    internal sealed class PdfTextContentBuilder : PdfContentFormatDataProvider
    {
        /// <summary>
        /// Horizontal shear for simulated oblique text: tan 20°, about 0.364, used as the third
        /// matrix component.
        /// </summary>
        internal static readonly double obliqueSimulationComponentConstant = Math.Tan(20 * Math.PI / 180);

        private readonly PdfBasicFontFaceCollection fontFaces;
        private readonly Dictionary<PdfContentFormatKey, PdfContentFormatData> contentFormats = new Dictionary<PdfContentFormatKey, PdfContentFormatData>();
        private readonly PdfContentStringBuilder value;

        /// <summary>
        /// Run state: advances and flags come from the current glyph run, while font, offsetY and
        /// glyphIndex describe the pending glyphs not yet written.
        /// </summary>
        private ArrayListSegment<int> advances;
        private bool isLeftToRight, isBoldSimulated, isObliqueSimulated;
        private GemBox.Drawing.Color color;
        /// <summary>
        /// factor converts font units to user space as UnitFactor / 1000 * size, so with UnitFactor
        /// 1 at size 12 a 1000-unit advance becomes 12. originX moves along the baseline as
        /// elements are written.
        /// </summary>
        private double size, factor, originX, originY;
        private PdfBasicFontFace fontFace;
        private PdfBasicFont font;
        private int offsetY, glyphIndex;

        internal PdfTextContentBuilder(PdfContent content)
            : base(content.document, null)
        {
            this.fontFaces = new PdfBasicFontFaceCollection(this.document.FontFaces);
            this.value = new PdfContentStringBuilder(content.stringBuffer);
        }

        internal void Append(PdfFormattedText formattedText, PdfPoint topLeftOrigin,
            PdfContentElementCollection collection, PdfContentElement previousElement)
        {
            var origin = new GemBox.Drawing.Point(topLeftOrigin.X, topLeftOrigin.Y);
            var lines = formattedText.Lines;

            // Each line returns the top-left origin of the next, so lines stack downward by line
            // height.
            for (int i = 0; i < lines.Count; i++)
                origin = this.Append(lines[i], origin, collection, ref previousElement);
        }

        internal GemBox.Drawing.Point Append(TextLine line, GemBox.Drawing.Point topLeftOrigin,
            PdfContentElementCollection collection, ref PdfContentElement previousElement)
        {
            // The baseline lies below the line top, so Y is reduced; element Y offsets are
            // subtracted as well, flipping their direction.
            var origin = new GemBox.Drawing.Point(topLeftOrigin.X, topLeftOrigin.Y - line.Baseline);

            for (int i = 0; i < line.ElementCount; i++)
            {
                var element = line[i];
                var baselineOrigin = element.BaselineOrigin;
                baselineOrigin = new GemBox.Drawing.Point(origin.X + baselineOrigin.X, origin.Y - baselineOrigin.Y);

                if (element.ElementType == TextLineElementType.GlyphRun)
                    this.Append(element.Glyphs, baselineOrigin, collection, ref previousElement);
            }

            return new GemBox.Drawing.Point(topLeftOrigin.X, topLeftOrigin.Y - line.Height);
        }

        internal void AcceptFontFaceChanges()
        {
            this.fontFaces.AcceptChanges();
        }

        private void Append(GlyphRun glyphRun, GemBox.Drawing.Point origin,
            PdfContentElementCollection collection, ref PdfContentElement previousElement)
        {
            // Resets font to null, so the first glyph's AddTextElement writes nothing and only
            // selects the font and string form.
            this.BeginTextContent(glyphRun, origin);

            bool isFaceNonStandard = this.fontFace.IsNonStandard;
            var indices = glyphRun.Indices;
            var characters = glyphRun.Characters;
            var advances = glyphRun.Advances;
            var offsets = glyphRun.Offsets;

            // i walks characters and j walks glyphs; each cluster advances them by its own counts.
            int i = 0, j = 0;
            var clusterSizes = glyphRun.ClusterSizes;

            for (int k = 0; k < clusterSizes.Count; k++)
            {
                var clusterSize = clusterSizes[k];
                var chars = characters.Slice(i, clusterSize.CharCount);
                // A cluster needs replacement text when it spans several glyphs, or when a
                // non-standard face maps it to glyph 0.
                bool addReplacementText = clusterSize.GlyphCount > 1 || (isFaceNonStandard && indices[j] == 0);

                if (addReplacementText)
                {
                    // Pending glyphs are written first so the mark starts at this cluster; chars
                    // is then cleared since the mark carries the text.
                    this.AddTextElement(this.font, this.offsetY, j, collection, ref previousElement);
                    this.BeginReplacementTextMark(chars, j, collection, ref previousElement);
                    chars = default;
                }

                for (int glyphIndexEnd = j + clusterSize.GlyphCount; j < glyphIndexEnd; j++)
                {
                    var offset = offsets[j];

                    var font = this.fontFace.GetFontCharacterCodeAndWidth(
                        indices[j], chars, out var characterCodeHigh, out byte characterCode,
                        out int width, out bool addReplacementTextCurrent);

                    // A change of font or vertical offset cannot share one string, so the pending
                    // glyphs are written first.
                    if (font != this.font || offset.Y != this.offsetY || addReplacementTextCurrent)
                        this.AddTextElement(font, offset.Y, j, collection, ref previousElement);

                    if (addReplacementTextCurrent)
                        this.BeginReplacementTextMark(chars, j, collection, ref previousElement);

                    // The horizontal offset is applied before the glyph and undone after it, and
                    // width - advance carries the gap between the face's width and the run's
                    // advance; with width 500, advance 520 and no offset, -20 is left pending for
                    // the next glyph.
                    this.value.AppendDisplacement(-offset.X);
                    this.value.Append(characterCodeHigh, characterCode);
                    this.value.AppendDisplacement(width - advances[j] + offset.X);

                    if (addReplacementTextCurrent)
                        this.EndReplacementTextMark(j + 1, collection, ref previousElement);
                }

                if (addReplacementText)
                    this.EndReplacementTextMark(j, collection, ref previousElement);

                i += clusterSize.CharCount;
            }

            // Writes whatever glyphs remain after the last cluster.
            this.AddTextElement(this.font, this.offsetY, j, collection, ref previousElement);
        }

        private void BeginReplacementTextMark(ArrayListSegment<char> chars, int glyphIndex, PdfContentElementCollection collection, ref PdfContentElement previousElement)
        {
            var properties = PdfContentMarkProperties.Create(false);
            properties.ReplacementText = ArrayListSegment<char>.ToString(chars);

            var mark = AddMark(collection, PdfMarkType.Start, ref previousElement);
            mark.tag = new PdfContentMarkTag(PdfContentMarkTagRole.Span);
            mark.properties = properties;
        }

        /// <summary>
        /// The glyphs inside the span are written before closing it, so their text element falls
        /// between the Start and End marks.
        /// </summary>
        private void EndReplacementTextMark(int glyphIndex, PdfContentElementCollection collection, ref PdfContentElement previousElement)
        {
            this.AddTextElement(this.font, this.offsetY, glyphIndex, collection, ref previousElement);
            AddMark(collection, PdfMarkType.End, ref previousElement);
        }

        /// <summary>
        /// Inserts after previousElement when set, otherwise appends, and moves previousElement
        /// forward so later insertions follow.
        /// </summary>
        private static PdfContentMark AddMark(
            PdfContentElementCollection collection, PdfMarkType markType, ref PdfContentElement previousElement)
        {
            var mark = (previousElement != null)
                ? collection.AddMarkAfter(previousElement, markType)
                : collection.AddMark(markType);
            previousElement = mark;

            return mark;
        }

        private void BeginTextContent(GlyphRun glyphRun, GemBox.Drawing.Point origin)
        {
            this.advances = glyphRun.Advances;
            var properties = glyphRun.Properties;

            this.isLeftToRight = properties.FlowDirection == FlowDirection.LeftToRight;
            this.color = properties.Color;

            var glyphRunFont = properties.Font;
            var typeface = glyphRunFont.Face;
            this.fontFace = this.fontFaces.Get(typeface.DeviceFont, typeface.Typeface);

            this.size = glyphRunFont.Size;
            // With UnitFactor 1 and size 12, factor is 0.012; the string builder gets the factor
            // unscaled by size.
            double factor = this.fontFace.UnitFactor;
            this.factor = factor / 1000 * size;
            this.value.SetUnitFactor(factor);

            // Simulated bold and oblique are read only when no device font is used; device font
            // runs clear both.
            if (typeface.DeviceFont == null)
            {
                var canonicalTypeface = typeface.Typeface;
                this.isBoldSimulated = canonicalTypeface.IsBoldSimulated;
                this.isObliqueSimulated = canonicalTypeface.IsObliqueSimulated;
            }
            else
            {
                this.isBoldSimulated = false;
                this.isObliqueSimulated = false;
            }

            this.originX = origin.X;
            this.originY = origin.Y;

            this.font = null;
            this.offsetY = 0;
            this.glyphIndex = 0;
        }

        /// <summary>
        /// Writes glyphs from glyphIndex up to nextGlyphIndex as one text element, then switches
        /// the pending state to the next font, offset and index; with no glyphs pending it only
        /// switches state.
        /// </summary>
        private void AddTextElement(PdfBasicFont nextFont, int nextOffsetY, int nextGlyphIndex, PdfContentElementCollection collection, ref PdfContentElement previousElement)
        {
            int textLength = nextGlyphIndex - this.glyphIndex;

            if (textLength > 0)
            {
                bool isReversed = false;
                PdfEncodedContentString text;
                double advance = this.GetAdvance(nextGlyphIndex);
                double textX;
                double textY = this.originY + this.offsetY * this.factor;

                if (this.isLeftToRight)
                {
                    // Left to right: the element starts at originX moved by the leading offset,
                    // and originX advances past the text.
                    text = this.value.EndContentString(false, out int offsetX);
                    textX = this.originX + offsetX * this.factor;
                    this.originX += advance;
                }
                else
                {
                    // Right to left: the text is placed left of originX with the leading offset
                    // subtracted, and reversed only when more than one glyph is written. Example:
                    // originX 100, advance 12 and offsetX 0 give textX 88 and a new originX of 88.
                    text = this.value.EndContentString(isReversed = textLength > 1, out int offsetX);
                    textX = this.originX - offsetX * this.factor - advance;
                    this.originX -= advance;
                }

                if (this.isBoldSimulated)
                {
                    // Bold simulation shifts the text by 1% of the font size on both axes; at size
                    // 12 that is 0.12.
                    double boldOffset = 0.01 * this.size;
                    textX += boldOffset;
                    textY += boldOffset;
                }

                if (isReversed)
                    AddMark(collection, PdfMarkType.Start, ref previousElement).tag = new PdfContentMarkTag(PdfContentMarkTagRole.ReversedChars);

                // The key uses this.font, the font of the pending text, not nextFont.
                var format = this.GetContentFormat(new PdfContentFormatKey(this.font, this.size, this.color, this.isBoldSimulated));

                var textContent = (previousElement != null)
                    ? collection.AddTextAfter(previousElement, text, format)
                    : collection.AddText(text, format);

                // Matrix (1, 0, c, 1, textX, textY) positions the text; c is the oblique shear, or
                // 0 when oblique is not simulated.
                textContent.textTransform = new PdfMatrix(
                    1, 0, this.isObliqueSimulated ? obliqueSimulationComponentConstant : 0,
                    1, textX, textY);

                previousElement = textContent;

                if (isReversed)
                    AddMark(collection, PdfMarkType.End, ref previousElement);
            }

            // The next string form follows the next font: a simple font or no font uses literal
            // strings, any other font hexadecimal.
            this.value.SetStringForm(nextFont == null || nextFont.IsSimple ? PdfStringForm.Literal : PdfStringForm.Hexadecimal);

            this.font = nextFont;
            this.offsetY = nextOffsetY;
            this.glyphIndex = nextGlyphIndex;
        }

        /// <summary>
        /// Sums integer advances in font units over the pending glyphs, then scales once by factor.
        /// </summary>
        private double GetAdvance(int nextGlyphIndex)
        {
            int advance = 0;

            for (int i = this.glyphIndex; i < nextGlyphIndex; i++)
                advance += this.advances[i];

            return advance * this.factor;
        }

        /// <summary>
        /// key.SetFormat(this) fills this provider's FormatData, which is stored under the key so
        /// equal keys reuse it.
        /// </summary>
        private PdfContentFormatData GetContentFormat(PdfContentFormatKey key)
        {
            if (this.contentFormats.TryGetValue(key, out var value) == false)
            {
                key.SetFormat(this);
                this.contentFormats.Add(key, value = this.FormatData);
            }

            return value;
        }
    }
}
