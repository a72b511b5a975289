/*
 * Pairs a weight with a ColorFormat2 item and compares them as a value: weights through
 * Comparisons.bbtp and items through EqualsSafe, with Equals(object) accepting only boxed
 * WeightedValue. The hash combines the weight's hash code with the item's safe hash code.
 */
using System;

internal struct WeightedValue :
    IEquatable<WeightedValue>
{
    private readonly double weight;
    private readonly ColorFormat2 item;

    public WeightedValue(double weight, ColorFormat2 item)
    {
        this.weight = weight;
        this.item = item;
    }

    public readonly double Weight() => this.weight;

    public readonly ColorFormat2 Item() => this.item;

    public bool Equals(WeightedValue other) =>
        Comparisons.bbtp(this.Weight(), other.Weight()) &&
        EqualityExtensions.EqualsSafe<ColorFormat2>(this.Item(), other.Item());

    public override bool Equals(object obj) =>
        obj is WeightedValue other && this.Equals(other);

    public override int GetHashCode() =>
        HashCode.Combine(this.Weight().GetHashCode(), EqualityExtensions.GetSafeHashCode<ColorFormat2>(this.Item()));
}
