/*
 * Holds two PivotFieldSelection values in a fixed order, and Combine merges the first into the
 * second through Merge. Equality requires the same runtime type and equal parts position by
 * position, so swapping the parts generally breaks equality. The hash code combines the hashes of
 * both parts.
 */
using System;

internal sealed class ValuePair {
    private readonly PivotFieldSelection first;
    private readonly PivotFieldSelection second;

    public ValuePair(PivotFieldSelection first, PivotFieldSelection second) {
        this.first = first;
        this.second = second;
    }

    public PivotFieldSelection First() => first;

    public PivotFieldSelection Second() => second;

    public PivotFieldSelection Combine() => First().Merge(Second());

    protected bool EqualsPair(ValuePair other) {
        if (Object.Equals(First(), other.First()))
            return Object.Equals(Second(), other.Second());

        return false;
    }

    public override bool Equals(object obj) {
        if (obj == null)
            return false;

        if ((object)this == obj)
            return true;

        return obj.GetType() == GetType() && EqualsPair((ValuePair)obj);
    }

    public override int GetHashCode() => HashBuilder.Combine(HashCodeExtensions.SafeHashCode(First()), HashCodeExtensions.SafeHashCode(Second()));
}
