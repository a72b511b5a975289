/*
 * Describes how a path is stroked: brush, width, transform and optional dash array, all fixed at
 * construction, plus a line cap and a dash cap that can be changed afterwards. Shorter
 * constructors fill in IValue.bmmj as the brush, a null dash array, and wrap an IValue in a
 * ValueSourceAdapter. Every constructor checks the width with Guard.shc, starts from the identity
 * transform unless one is given, and sets the line cap to Square and the dash cap to Butt.
 */
using System.Diagnostics;

internal struct StrokeStyle {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly EquatableBase brush;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Matrix3x2 transform;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float[] dashArray;

    public StrokeStyle(float width)
        : this(
            IValue.bmmj,
            width) {
    }

    public StrokeStyle(
        IValue value,
        float width)
        : this(
            value,
            width,
            null) {
    }

    public StrokeStyle(
        IValue value,
        float width,
        float[] dashArray)
        : this(
            (EquatableBase)new ValueSourceAdapter(value),
            width,
            dashArray) {
    }

    public StrokeStyle(
        EquatableBase brush,
        float width,
        float[] dashArray) {
        transform = System.Numerics.Matrix3x2.Identity;
        // Width is checked against 0 before any field that depends on it is stored.
        Guard.shc(
            width,
            0f,
            StringTable.bvwc(-1060720849)
        );

        this.brush = brush;
        this.width = width;
        this.dashArray = dashArray;

        // These defaults apply to every constructor, so a fresh style always starts with Square
        // and Butt.
        SetLineCap(BlendMode5.Square);
        SetDashCap(LineJoinStyle2.Butt);
    }

    public StrokeStyle(
        EquatableBase brush,
        float width,
        System.Numerics.Matrix3x2 transform,
        float[] dashArray) {
        this.transform = System.Numerics.Matrix3x2.Identity;
        Guard.shc(
            width,
            0f,
            StringTable.bvwc(-1060720849)
        );

        this.brush = brush;
        this.width = width;
        // The transform given by the caller replaces the identity set at the start of this
        // constructor.
        this.transform = transform;
        this.dashArray = dashArray;

        SetLineCap(BlendMode5.Square);
        SetDashCap(LineJoinStyle2.Butt);
    }

    public readonly EquatableBase GetBrush() {
        return brush;
    }

    public readonly float GetWidth() {
        return width;
    }

    public readonly System.Numerics.Matrix3x2 GetTransform() {
        return transform;
    }

    public readonly float[] GetDashArray() {
        // Returns the stored array itself, which may be null when no dashes were given.
        return dashArray;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BlendMode5 lineCap;

    public readonly BlendMode5 GetLineCap() {
        return lineCap;
    }

    /// <summary>
    /// As this is a struct, setting a cap on a copy, such as a value returned from a method, leaves
    /// the original unchanged.
    /// </summary>
    public void SetLineCap(BlendMode5 value) {
        lineCap = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LineJoinStyle2 dashCap;

    public readonly LineJoinStyle2 GetDashCap() {
        return dashCap;
    }

    public void SetDashCap(LineJoinStyle2 value) {
        dashCap = value;
    }
}
