/// <summary>
/// Builds strokes: solid ones as MeasuredMargin and dashed ones as DashedStroke with one of four
/// fixed patterns. Every style has overloads for Color3 and EquatableBase colors. The solid ones
/// also come without a width.
/// </summary>
internal static class StrokeFactory {
    /// <summary>
    /// These arrays are passed by reference to each DashedStroke of their style and are not copied
    /// here, so they must stay unchanged.
    /// </summary>
    private static readonly float[] dashDotPattern = new float[]
    {
        3f,
        1f,
        1f,
        1f
    };

    private static readonly float[] dashDotDotPattern = new float[]
    {
        3f,
        1f,
        1f,
        1f,
        1f,
        1f
    };

    private static readonly float[] dotPattern = new float[]
    {
        1f,
        1f
    };

    private static readonly float[] dashPattern = new float[]
    {
        3f,
        1f
    };

    /// <summary>
    /// A shared zero-length pattern from Array.Empty, visible to the rest of the assembly.
    /// </summary>
    internal static readonly float[] emptyPattern = System.Array.Empty<float>();

    /// <summary>
    /// The overloads without a width leave the width to MeasuredMargin's constructor.
    /// </summary>
    public static MeasuredMargin CreateSolid(Color3 color) {
        return new MeasuredMargin(color);
    }

    public static MeasuredMargin CreateSolid(EquatableBase color) {
        return new MeasuredMargin(color);
    }

    public static MeasuredMargin CreateSolid(Color3 color, float width) {
        return new MeasuredMargin(color, width);
    }

    public static MeasuredMargin CreateSolid(EquatableBase color, float width) {
        return new MeasuredMargin(color, width);
    }

    /// <summary>
    /// The dashed overloads differ only in which pattern array they pass, and width is forwarded
    /// unchanged.
    /// </summary>
    public static DashedStroke CreateDash(Color3 color, float width) {
        return new DashedStroke(color, width, dashPattern);
    }

    public static DashedStroke CreateDash(EquatableBase color, float width) {
        return new DashedStroke(color, width, dashPattern);
    }

    public static DashedStroke CreateDot(Color3 color, float width) {
        return new DashedStroke(color, width, dotPattern);
    }

    public static DashedStroke CreateDot(EquatableBase color, float width) {
        return new DashedStroke(color, width, dotPattern);
    }

    public static DashedStroke CreateDashDot(Color3 color, float width) {
        return new DashedStroke(color, width, dashDotPattern);
    }

    public static DashedStroke CreateDashDot(EquatableBase color, float width) {
        return new DashedStroke(color, width, dashDotPattern);
    }

    public static DashedStroke CreateDashDotDot(Color3 color, float width) {
        return new DashedStroke(color, width, dashDotDotPattern);
    }

    public static DashedStroke CreateDashDotDot(EquatableBase color, float width) {
        return new DashedStroke(color, width, dashDotDotPattern);
    }
}
