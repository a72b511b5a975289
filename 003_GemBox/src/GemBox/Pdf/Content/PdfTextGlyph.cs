/*
 * Represents one decoded glyph of a text run, holding its code bytes, glyph id, Unicode text and a
 * displacement adjustment, and linked to its neighbours in the collection. Positions are computed
 * lazily: each glyph places itself right after its predecessor, so asking for one glyph's box can
 * compute and cache the boxes of all earlier glyphs. Bounds maps that glyph-space box to the page
 * through the collection's transform.
 */
using GemBox.Binary;
using GemBox.Pdf.Content.Text.Calculators;
using GemBox.Pdf.Objects;
using System.Diagnostics;

namespace GemBox.Pdf.Content;

/// <summary>
/// Node of a ring: previousOrLast and nextOrFirst wrap around at the collection head, and Previous
/// and Next hide the wrap by returning null at the ends.
/// </summary>
internal sealed class PdfTextGlyph : IPdfGlyph
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTextGlyphCollection collection;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTextGlyph previousOrLast;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTextGlyph nextOrFirst;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfRect? characterBounds;

    internal PdfStringForm StringForm { get; }

    internal ByteArraySegment Code { get; }

    public double Displacement { get; internal set; }

    public int Id { get; }

    public string TextValue { get; }

    /// <summary>
    /// The id is read from the code by reference before Code is stored, so Code keeps whatever the
    /// unicode calculator left in it; the text is then derived from the id and code.
    /// </summary>
    internal PdfTextGlyph(PdfTextGlyphCollection collection,
        ref ByteArraySegment code, PdfStringForm form, double displacement)
    {
        PdfUnicodeCalculator unicodeCalculator = collection.TextFormat.Font.GetOrCreateUnicodeCalculator();

        this.collection = collection;
        this.StringForm = form;
        this.Id = unicodeCalculator.GetId(ref code);
        this.Code = code;
        this.TextValue = unicodeCalculator.Calculate(this.Id, code);
        this.Displacement = displacement;
    }

    public PdfTextGlyphCollection Collection => collection;

    public PdfTextGlyph? Previous
    {
        get => (previousOrLast != null && this != collection.head) ? previousOrLast : null;
    }

    public PdfTextGlyph? Next
    {
        get => (nextOrFirst != null && nextOrFirst != collection.head) ? nextOrFirst : null;
    }

    /// <summary>
    /// Detaches the glyph. Bounds and an uncached CharacterBounds go through Collection, so they
    /// cannot be used afterwards.
    /// </summary>
    internal void Invalidate()
    {
        this.collection = null!;
        this.previousOrLast = this.nextOrFirst = null!;
    }

    public PdfQuad Bounds
    {
        get
        {
            // Since previous character might not have been committed yet.
            PdfRect characterBounds = CharacterBounds;

            PdfDisplacementCalculator formatCalculator =
                this.Collection.TextFormat.GetOrCreateDisplacementCalculator();

            return formatCalculator.GetBounds(characterBounds, Collection.Transform);
        }
    }

    internal PdfRect CharacterBounds
    {
        get
        {
            // Cached after the first computation; each box starts from the predecessor's box, so
            // the cache keeps the chain from being recomputed on every read.
            if (characterBounds == null)
            {
                PdfRect result = GetCharacterBounds();
                characterBounds = result;
                return result;
            }
            else
            {
                return characterBounds.Value;
            }
        }
    }

    private PdfRect GetCharacterBounds()
    {
        PdfTextFormatData format = this.Collection.TextFormat;
        PdfTextGlyph? previous = this.Previous;
        // The first glyph has no predecessor and starts from an empty box at zero, so only its own
        // displacement shifts it.
        PdfRect previousBounds = previous?.CharacterBounds ?? default;

        PdfRect rect = format.GetOrCreateDisplacementCalculator().Calculate(this.Id);

        // CharacterSpacing 0.5 adds 500, and WordSpacing is added as well only after a glyph whose
        // text is a single space.
        double displacement = this.Displacement + format.CharacterSpacing * 1000;

        const string space = " ";

        if (previous?.TextValue == space)
            displacement += format.WordSpacing * 1000;

        // Horizontally, Left = metric Left + previous Right + displacement, so a previous Right of
        // 600, Left 0 and displacement 500 give 1100; vertical mode stacks on the previous Top
        // instead.
        if (format.Font.IsVerticalWritingMode)
            rect = new PdfRect(
                rect.Left,
                rect.Bottom + previousBounds.Top + displacement,
                rect.Width, rect.Height);
        else
            rect = new PdfRect(
                rect.Left + previousBounds.Right + displacement,
                rect.Bottom,
                rect.Width, rect.Height);

        return rect;
    }

    public override string ToString() => TextValue;
}
