/// <summary>
/// Mutable set of text layout and drawing settings tied to a required FontFace. One constructor
/// sets defaults; the other copies another instance through the setters, so the setter checks run
/// again. Every setter stores its value directly, and only SetFontFace, SetDpi and SetScale pass it
/// to a Guard check first.
/// </summary>
internal class TextStyle2
{
    private FontFace fontFace;

    private System.Collections.Generic.IReadOnlyList<TextRun2> runs;

    private float wrapWidth;

    private BrushSpec2 brush;

    private float dpi;

    private float scale;

    private System.Numerics.Vector2 offset;

    private float lineHeight;

    private ShaperSpec shaper;

    private GradientSpec gradient;

    private OutlineSpec outline;

    private DecorationSpec decoration;

    private VerticalAlignment2 spacing;

    private TextDirection3 effects;

    private ClippingSpec clipping;

    private TextAlignMode alignMode;

    private ColrFormat colrFormat;

    private System.Collections.Generic.IReadOnlyList<FourCharTag> fallbackFaces;

    private System.Collections.Generic.IReadOnlyList<FourCharTag> secondaryFaces;

    private System.Collections.Generic.IReadOnlyList<VariationAxis> variations;

    /// <summary>
    /// Wrap width and line height start at -1 rather than 0; the list fields start as empty arrays
    /// rather than null, which the copy constructor needs.
    /// </summary>
    public TextStyle2(FontFace typeface)
    {
        SetFontFace(typeface);

        runs = System.Array.Empty<TextRun2>();
        wrapWidth = -1;
        dpi = 72f;
        brush = null;
        scale = 1;

        offset = System.Numerics.Vector2.Zero;
        lineHeight = -1;
        shaper = null;
        gradient = null;
        outline = null;
        decoration = null;
        spacing = null;
        effects = null;
        clipping = null;

        alignMode = TextAlignMode.Auto;
        colrFormat = ColrFormat.MicrosoftColrFormat;

        fallbackFaces = System.Array.Empty<FourCharTag>();
        secondaryFaces = System.Array.Empty<FourCharTag>();
        variations = System.Array.Empty<VariationAxis>();
    }

    /// <summary>
    /// Runs, fallback faces, secondary faces and variations are copied into new lists, so edits to
    /// the source's lists don't reach the copy, while brush, shaper and the other spec objects stay
    /// shared. A source list set to null makes the List constructor throw ArgumentNullException.
    /// </summary>
    public TextStyle2(TextStyle2 source)
    {
        SetFontFace(source.GetFontFace());

        SetRuns(new System.Collections.Generic.List<TextRun2>(source.GetRuns()));
        SetWrapWidth(source.GetWrapWidth());
        SetBrush(source.GetBrush());
        SetDpi(source.GetDpi());
        SetScale(source.GetScale());

        SetOffset(source.GetOffset());
        SetLineHeight(source.GetLineHeight());

        SetShaper(source.GetShaper());
        SetAlignMode(source.GetAlignMode());
        SetGradient(source.GetGradient());
        SetOutline(source.GetOutline());
        SetDecoration(source.GetDecoration());
        SetSpacing(source.GetSpacing());
        SetEffects(source.GetEffects());
        SetClipping(source.GetClipping());
        SetColrFormat(source.GetColrFormat());

        SetFallbackFaces(new System.Collections.Generic.List<FourCharTag>(source.GetFallbackFaces()));
        SetSecondaryFaces(new System.Collections.Generic.List<FourCharTag>(source.GetSecondaryFaces()));
        SetVariations(new System.Collections.Generic.List<VariationAxis>(source.GetVariations()));
    }

    public FontFace GetFontFace() => fontFace;

    public void SetFontFace(FontFace value)
    {
        // The face goes through Guard.NotNull before it is stored.
        Guard.NotNull<FontFace>(value, StringTable.GetLabel(-535593355));
        fontFace = value;
    }

    public System.Collections.Generic.IReadOnlyList<TextRun2> GetRuns() => runs;

    /// <summary>
    /// Keeps the caller's list instead of copying it, so later edits to that list show through;
    /// null is not checked here.
    /// </summary>
    public void SetRuns(System.Collections.Generic.IReadOnlyList<TextRun2> value) => runs = value;

    public float GetDpi() => dpi;

    public void SetDpi(float value)
    {
        Guard.rqe(value, 0, StringTable.GetLabel(-535593376));

        dpi = value;
    }

    public float GetWrapWidth() => wrapWidth;

    public void SetWrapWidth(float value) => wrapWidth = value;

    public BrushSpec2 GetBrush() => brush;

    public void SetBrush(BrushSpec2 value) => brush = value;

    public float GetScale() => scale;

    public void SetScale(float value)
    {
        // Guard.IsTrue receives value != 0, so zero is the only scale it can reject; negative
        // scales pass.
        Guard.IsTrue(value != 0, StringTable.GetLabel(-535592550), StringTable.GetLabel(-535592564));

        scale = value;
    }

    public System.Numerics.Vector2 GetOffset() => offset;

    public void SetOffset(System.Numerics.Vector2 value) => offset = value;

    public float GetLineHeight() => lineHeight;

    public void SetLineHeight(float value) => lineHeight = value;

    public ShaperSpec GetShaper() => shaper;

    public void SetShaper(ShaperSpec value) => shaper = value;

    public TextAlignMode GetAlignMode() => alignMode;

    public void SetAlignMode(TextAlignMode value) => alignMode = value;

    public GradientSpec GetGradient() => gradient;

    public void SetGradient(GradientSpec value) => gradient = value;

    public OutlineSpec GetOutline() => outline;

    public void SetOutline(OutlineSpec value) => outline = value;

    public DecorationSpec GetDecoration() => decoration;

    public void SetDecoration(DecorationSpec value) => decoration = value;

    public VerticalAlignment2 GetSpacing() => spacing;

    public void SetSpacing(VerticalAlignment2 value) => spacing = value;

    public TextDirection3 GetEffects() => effects;

    public void SetEffects(TextDirection3 value) => effects = value;

    public ClippingSpec GetClipping() => clipping;

    public void SetClipping(ClippingSpec value) => clipping = value;

    public ColrFormat GetColrFormat() => colrFormat;

    public void SetColrFormat(ColrFormat value) => colrFormat = value;

    public System.Collections.Generic.IReadOnlyList<FourCharTag> GetFallbackFaces() => fallbackFaces;
    /// <summary>
    /// Like SetRuns, these list setters keep the caller's list; only the copy constructor makes
    /// fresh lists.
    /// </summary>
    public void SetFallbackFaces(System.Collections.Generic.IReadOnlyList<FourCharTag> value) => fallbackFaces = value;

    public System.Collections.Generic.IReadOnlyList<FourCharTag> GetSecondaryFaces() => secondaryFaces;
    public void SetSecondaryFaces(System.Collections.Generic.IReadOnlyList<FourCharTag> value) => secondaryFaces = value;

    public System.Collections.Generic.IReadOnlyList<VariationAxis> GetVariations() => variations;
    public void SetVariations(System.Collections.Generic.IReadOnlyList<VariationAxis> value) => variations = value;
}
