/*
 * Wraps a float array as a data value of kind U16Fixed16Array with an optional color space, which
 * defaults to Unknown. Equality requires the base value to match and the arrays to match element
 * by element, and the hash code is built from the same parts.
 */
using System;
using System.Diagnostics;
using System.Linq;

internal sealed class Fixed16ArrayValue : DataBase, IEquatable<Fixed16ArrayValue> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float[] values;

    public Fixed16ArrayValue(float[] values)
        : this(
            values,
            ColorSpaceKind2.Unknown) {
    }

    public Fixed16ArrayValue(
        float[] values,
        ColorSpaceKind2 colorSpace)
        : base(
            DataKind.U16Fixed16Array,
            colorSpace) {
        // A null array is rejected at construction, so GetValues, Equals and GetHashCode never see
        // null.
        this.values = values ?? throw new ArgumentNullException(
            StringTable.bvwc(-1060754413)
        );
    }

    public float[] GetValues() {
        // The stored array itself is returned, so a caller that changes it also changes this
        // value's equality and hash.
        return values;
    }

    public override bool Equals(DataBase other) {
        // Any other DataBase subtype turns into null through the as-cast and compares unequal.
        return Equals(other as Fixed16ArrayValue);
    }

    public bool Equals(Fixed16ArrayValue other) {
        if (other is null) {
            return false;
        }
        if (ReferenceEquals(this, other)) {
            return true;
        }

        // Equality compares the values element by element, and the hash uses the same
        // values, so equal instances hash alike.
        return base.Equals(other) && GetValues().AsSpan().SequenceEqual(other.GetValues());
    }

    public override bool Equals(object obj) {
        return Equals(obj as Fixed16ArrayValue);
    }

    public override int GetHashCode() {
        var hash = new HashCode();
        // The hash starts from the base value given by bbzg() and then mixes each element in
        // order, so {1, 2} and {2, 1} usually hash differently.
        hash.Add(bbzg());
        foreach (var value in GetValues()) {
            hash.Add(value);
        }
        return hash.ToHashCode();
    }
}
