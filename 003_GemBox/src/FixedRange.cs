/// <summary>
/// Range from first to last under the default cell limits; equality uses the base range comparison.
/// </summary>
internal sealed class FixedRange : RangeBase, System.IEquatable<FixedRange>
{
    public FixedRange(int first, int last) : base(CellLimits.Default, first, last)
    {
    }

    public bool Equals(FixedRange other)
    {
        return base.Equals(other);
    }
}
