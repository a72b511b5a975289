namespace External.Svg;

/// <summary>
/// Interface for boundable
/// </summary>
internal interface ISvgBoundable
{
    /// <summary>
    /// Position for the boundable
    /// </summary>
    System.Numerics.Vector2 Location { get; }

    /// <summary>
    /// Size of the boundable
    /// </summary>
    SizeD Size { get; }

    /// <summary>
    /// Bounds on the canvas.
    /// </summary>
    Bounds Bounds { get; }
}
