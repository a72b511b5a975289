/*
 * Keeps an optional minimum, maximum and unit, and reads any unset value as 75. Clone copies the
 * nullable fields directly, so unset values stay unset.
 */
using System;
internal sealed class QualityOptions : ICopyable
{
    private int? minValue;
    private int? maxValue;
    private QualityUnit? unit;

    public QualityOptions() { }

    private QualityOptions(QualityOptions other)
    {
        SetUnit(other.GetUnit());

        minValue = other.minValue;
        maxValue = other.maxValue;
    }

    internal int GetMinValue() => minValue ?? 75;

    internal void SetMinValue(int value) => minValue = value;

    internal int GetMaxValue() => maxValue ?? 75;

    internal void SetMaxValue(int value) => maxValue = value;

    /// <summary>
    /// Only the minimum decides whether any value is used. Min 60 with max 90 gives 90, min 60
    /// alone gives 60, and max 90 alone gives 75.
    /// </summary>
    public int GetEffectiveValue() => minValue.HasValue
        ? maxValue.HasValue ? Math.Max(minValue.Value, maxValue.Value) : minValue.Value : 75;

    public void SetBoth(int value)
    {
        SetMinValue(value);
        SetMaxValue(value);
    }

    public QualityUnit? GetUnit() => unit;

    public void SetUnit(QualityUnit? value) => unit = value;

    public ICopyable Clone() => new QualityOptions(this);
}
