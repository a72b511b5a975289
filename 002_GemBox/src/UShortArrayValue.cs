/*
 * ICC tag value holding an array of 16-bit unsigned integers, compared element by element.
 */
using GemBox.Pdf.Objects;
using System;
using System.Buffers;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
internal sealed class UShortArrayValue : ElementBase, IEquatable<UShortArrayValue> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort[] values;
    public UShortArrayValue(ushort[] values) : this(values, CurveKind.Unknown) {
    }
    public UShortArrayValue(ushort[] values, CurveKind kind) : base(IccTagType.UInt16Array, kind) {
        // The array is stored as given, not copied, so changing it through GetValues changes
        // equality and the hash code.
        this.values = values ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898406405));
    }
    public ushort[] GetValues() {
        return values;
    }
    public override bool Equals(ElementBase other) {
        return other is UShortArrayValue value && Equals(value);
    }
    /// <summary>
    /// Null is unequal, and the same instance is equal without a scan. Otherwise the base
    /// comparison must pass before the sequences are compared.
    /// </summary>
    public bool Equals(UShortArrayValue other) {
        if (other == null) {
            return false;
        }
        if ((object)this == (object)other) {
            return true;
        }
        return base.Equals((ElementBase)other) && GetValues().AsSpan().SequenceEqual(other.GetValues());
    }
    public override bool Equals(object obj) {
        return obj is UShortArrayValue value && Equals(value);
    }
    /// <summary>
    /// Mixes the tag type with each value in order, so equal arrays give equal hashes.
    /// </summary>
    public override int GetHashCode() {
        HashCode hash = new HashCode();
        hash.Add(GetTagType());
        foreach (ushort item in GetValues()) {
            hash.Add(item);
        }
        return hash.ToHashCode();
    }
}
