/*
 * Holds an array of float values for a fixed-point array tag and compares and hashes them by
 * content, together with the base comparison and the tag kind.
 */
using System;
using System.Diagnostics;
using System.Linq;

/// <summary>
/// <para>Tag holding array of unsigned 16.16 fixed values.</para>
/// <para>See <strong>10.25 u16Fixed16ArrayType</strong> in the ICC spec.</para>
/// </summary>
internal sealed class Fixed16ArrayTag : ColorSpaceBase, IEquatable<Fixed16ArrayTag> {

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float[] fixedValues;

    public Fixed16ArrayTag(float[] fixedValues) : this(fixedValues, ColorProfileKind.Unknown) {
    }

    public Fixed16ArrayTag(float[] fixedValues, ColorProfileKind kind) : base(ArrayKind.U16Fixed16Array, kind) {
        // Null is refused with ArgumentNullException; an empty array is allowed and then equals
        // only other empty tags that pass the base comparison.
        this.fixedValues = fixedValues ?? throw new ArgumentNullException(StringTable.GetLabel(-535575424));
    }

    // ------------------------------------------------------------------------------------------ //
    // ------------------------------------- PUBLIC METHODS ------------------------------------- //
    // ------------------------------------------------------------------------------------------ //

    public float[] GetFixedValues() {
        // The array itself is returned, so element changes by a caller alter this tag's equality
        // and hash.
        return fixedValues;
    }

    public override bool Equals(ColorSpaceBase other) {
        return other is Fixed16ArrayTag equatable && Equals(equatable);
    }

    public bool Equals(Fixed16ArrayTag other) {
        if (other == null) {
            return false;
        }

        // Same reference: no need to compare the values.
        if (this == other) {
            return true;
        }

        // Values are compared pairwise in order, so the same numbers in a different order are
        // unequal.
        return base.Equals(other) && GetFixedValues().AsSpan().SequenceEqual(other.GetFixedValues());
    }

    public override bool Equals(object obj) {
        return obj is Fixed16ArrayTag equatable && Equals(equatable);
    }

    public override int GetHashCode() {
        // The values are hashed by content, as equality above compares them.
        HashCode hash = new HashCode();
        hash.Add(GetTagKind());
        foreach (float value in GetFixedValues()) {
            hash.Add(value);
        }
        return hash.ToHashCode();
    }
}
