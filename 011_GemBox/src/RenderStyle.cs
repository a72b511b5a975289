/// <summary>
/// A mutable holder for rendering style settings, each exposed through a plain get/set pair.
/// Setters accept any value without validation, so opacity and spacing can take any double.
/// </summary>
internal sealed class RenderStyle {
    private bool visible;
    private double opacity;
    private CellBorders fill;
    private GridMetrics lineJoin;
    private bool smooth;
    private AlignmentKind anchor;
    private TextAlignment2 alignment;
    private double spacing;
    private BackgroundType wrap;
    private bool locked;
    private bool hidden;
    /// <summary>
    /// Sets defaults through the setters: visible and smooth are true, opacity is 0, fill is a new
    /// CellBorders, and anchor, alignment, line join and wrap get fixed enum values. Spacing,
    /// locked and hidden are never set here, so they start at 0, false and false.
    /// </summary>
    public RenderStyle() {
        SetVisible(true);
        SetOpacity(0d);
        SetFill(new CellBorders());
        SetLineJoin(GridMetrics.axdw);
        SetSmooth(true);
        SetAnchor(AlignmentKind.tdh);
        SetAlignment(TextAlignment2.Left);
        SetWrap(BackgroundType.zkv);
    }
    public bool GetVisible() {
        return visible;
    }
    public void SetVisible(bool value) {
        visible = value;
    }
    public double GetOpacity() {
        return opacity;
    }
    public void SetOpacity(double value) {
        opacity = value;
    }
    public CellBorders GetFill() {
        return fill;
    }
    /// <summary>
    /// Stores the reference as given. A CellBorders shared between two styles is changed for both
    /// when it is mutated through either one.
    /// </summary>
    public void SetFill(CellBorders value) {
        fill = value;
    }
    public GridMetrics GetLineJoin() {
        return lineJoin;
    }
    public void SetLineJoin(GridMetrics value) {
        lineJoin = value;
    }
    public bool GetSmooth() {
        return smooth;
    }
    public void SetSmooth(bool value) {
        smooth = value;
    }
    public AlignmentKind GetAnchor() {
        return anchor;
    }
    public void SetAnchor(AlignmentKind value) {
        anchor = value;
    }
    public TextAlignment2 GetAlignment() {
        return alignment;
    }
    public void SetAlignment(TextAlignment2 value) {
        alignment = value;
    }
    public double GetSpacing() {
        return spacing;
    }
    public void SetSpacing(double value) {
        spacing = value;
    }
    public BackgroundType GetWrap() {
        return wrap;
    }
    public void SetWrap(BackgroundType value) {
        wrap = value;
    }
    public bool GetLocked() {
        return locked;
    }
    public void SetLocked(bool value) {
        locked = value;
    }
    public bool GetHidden() {
        return hidden;
    }
    public void SetHidden(bool value) {
        hidden = value;
    }
}
