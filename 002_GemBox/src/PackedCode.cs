/*
 * Immutable triple of XrefEntryType kind, long value and 16-bit width, with value equality and a
 * bit-packed hash. Widen grows running maxima one byte at a time. It sets counters[0] to 1 for any
 * kind other than Table, and counts in counters[1] and counters[2] the bytes added to the value
 * and width maxima.
 */
using System;
using System.Diagnostics;

internal struct PackedCode : IEquatable<PackedCode>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly XrefEntryType kind;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly long value;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ushort width;

    internal PackedCode(XrefEntryType kind, long value, int width)
    {
        this.kind = kind;
        this.value = value;
        // Widths above 65535 keep only their low 16 bits.
        this.width = (ushort)width;
    }

    public bool HasTag() => (byte)kind > 0;

    public XrefEntryType GetKind() => kind;

    public long GetValue() => value;

    public int GetWidth() => width;

    internal void Widen(int[] counters, ref long maxValue, ref ushort maxWidth)
    {
        if (kind != XrefEntryType.Table)
            counters[0] = 1;

        while (value > maxValue)
        {
            // Each step appends an 0xFF byte; e.g. from a max of 0, value 300 passes 255 and stops
            // at 65535, adding 2 to counters[1].
            maxValue = (maxValue << 8) | byte.MaxValue;
            counters[1]++;
        }

        while (width > maxWidth)
        {
            maxWidth = (ushort)((maxWidth << 8) | byte.MaxValue);
            counters[2]++;
        }
    }

    public bool Equals(PackedCode other) => kind == other.kind && value == other.value && width == other.width;

    public override bool Equals(object obj)
    {
        if (obj is PackedCode other)
            return Equals(other);

        return false;
    }

    public override int GetHashCode()
    {
        // Kind takes the low 2 bits and the value's low 29 bits the next ones, e.g. kind 1 with
        // value 5 gives 1 | 20 = 21.
        var hashCode = (((int)kind & 3) | (int)((value & 536870911L) << 2));

        if (width > 0)
        {
            // Width then replaces the top bits, taking more of them as it grows; e.g. width 3
            // keeps the low 27 bits and sets 3 << 27.
            if (width <= 15)
            {
                hashCode &= int.MaxValue >> 4;
                hashCode |= (width << 27);
            }
            else if (width <= 255)
            {
                hashCode &= int.MaxValue >> 8;
                hashCode |= (width << 23);
            }
            else if (width <= 4095)
            {
                hashCode &= int.MaxValue >> 12;
                hashCode |= (width << 19);
            }
            else
            {
                hashCode &= int.MaxValue >> 16;
                hashCode |= (width << 15);
            }
        }

        return hashCode;
    }

    public override string ToString() => FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898132049), new object[] { value, width, kind });

    public static bool operator ==(PackedCode left, PackedCode right) => left.Equals(right);

    public static bool operator !=(PackedCode left, PackedCode right) => !(left == right);
}
