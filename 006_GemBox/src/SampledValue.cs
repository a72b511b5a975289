/// <summary>
/// Immutable pairing of a double with a Point2D location. Both are set once by the constructor and
/// returned unchanged by GetValue and GetLocation.
/// </summary>
internal struct SampledValue
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double value;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Point2D location;

    public SampledValue(double value, Point2D location)
    {
        this.value = value;
        this.location = location;
    }

    public readonly double GetValue()
    {
        return value;
    }

    public readonly Point2D GetLocation()
    {
        return location;
    }
}
