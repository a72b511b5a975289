/*
 * Packs a four-character tag into a 32-bit value with the first character in the top byte. It
 * offers conversions from uint and TagCode, equality by value, and a round trip through text.
 * Parse and ToString mirror each other: "head" packs as 'h' << 24 | 'e' << 16 | 'a' << 8 | 'd',
 * and ToString unpacks the bytes in that order.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct FourCharTag : IEquatable<FourCharTag> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint value;

    public FourCharTag(uint value) {
        this.value = value;
    }

    public uint GetValue() {
        return this.value;
    }

    public static implicit operator FourCharTag(uint v) {
        return new FourCharTag(v);
    }

    public static implicit operator FourCharTag(TagCode tag) {
        return new FourCharTag((uint) tag);
    }

    public static bool operator ==(FourCharTag left, FourCharTag right) => left.Equals(right);

    public static bool operator !=(FourCharTag left, FourCharTag right) => !(left == right);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static FourCharTag Parse(string value) {
        // Null, empty, or any string not exactly four characters long yields the default tag,
        // whose value is 0.
        if (string.IsNullOrEmpty(value) || value.Length != 4) {
            return default;
        }

        byte fourth = ToByte(value[3]);
        byte third = ToByte(value[2]);
        byte second = ToByte(value[1]);
        byte first = ToByte(value[0]);

        return (FourCharTag) ((uint) first << 24 | (uint) second << 16 | (uint) third << 8 | fourth);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static byte ToByte(char value) {
        // Characters above 255 become 0 instead of being truncated. For example, 'é' (233) is
        // kept, but 'Ω' becomes a zero byte and does not survive the round trip.
        return value <= byte.MaxValue
            ? (byte) value
            : default;
    }

    public override bool Equals(object obj) {
        return obj is FourCharTag other && this.Equals(other);
    }

    public bool Equals(FourCharTag other) {
        return this.GetValue() == other.GetValue();
    }

    public override int GetHashCode() {
        return HashBuilder.Hash(this.GetValue());
    }

    public override string ToString() {
        var chars = new char[4];
        // Each byte maps back to a char from 0 to 255, so ToString always returns exactly four
        // characters, zero bytes included.
        chars[3] = (char) (this.GetValue() & 0xFFu);
        chars[2] = (char) (this.GetValue() >> 8 & 0xFFu);
        chars[1] = (char) (this.GetValue() >> 16 & 0xFFu);
        chars[0] = (char) (this.GetValue() >> 24 & 0xFFu);
        return new string(chars);
    }
}
