#nullable enable

/// <summary>Represents a point with unsigned 16-bit coordinates.</summary>
internal sealed class WmfPoint
{

    /// <summary>
    /// Unsigned 16-bit coordinates, so values run from 0 to 65535.
    /// </summary>
    private readonly ushort x;

    private readonly ushort y;

    /// <summary>
    /// Initializes a new instance of the <see cref="WmfPoint"/> with the given coordinates.
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public WmfPoint(
        ushort x,
        ushort y
    ) {

        this.x = x;
        this.y = y;

    }

    /// <summary>The x coordinate.</summary>
    public ushort X() => this.x;

    /// <summary>The y coordinate.</summary>
    public ushort Y() => this.y;

}
