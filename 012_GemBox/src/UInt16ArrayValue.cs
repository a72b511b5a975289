/*
 * Wraps a ushort array as a key. Equality compares base state and then the contents element by
 * element; the hash combines kind and contents.
 */
using System;
using System.Diagnostics;
using System.Text;

internal sealed class UInt16ArrayValue : BaseKey, IEquatable<UInt16ArrayValue>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort[] values;

    public UInt16ArrayValue(ushort[] tags)
        : this(tags, DateTimeSource.Unknown)
    {
    }

    public UInt16ArrayValue(ushort[] values, DateTimeSource source)
        : base(ValueKind.UInt16Array, source)
    {
        // The caller's array is stored, not copied, and GetValues hands out that same array.
        // Changing it afterwards changes this key's equality and hash.
        this.values = values ?? throw new ArgumentNullException(StringResources.GetString(1104303308));
    }

    public ushort[] GetValues() => values;

    public override bool Equals(BaseKey? o) => Equals(o as UInt16ArrayValue);

    public bool Equals(UInt16ArrayValue? other)
    {
        if (other is null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        // Base state is compared first. Contents are then compared element by element, so separate
        // arrays holding the same values make the keys equal.
        return base.Equals(other) && GetValues().AsSpan().SequenceEqual(other.GetValues());
    }

    public override bool Equals(object? o) => (o as UInt16ArrayValue) is { } other && Equals(other);

    /// <summary>
    /// Hashes the array contents, so two equal keys hash the same.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(GetKind());
        foreach (ushort value in GetValues())
            hash.Add(value);
        return hash.ToHashCode();
    }
}
