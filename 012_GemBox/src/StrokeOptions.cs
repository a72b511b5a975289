/*
 * Holds the settings for drawing a stroke: the source it is painted with, a non-negative width, a
 * transform, an optional dash pattern and start and end caps. The shorter constructors fill in
 * Color3.Default, no dash pattern and an identity transform. Every constructor sets the start cap
 * to LineJoinStyle.Square and the end cap to LineCap.Butt, and either can be changed later through
 * its setter.
 */
using System.Diagnostics;
using System.Numerics;

internal struct StrokeOptions
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly EquatableBase source;

    /// <summary>
    /// The thickness of the stroke.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float width;

    /// <summary>
    /// The matrix to apply before scanning.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Matrix3x2 transform;

    /// <summary>
    /// The array of values representing the lengths in a repeating dash pattern.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float[] dashPattern;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LineJoinStyle startCap;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LineCap endCap;

    public StrokeOptions(float width)
        : this(Color3.Default, width)
    {
    }

    public StrokeOptions(Color3 color, float width)
        : this(color, width, (float[])null)
    {
    }

    /// <summary>
    /// The color is wrapped in an ExtentMeasure, which becomes the source.
    /// </summary>
    public StrokeOptions(Color3 color, float width, float[] dashPattern)
        : this((EquatableBase)new ExtentMeasure(color), width, dashPattern)
    {
    }

    public StrokeOptions(EquatableBase source, float width, float[] dashPattern)
    {
        transform = Matrix3x2.Identity;
        // A negative width is rejected by the guard, while zero is allowed.
        Guard.MustBeGreaterThanOrEqualTo(width, 0f, StringResources.GetString(1104335484));
        this.source = source;
        this.width = width;
        // The dash array is kept by reference, so later changes to the caller's array show through
        // GetDashPattern; null means no pattern.
        this.dashPattern = dashPattern;
        SetStartCap(LineJoinStyle.Square);
        SetEndCap(LineCap.Butt);
    }

    public StrokeOptions(EquatableBase source, float width, Matrix3x2 transform, float[] dashPattern)
    {
        this.transform = Matrix3x2.Identity;
        Guard.MustBeGreaterThanOrEqualTo(width, 0f, StringResources.GetString(1104335484));
        this.source = source;
        this.width = width;
        // The identity set above is replaced by the given matrix.
        this.transform = transform;
        this.dashPattern = dashPattern;
        SetStartCap(LineJoinStyle.Square);
        SetEndCap(LineCap.Butt);
    }

    public readonly EquatableBase GetSource()
    {
        return source;
    }

    /// <summary>
    /// Gets the thickness of the stroke.
    /// </summary>
    public readonly float GetWidth()
    {
        return width;
    }

    /// <summary>
    /// Gets the matrix to apply before scanning.
    /// </summary>
    public readonly Matrix3x2 GetTransform()
    {
        return transform;
    }

    /// <summary>
    /// Gets the array of values representing the lengths in a repeating dash pattern.
    /// </summary>
    public readonly float[] GetDashPattern()
    {
        return dashPattern;
    }

    public readonly LineJoinStyle GetStartCap()
    {
        return startCap;
    }

    /// <summary>
    /// These setters change the struct itself, so calling them on a copy, such as a value returned
    /// from a method, leaves the original unchanged.
    /// </summary>
    public void SetStartCap(LineJoinStyle value)
    {
        startCap = value;
    }

    public readonly LineCap GetEndCap()
    {
        return endCap;
    }

    public void SetEndCap(LineCap value)
    {
        endCap = value;
    }
}
