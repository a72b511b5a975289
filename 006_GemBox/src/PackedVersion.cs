/*
 * Four-byte value stored as one uint overlaid with its four bytes, so comparison, equality,
 * hashing and addition act on the whole uint while the getters read single bytes. On a
 * little-endian platform offset 0 is the least significant byte, so ordering is decided by the
 * highest byte first. Each static unit holds 1 in one byte position.
 */
#nullable disable

using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Pack = 1, CharSet = CharSet.Unicode)]
internal struct PackedVersion : IEquatable<PackedVersion>
    , IComparable<PackedVersion>
{
    [FieldOffset(0)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte lowestByte;
    [FieldOffset(1)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte secondByte;
    [FieldOffset(2)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte thirdByte;
    [FieldOffset(3)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte highestByte;

    /// <summary>
    /// Shares offset 0 with the four bytes, so writing it rewrites all of them and writing a byte
    /// changes it.
    /// </summary>
    [FieldOffset(0)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint value;

    public PackedVersion(uint value)
    {
        // Every field must be assigned; the bytes are zeroed first and value is written last, so
        // the given uint is what remains.
        this.highestByte = this.thirdByte = this.secondByte = this.lowestByte = 0;
        this.value = value;
    }

    public PackedVersion(byte a, byte b, byte g, byte r)
    {
        // Here value is zeroed first and then overwritten byte by byte, so new PackedVersion(1, 2,
        // 3, 4) holds 0x01020304 on a little-endian platform.
        this.value = 0;
        this.highestByte = a;
        this.thirdByte = b;
        this.secondByte = g;
        this.lowestByte = r;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly PackedVersion Zero = new PackedVersion(0, 0, 0, 0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly PackedVersion LowestUnit = new PackedVersion(0, 0, 0, 1);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly PackedVersion SecondUnit = new PackedVersion(0, 0, 1, 0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly PackedVersion ThirdUnit = new PackedVersion(0, 1, 0, 0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly PackedVersion HighestUnit = new PackedVersion(1, 0, 0, 0);

    public byte GetLowestByte()
        => lowestByte;

    public byte GetSecondByte()
        => secondByte;

    public byte GetThirdByte()
        => thirdByte;

    public byte GetHighestByte()
        => highestByte;

    /// <summary>
    /// Plain uint addition, so carries cross bytes: (0, 0, 0, 255) + LowestUnit gives (0, 0, 1, 0).
    /// </summary>
    public static PackedVersion operator +(PackedVersion a, PackedVersion b)
        => new PackedVersion(a.value + b.value);

    public static bool operator ==(PackedVersion a, PackedVersion b)
        => a.value == b.value;

    public static bool operator >(PackedVersion a, PackedVersion b)
        => a.value > b.value;

    public static bool operator >=(PackedVersion a, PackedVersion b)
        => a.value >= b.value;

    public static bool operator <(PackedVersion a, PackedVersion b)
        => a.value < b.value;

    public static bool operator <=(PackedVersion a, PackedVersion b)
        => a.value <= b.value;

    public static bool operator !=(PackedVersion a, PackedVersion b)
        => a.value != b.value;

    public bool Equals(PackedVersion obj)
        => this.value == obj.value;

    public override bool Equals(object obj)
        => obj is PackedVersion && this.Equals((PackedVersion)obj);

    /// <summary>
    /// Reinterpreting the uint gives negative hash codes once the highest byte reaches 128.
    /// </summary>
    public override int GetHashCode()
        => (int)this.value;

    public int CompareTo(PackedVersion other)
        => this.value.CompareTo(other.value);

    /// <summary>
    /// Writes the bytes highest first in invariant-culture decimal between text pieces from
    /// ResourceStrings, the same piece separating each pair.
    /// </summary>
    public override string ToString()
        => ResourceStrings.GetString(-1865221118) + highestByte.ToString(CultureInfo.InvariantCulture) +
            ResourceStrings.GetString(-1865220891) + thirdByte.ToString(CultureInfo.InvariantCulture) +
            ResourceStrings.GetString(-1865220891) + secondByte.ToString(CultureInfo.InvariantCulture) +
            ResourceStrings.GetString(-1865220891) + lowestByte.ToString(CultureInfo.InvariantCulture) +
            ResourceStrings.GetString(-1865221033);
}
