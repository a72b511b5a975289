/*
 * Holds the text state (character and word spacing, horizontal scaling, leading, font and size,
 * rendering mode, rise and knockout) plus a mask of which settings were assigned. It derives text
 * metrics from these: a displacement factor, an estimated space width and a text matrix. Sealed
 * instances create a displacement calculator once and keep it. Unsealed ones ask an optional
 * PdfFormatDataCache for a matching entry, or build a throwaway calculator. Clone drops the cached
 * calculator from unsealed copies so they start without one.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Content.Text.Calculators;

namespace GemBox.Pdf.Content;

internal sealed class PdfTextFormatData : PdfFormatData<PdfTextFormatData>
{
    /// <summary>
    /// Font and Size share the Font bit.
    /// </summary>
    [Flags]
    internal enum Entries
    {
        None = 0,
        CharacterSpacing = 1 << 0,
        WordSpacing = 1 << 1,
        HorizontalScaling = 1 << 2,
        Leading = 1 << 3,
        Font = 1 << 4,
        RenderingMode = 1 << 5,
        Rise = 1 << 6,
        Knockout = 1 << 7
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double characterSpacing;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double wordSpacing;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double horizontalScaling;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double leading;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double size;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double rise;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfBasicFont font;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfRenderingMode renderingMode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool knockout;

    private Entries entries = Entries.None;

    /// <summary>
    /// Filled lazily, and only while sealed.
    /// </summary>
    private PdfDisplacementCalculator cachedDisplacementCalculator;

    //returns existing or newly created calculator
    internal PdfDisplacementCalculator GetOrCreateDisplacementCalculator(PdfFormatDataCache formatCache = null)
    {
        // A sealed instance builds the calculator once with ??= and then reuses it.
        if (IsSealed)
        {
            cachedDisplacementCalculator ??= PdfDisplacementCalculator.Create(this, true);
            return cachedDisplacementCalculator;
        }

        // An unsealed instance takes the calculator of the matching cache entry instead of storing
        // one itself.
        if (formatCache != null)
            return formatCache.GetOrAdd(this).GetOrCreateDisplacementCalculator();

        // Without a cache, each call creates a new calculator that is not kept.
        return PdfDisplacementCalculator.Create(this, true);
    }

    /// <summary>
    /// Default text state: no font and a NaN size (no font selected), scaling 1, zero spacing,
    /// leading and rise, Fill rendering and knockout on. The mask is None.
    /// </summary>
    public static readonly PdfTextFormatData Initial = new()
    {
        characterSpacing = 0,
        wordSpacing = 0,
        horizontalScaling = 1,
        leading = 0,
        font = null,
        size = double.NaN,
        renderingMode = PdfRenderingMode.Fill,
        rise = 0,
        knockout = true,
        entries = Entries.None,
        IsSealed = true
    };

    private PdfTextFormatData()
    {
    }

    protected override PdfContentFormatTypes FormatTypes => PdfContentFormatTypes.Text;

    public double CharacterSpacing
    {
        get => characterSpacing;

        set
        {
            Set(ref characterSpacing, value);
            entries |= Entries.CharacterSpacing;
        }
    }

    public double WordSpacing
    {
        get => wordSpacing;

        set
        {
            Set(ref wordSpacing, value);
            entries |= Entries.WordSpacing;
        }
    }

    public double HorizontalScaling
    {
        get => horizontalScaling;

        set
        {
            Set(ref horizontalScaling, value);
            entries |= Entries.HorizontalScaling;
        }
    }

    public double Leading
    {
        get => leading;

        set
        {
            Set(ref leading, value);
            entries |= Entries.Leading;
        }
    }

    public PdfBasicFont Font
    {
        get => font;

        set
        {
            Set(ref font, value);
            entries |= Entries.Font;
        }
    }

    public double Size
    {
        get => size;

        set
        {
            Set(ref size, value);
            entries |= Entries.Font;
        }
    }

    public PdfRenderingMode RenderingMode
    {
        get => renderingMode;

        set
        {
            Set(ref renderingMode, value);
            entries |= Entries.RenderingMode;
        }
    }

    public double Rise
    {
        get => rise;

        set
        {
            Set(ref rise, value);
            entries |= Entries.Rise;
        }
    }

    public bool Knockout
    {
        get => knockout;

        set
        {
            Set(ref knockout, value);
            entries |= Entries.Knockout;
        }
    }

    public PdfBasicFont GetFont(out double size)
    {
        size = this.size;
        return font;
    }

    /// <summary>
    /// A NaN size yields NaN. Otherwise the factor is 0.001 × size, times horizontal scaling unless
    /// the font writes vertically. For example, size 12 with scaling 0.9 gives 0.0108. A non-NaN
    /// size needs a non-null font here.
    /// </summary>
    private double GetDisplacementFactor(double size)
    {
        if (double.IsNaN(size))
            return double.NaN;

        var factor = 0.001 * size;

        if (font.IsVerticalWritingMode == false)
            factor *= horizontalScaling;

        return factor;
    }

    public double DisplacementFactor => GetDisplacementFactor(size);

    private double GetSpaceDisplacement(double size)
    {
        // When the font or its value is null, 225 is used, and the sign is dropped. For example,
        // 250 at size 10 with scaling 1 gives 250 × 0.01 × 0.95 = 2.375.
        var displacement = Math.Abs(font?.SpaceDisplacement ?? 225);

        return displacement * GetDisplacementFactor(size) * 0.95; //It's usually correct to multiply by 0.95 because not all fonts have good space displacement
    }

    public double SpaceDisplacement => GetSpaceDisplacement(size);

    /// <summary>
    /// When both text factors from the transform are nonzero, cy / sy stands in for the size; for
    /// example, cy 24 and sy 2 give an effective size of 12. Otherwise the stored size is used.
    /// </summary>
    public double GetSpaceDisplacement(ref PdfMatrix transform)
    {
        transform.CalculateTextFactors(out var sy, out var cy);

        if (sy != 0 && cy != 0)
            return GetSpaceDisplacement(cy / sy);

        return GetSpaceDisplacement(size);
    }

    /// <summary>
    /// Scales x by size × scaling and y by size, then shifts y by rise; size 10, scaling 0.5 and
    /// rise 3 give (5, 0, 0, 10, 0, 3).
    /// </summary>
    public PdfMatrix Transform => new(size * horizontalScaling, 0, 0, size, 0, rise);

    public bool IsSet(Entries entry) => (entries & entry) != Entries.None;

    public bool IsNotSet(Entries entry) => (entries & entry) == Entries.None;

    public void Set(Entries entry) => Set(ref entries, entries | entry);

    /// <summary>
    /// The font is compared by reference and two NaN sizes count as equal. The cached calculator
    /// takes no part in equality.
    /// </summary>
    protected override bool EqualsData(PdfTextFormatData other)
    {
        return (knockout == other.knockout) &&
            (renderingMode == other.renderingMode) &&
            (entries == other.entries) &&
            ReferenceEquals(font, other.font) &&
            (PdfDoubleComparer.Default.Equals(characterSpacing, other.characterSpacing)) &&
            (PdfDoubleComparer.Default.Equals(wordSpacing, other.wordSpacing)) &&
            (PdfDoubleComparer.Default.Equals(horizontalScaling, other.horizontalScaling)) &&
            (PdfDoubleComparer.Default.Equals(leading, other.leading)) &&
            (PdfDoubleComparer.Default.Equals(rise, other.rise)) &&
            ((double.IsNaN(size) ? double.IsNaN(other.size) : PdfDoubleComparer.Default.Equals(size, other.size)));
    }

    protected override void AddHashCodes(ref HashCode hashCode)
    {
        hashCode.Add(PdfDoubleComparer.Default.GetHashCode(characterSpacing));
        hashCode.Add(PdfDoubleComparer.Default.GetHashCode(wordSpacing));
        hashCode.Add(PdfDoubleComparer.Default.GetHashCode(horizontalScaling));
        hashCode.Add(PdfDoubleComparer.Default.GetHashCode(leading));
        hashCode.Add(font?.GetHashCode() ?? 0);
        // A NaN size hashes to 0, matching the NaN-equals-NaN rule in EqualsData.
        hashCode.Add(double.IsNaN(size) ? 0 : PdfDoubleComparer.Default.GetHashCode(size));
        hashCode.Add(renderingMode.GetHashCode());
        hashCode.Add(PdfDoubleComparer.Default.GetHashCode(rise));
        hashCode.Add(knockout.GetHashCode());
        hashCode.Add(entries.GetHashCode());
    }

    /// <summary>
    /// Runs the base clone first; an unsealed copy then has its cached calculator cleared.
    /// </summary>
    public override PdfTextFormatData Clone(PdfCloneContext context)
    {
        var that = base.Clone(context);

        if (that.IsSealed == false)
            that.cachedDisplacementCalculator = null;

        return that;
    }

    /// <summary>
    /// The font is cloned through the context only when a context is given; a null font stays null.
    /// </summary>
    protected override void CloneDeepMembers(PdfCloneContext context)
    {
        if (context != null)
            font = font?.Clone(context);
    }
}
