/// <summary>
/// Immutable pair of doubles; both values are set once in the constructor and only read afterwards.
/// </summary>
internal sealed class ColumnSlot {
    private readonly double first;
    private readonly double second;
    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnSlot"/> class.
    /// </summary>
    public ColumnSlot(double first, double second) {
        this.first = first;
        this.second = second;
    }
    /// <summary>
    /// Gets the first value.
    /// </summary>
    public double First() {
        return first;
    }
    /// <summary>
    /// Gets the second value.
    /// </summary>
    public double Second() {
        return second;
    }
}
