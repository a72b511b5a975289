/*
 * Models one run of shown text in a content stream: the encoded string or array, its text matrix
 * and the format data it inherits. From these it derives glyphs, page bounds, a rendering matrix
 * and an effective font. Glyphs are built lazily into a linked collection, and reading EncodedText
 * first commits any pending glyph edits back into the encoded value. Bounds and Displacement come
 * from a small cache that is recomputed only when the cached text format, either matrix or the
 * encoded value changes. Split breaks an array-form run at gaps wider than a space into sibling
 * elements inserted after it, then removes the original.
 */
using GemBox.Drawing;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Content.Text.Calculators;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace GemBox.Pdf.Content;

/// <summary>
/// Its position combines its own text matrix with the base transform. Split needs the collection
/// because it inserts siblings and removes this element.
/// </summary>
internal sealed class PdfTextContent : PdfVisualContentElement
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfEncodedContentString encodedText;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfMatrix textTransform;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfTextGlyphCollection? glyphs;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BoundsCache? boundsCache;

    #region Constructors

    internal PdfTextContent(PdfContentElementCollection? collection,
        PdfContentFormatData formatData, PdfEncodedContentString value)
        : base(collection, formatData) => this.encodedText = value;

    /// <summary>
    /// Accepts either operand form of a show operator: a string becomes a single-string value, and
    /// anything else is cast to PdfArray, so other object types throw an invalid cast.
    /// </summary>
    internal PdfTextContent(PdfContentElementCollection? collection,
        PdfContentFormatData formatData, PdfBasicObject value) : this(collection,
            formatData, value.ObjectType == PdfBasicObjectType.String
                ? new PdfEncodedContentString((PdfString)value)
                : new PdfEncodedContentString((PdfArray)value))
    {
    }

    #endregion

    #region Base overrides

    public override PdfContentElementType ElementType
        => PdfContentElementType.Text;

    #endregion

    #region Members

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BoundsCache BoundsCacheValue => boundsCache ??= new BoundsCache();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double Displacement => BoundsCacheValue.GetValue(this).Displacement;

    #endregion

    #region Internal members

    internal override PdfContentFormatTypes FormatTypes
    {
        get
        {
            // Text is always set, and paint flags follow the rendering mode; e.g. FillStrokeClip
            // yields Text|Fill|Stroke|Device, while modes not listed fall through and leave Text
            // alone.
            PdfContentFormatTypes result = PdfContentFormatTypes.Text;

            switch (formatData.Text.RenderingMode)
            {
                case PdfRenderingMode.Fill:
                case PdfRenderingMode.FillClip:
                    result |= PdfContentFormatTypes.Fill;
                    break;
                case PdfRenderingMode.FillStroke:
                case PdfRenderingMode.FillStrokeClip:
                    result |= PdfContentFormatTypes.Fill | PdfContentFormatTypes.Stroke;
                    break;
                case PdfRenderingMode.Stroke:
                case PdfRenderingMode.StrokeClip:
                    result |= PdfContentFormatTypes.Stroke;
                    break;
            }

            // Device is added only when a fill or stroke flag was.
            if (result != PdfContentFormatTypes.Text)
                result |= PdfContentFormatTypes.Device;

            return result;
        }
    }

    #endregion

    #region Public members

    // Always commit glyph changes when essential properties are accessed.
    public PdfEncodedContentString EncodedText
    {
        get
        {
            // Glyphs does not exist for deleted element - do not create.
            this.glyphs?.CommitChanges();
            return encodedText;
        }
        set
        {
            if (value.IsEmpty)
                throw new ArgumentException("Value is empty.");
            // Empty values are rejected here before Set is reached.
            Set(ref encodedText, value);
        }
    }

    public PdfMatrix TextTransform { get => textTransform; set => Set(ref textTransform, value); }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTextGlyphCollection Glyphs
    {
        // The first access builds the collection. Later accesses call Invalidate on it and return
        // the same instance, so every reader, including BoundsCache and GetGlyphOffsets, goes
        // through that step.
        get
        {
            if (glyphs == null)
                glyphs = new PdfTextGlyphCollection(this);
            else
                glyphs.Invalidate();

            return glyphs;
        }
    }

    /// <summary>
    /// Translation part of TextRenderingTransform, so rise and both matrices are already applied.
    /// </summary>
    public PdfPoint Location => TextRenderingTransform.Offset;

    /// <summary>
    /// Starts from the font-size matrix [size·scaling, 0, 0, size, 0, rise], then appends the text
    /// matrix and then the element transform, in that order. For size 10, scaling 1 and rise 2, the
    /// base maps (1,1) to (10,12) before the other two apply.
    /// </summary>
    public PdfMatrix TextRenderingTransform
    {
        get
        {
            ref PdfTextFormatData textFormatData = ref formatData.Text;
            double fontSize = textFormatData.Size;

            PdfMatrix result = new PdfMatrix(
                fontSize * textFormatData.HorizontalScaling, 0, 0, fontSize,
                0, textFormatData.Rise);

            result.Append(ref textTransform);
            result.Append(ref transform);

            return result;
        }
    }

    #endregion

    #region IPdfContentFormatDataProvider overrides

    public override PdfQuad Bounds => BoundsCacheValue.GetValue(this).Bounds;

    #endregion

    #region Public methods

    /// <summary>
    /// Lazily yields the left edge of each glyph's transformed bounds, in glyph order; enumeration
    /// goes through Glyphs and so calls Invalidate on an existing collection.
    /// </summary>
    public IEnumerable<double> GetGlyphOffsets()
    {
        foreach (PdfTextGlyph glyph in Glyphs)
            yield return glyph.Bounds.Left;

    }

    /// <summary>
    /// Walks the array and sums numeric adjustments. When a string follows an adjustment whose
    /// scaled size exceeds the font's space displacement, the items since the last cut become a new
    /// element placed after the previous piece. The running matrix is then moved past that gap.
    /// Returns the number of pieces created.
    /// </summary>
    public int Split()
    {
        // A detached element, plain-string text or an empty array returns 0 and nothing changes;
        // reading EncodedText here also commits pending glyph edits.
        if (collection == null || EncodedText is not
            { ValueOrEmpty: PdfArray { Count: > 0 } value })
        {
            return 0;
        }

        PdfTextFormatData textData = formatData.Text;

        int result = 0;
        double displacement = 0;
        // Adjustments are scaled by the negated displacement factor. E.g. with factor 0.012 and
        // space displacement 3, an adjustment of -300 gives 3.6 and cuts, while -200 gives 2.4 and
        // only resets.
        double unitSpace = -textData.DisplacementFactor;
        double fontSpace = textData.SpaceDisplacement;

        PdfBasicFont font = textData.GetFont(out _);
        // Simple fonts are treated as horizontal; a composite font's writing mode decides whether
        // gaps move the matrix vertically.
        bool isVertical = !font.IsSimple && ((PdfType0Font)font).IsVerticalWritingMode;

        int index = 0;
        // content is the last inserted piece, so each new piece follows the previous one and order
        // is kept; matrix tracks where the next piece starts.
        PdfTextContent content = this;
        var matrix = textTransform;

        PdfArray array = (PdfArray)value;
        for (int i = 0; i < array.Count; i++)
        {
            PdfBasicObject item = array[i];
            switch (item.ObjectType)
            {
                case PdfBasicObjectType.Number:
                    displacement += ((PdfNumber)item).Value;
                    break;
                case PdfBasicObjectType.String:
                    if (displacement != 0)
                    {
                        displacement *= unitSpace;
                        if (displacement > fontSpace)
                        {
                            // Counts items from the last cut up to the one before this string.
                            // When it is zero nothing is emitted, but the gap is still applied to
                            // the matrix.
                            int count = encodedText.GetItemCount(i - 1, index);
                            if (count > 0)
                            {
                                PdfFormatHelper.CacheFormatData(this);
                                content = collection.AddTextAfter(content,
                                    encodedText.Substring(index, count), formatData);

                                // Pieces share the outer transform and take the running matrix as
                                // their text matrix.
                                content.transform = transform;
                                content.textTransform = matrix;

                                // The matrix is passed by reference together with the text format,
                                // so any advance for this piece carries into the start of the next
                                // one.
                                content.encodedText.AppendDisplacement(ref matrix, formatData.Text);
                                index = i;
                                result++;
                            }

                            if (isVertical)
                                matrix.TranslateVertical(displacement);
                            else
                                matrix.TranslateHorizontal(displacement);
                        }

                        // Reset whether or not a cut happened, so only adjustments directly before
                        // a string are compared, and small ones stay inside the piece's own items.
                        displacement = 0;
                    }

                    break;
            }
        }

        // The tail after the last cut is emitted only if a cut already happened; with no cut the
        // run stays whole.
        if (index > 0)
        {
            int count = encodedText.GetItemCount(array.Count - 1, index);
            if (count > 0)
            {
                PdfFormatHelper.CacheFormatData(this);
                content = collection.AddTextAfter(content,
                    encodedText.Substring(index, count), formatData);

                content.transform = transform;
                content.textTransform = matrix;

                result++;
            }
        }

        // Removal comes after all insertions because this element is the anchor for the first
        // AddTextAfter.
        if (result > 0)
            this.collection.Remove(this);

        return result;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Moves the text matrix by the offset, appends it to the rendering matrix and returns the
    /// resulting translation, i.e. where that text-space offset lands.
    /// </summary>
    private static PdfPoint GetOffset(PdfMatrix textRenderingMatrix, PdfMatrix textTransform, PdfPoint offset)
    {
        textTransform.Translate(offset);
        textRenderingMatrix.Append(ref textTransform);

        return textRenderingMatrix.Offset;
    }

    #endregion

    #region PdfContentFormatData overrides

    internal override PdfContentFormatData ContentFormatData
    {
        set
        {
            // The old font and size are read before the base setter replaces the format data, so
            // SetTextFont can compare against what the element used before.
            PdfBasicFont oldFont = formatData.Text.GetFont(out double oldFontSize);

            base.ContentFormatData = value;

            PdfFormatHelper.SetTextFont(this, oldFont, oldFontSize, forceNormalize: true);
        }
    }

    internal override PdfTextFormatData TextData
    {
        set
        {
            PdfBasicFont oldFont = formatData.Text.GetFont(out double oldFontSize);
            base.TextData = value;
            PdfFormatHelper.SetTextFont(this, oldFont, oldFontSize, forceNormalize: true);
        }
    }

    /// <summary>
    /// Returns null when no font is set. The size is corrected by the text matrix's width-to-height
    /// ratio. Size 12 with width scale 2 and height scale 1 gives factor 2 and a PdfFont size of
    /// 24, and size -12 gives factor -2 and again 24. A NaN or zero size, or a zero scale, keeps
    /// factor 1.
    /// </summary>
    internal override PdfFont? TextFont
    {
        get
        {
            ref PdfTextFormatData textFormatData = ref formatData.Text;
            PdfBasicFont font = textFormatData.Font;
            if (font != null)
            {
                double fontSize = textFormatData.Size;
                double factor = 1;

                if (!double.IsNaN(fontSize) && fontSize != 0)
                {
                    textTransform.CalculateTextFactors(out double heightScale, out double widthScale);

                    if (heightScale != 0 && widthScale != 0)
                        factor = widthScale / (Math.Sign(fontSize) * heightScale);
                }

                // Bold simulation comes from the format data, and italic from an oblique text
                // matrix.
                StyleSimulations styleSimulations = StyleSimulations.None;
                if (formatData.IsBoldSimulated)
                    styleSimulations |= StyleSimulations.BoldSimulation;

                if (textTransform.IsObliqueSimulated)
                    styleSimulations |= StyleSimulations.ItalicSimulation;

                return new PdfFont(fontSize * factor, font.ToFace(styleSimulations));
            }

            return null;
        }
    }

    #endregion

    #region Object overrides

    /// <summary>
    /// Produces the run's text through the same extraction path as AppendText, using a pooled
    /// builder.
    /// </summary>
    public override string ToString()
    {
        StringBuilder? sb = StringBuilderCache.Acquire();

        this.AppendText(sb);

        return StringBuilderCache.ReleaseAndToString(sb);
    }

    #endregion

    /// <summary>
    /// Passes this run's glyphs to the extractor as a single node with identity matrices and
    /// default options; the extractor appends the result to sb.
    /// </summary>
    internal void AppendText(StringBuilder sb)
    {
        var extractor = new PdfTextExtractor(
            new[] { new PdfTextContentExtractor.TextContentNode(Glyphs.Cast<IPdfGlyph>().ToList(), PdfMatrix.Identity, false) }, PdfTextOptions.Default, PdfMatrix.Identity, sb, null);

        extractor.Extract();
    }

    #region Deep clone virtuals

    private protected override PdfContentElement CloneCore(PdfContentElementCollection? collection, PdfCloneContext context)
        => Clone(collection, context);

    /// <summary>
    /// Starts from initial format data, and CloneMembers then copies the rest from this element.
    /// Reading EncodedText commits pending glyph edits so the copy includes them.
    /// </summary>
    internal PdfTextContent Clone(PdfContentElementCollection? collection, PdfCloneContext context)
    {
        PdfTextContent result = new PdfTextContent(collection, PdfContentFormatData.Initial, this.EncodedText)
        {
            textTransform = textTransform
        };

        result.CloneMembers(this, context);

        return result;
    }
    #endregion

    /// <summary>
    /// Memoizes bounds and displacement per element, keyed on the cached text format data, both
    /// matrices and the encoded value object.
    /// </summary>
    private sealed class BoundsCache
    {
        private PdfTextFormatData? textFormatData;
        private PdfMatrix textTransform;
        private PdfMatrix transform;
        private PdfBasicObject? encodedTextValue;
        private BoundsDisplacement value;

        public BoundsDisplacement GetValue(PdfTextContent content)
        {
            if (textFormatData == PdfFormatHelper.GetCachedTextFormatData(content)
                && transform == content.Transform && textTransform == content.TextTransform
                && encodedTextValue == content.EncodedText.ValueOrEmpty)
            {
                return value;
            }

            PdfDisplacementCalculator displacementCalculator =
                PdfFormatHelper.GetCachedTextFormatData(content)
                    .GetOrCreateDisplacementCalculator();

            // Union of every glyph's character box in glyph space; reading Glyphs here calls
            // Invalidate on an existing collection.
            PdfRect bounds = PdfRect.Union(content.Glyphs.Select(x => x.CharacterBounds));
            PdfMatrix transform = content.TextTransform * content.Transform;

            PdfQuad quad = displacementCalculator.GetBounds(bounds, transform);
            // Only the horizontal scale is used: a union 500 wide under M11 0.012 gives 6,
            // whatever the rotation or writing mode.
            double displacement = bounds.Width * transform.M11;

            value = new BoundsDisplacement(quad, displacement);
            this.textFormatData = PdfFormatHelper.GetCachedTextFormatData(content);
            this.transform = content.Transform;
            this.textTransform = content.TextTransform;
            this.encodedTextValue = content.EncodedText.ValueOrEmpty;

            return value;
        }
    }

    /// <summary>
    /// Immutable pair returned by the cache.
    /// </summary>
    private readonly struct BoundsDisplacement
    {
        public PdfQuad Bounds { get; }
        public double Displacement { get; }

        public BoundsDisplacement(PdfQuad bounds, double displacement)
        {
            this.Bounds = bounds;
            this.Displacement = displacement;
        }
    }
}
