/*
 * Record key wrapping a non-null uint array under ValueKind.UInt32Array. Equality compares
 * contents instead of array references, and the hash folds every element, so equal keys hash
 * alike.
 */
using System.Diagnostics;

internal sealed record UInt32ArrayValue : BaseKey {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint[] values;

    public UInt32ArrayValue(uint[] a) : this(a, DateTimeSource.Unknown) {
    }

    public UInt32ArrayValue(uint[] a, DateTimeSource b) : base(ValueKind.UInt32Array, b) {
        values = a ?? throw new ArgumentNullException(StringResources.GetString(1104303345));
    }

    public uint[] GetValues() {
        return values;
    }

    public bool Equals(UInt32ArrayValue a) {
        if (a is null) {
            return false;
        }

        if (ReferenceEquals(this, a)) {
            return true;
        }

        // SequenceEqual checks length and each element in order, so two distinct arrays {1, 2} and
        // {1, 2} are equal, but {1, 2} and {2, 1} are not.
        return base.Equals(a) && GetValues().AsSpan().SequenceEqual(a.GetValues());
    }

    public override int GetHashCode() {
        var hash = new HashCode();
        hash.Add(amcu());

        // Every element is added in order; an empty array hashes only amcu().
        foreach (var value in GetValues()) {
            hash.Add(value);
        }

        return hash.ToHashCode();
    }
}
