/*
 * Holds layout settings as plain state with getters and setters: a GraphicsState3 data source,
 * horizontal and vertical scale, a repeat count, an enabled flag and a CellBorderEditor target. No
 * setter checks its input. ResolveTarget gives the base StyleBase2 the same target object that
 * GetTarget returns.
 */
using System.Diagnostics;

internal sealed class LayoutParameters : StyleBase2 {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CellBorderEditor target;

    private GraphicsState3 dataSource;

    private double scaleX;

    private double scaleY;

    private int repeatCount;

    private bool enabled;

    public LayoutParameters() {
    }

    public GraphicsState3 DataSource {
        get {
            return dataSource;
        }
        set {
            dataSource = value;
        }
    }

    public double GetScaleX() {
        return scaleX;
    }

    public void SetScaleX(double value) {
        scaleX = value;
    }

    public double GetScaleY() {
        return scaleY;
    }

    public void SetScaleY(double value) {
        scaleY = value;
    }

    public int GetRepeatCount() {
        return repeatCount;
    }

    public void SetRepeatCount(int value) {
        repeatCount = value;
    }

    public bool IsEnabled() {
        return enabled;
    }

    public void SetEnabled(bool value) {
        enabled = value;
    }

    public CellBorderEditor GetTarget() {
        return target;
    }

    /// <summary>
    /// Overriding this links the base class to the border editor set by SetTarget. Until SetTarget
    /// is called it returns null.
    /// </summary>
    private protected override ItemCollectionBase2 ResolveTarget() {
        return target;
    }

    internal void SetTarget(CellBorderEditor value) {
        target = value;
    }
}
