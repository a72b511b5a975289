/// <summary>
/// A mutable value type bundling one drawing state: a point buffer, a brush, an opacity byte (0 to
/// 255), a line style, a clip path and a visibility flag, each behind a plain getter and setter.
/// Because it is a struct, an assigned or by-value copy changes independently, so a setter affects
/// only the copy it is called on. The getters are marked readonly, so calling them on a readonly
/// instance makes no defensive copy. SetClipPath is internal, while the other setters are public.
/// </summary>
internal struct GraphicsState2 {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ImageBuffer<float> points;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Brush3 brush;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte opacity;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private LineStyle lineStyle;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Fill clipPath;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isVisible;
    public readonly ImageBuffer<float> GetPoints() {
        return points;
    }
    public void SetPoints(ImageBuffer<float> value) {
        points = value;
    }
    public readonly Brush3 GetBrush() {
        return brush;
    }
    public void SetBrush(Brush3 value) {
        brush = value;
    }
    public readonly byte GetOpacity() {
        return opacity;
    }
    public void SetOpacity(byte value) {
        opacity = value;
    }
    public readonly LineStyle GetLineStyle() {
        return lineStyle;
    }
    public void SetLineStyle(LineStyle value) {
        lineStyle = value;
    }
    public readonly Fill GetClipPath() {
        return clipPath;
    }
    internal void SetClipPath(Fill value) {
        clipPath = value;
    }
    public readonly bool GetIsVisible() {
        return isVisible;
    }
    public void SetIsVisible(bool value) {
        isVisible = value;
    }
}
