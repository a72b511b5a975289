/*
 * Mutable holder of text drawing settings, with plain getters and setters that store values
 * without checks.
 */
using GemBox.Document;

internal sealed class TextStyle2
{
    private bool enabled, smooth, underline, strikethrough;
    private double opacity, spacing;
    private BorderPair offset;
    private AnchorLayer cap;
    private LayoutWidth join;
    private HorizontalAlignmentKind alignment;
    private ColorValue2 brush;

    public TextStyle2()
    {
        SetEnabled(true);
        SetOpacity(0.0);
        SetOffset(new BorderPair());
        SetCap(AnchorLayer.soy);
        SetSmooth(true);
        SetJoin(LayoutWidth.bvrl);
        SetAlignment(HorizontalAlignmentKind.Left);
        SetBrush(ColorValue2.ayjw);
    }

    public bool GetEnabled() => enabled;

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public double GetOpacity() => opacity;

    public void SetOpacity(double value)
    {
        opacity = value;
    }

    public BorderPair GetOffset() => offset;

    public void SetOffset(BorderPair value)
    {
        offset = value;
    }

    public AnchorLayer GetCap() => cap;

    public void SetCap(AnchorLayer value)
    {
        cap = value;
    }

    public bool GetSmooth() => smooth;

    public void SetSmooth(bool value)
    {
        smooth = value;
    }

    public LayoutWidth GetJoin() => join;

    public void SetJoin(LayoutWidth value)
    {
        join = value;
    }

    public HorizontalAlignmentKind GetAlignment() => alignment;

    public void SetAlignment(HorizontalAlignmentKind value)
    {
        alignment = value;
    }

    public double GetSpacing() => spacing;

    public void SetSpacing(double value)
    {
        spacing = value;
    }

    public ColorValue2 GetBrush() => brush;

    public void SetBrush(ColorValue2 value)
    {
        brush = value;
    }

    public bool GetUnderline() => underline;

    public void SetUnderline(bool value)
    {
        underline = value;
    }

    public bool GetStrikethrough() => strikethrough;

    public void SetStrikethrough(bool value)
    {
        strikethrough = value;
    }
}
