/// <summary>
/// Immutable holder of a base value with an optional minimum and maximum. It only stores and
/// returns them and never checks that the base lies between them.
/// </summary>
internal sealed class DimensionSet
{
    private readonly double baseValue;
    private readonly double? minValue;
    private readonly double? maxValue;

    internal DimensionSet(double baseValue, double? minValue, double? maxValue)
    {
        this.baseValue = baseValue;
        this.minValue = minValue;
        this.maxValue = maxValue;
    }

    public double GetBaseValue()
    {
        return this.baseValue;
    }
    
    public double? GetMinValue()
    {
        return this.minValue;
    }

    public double? GetMaxValue()
    {
        return this.maxValue;
    }
}
