/*
 * Packs a four-character tag into a uint, with the first character in the high byte, and compares,
 * hashes and prints instances by that uint alone. Values come in through the constructor, the
 * implicit conversions from uint and OpenTypeFeature2, or FromString, and ToString reverses the
 * packing.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct CaptureSet : IEquatable<CaptureSet>
{
    public CaptureSet(uint value)
    {
        this.value = value;
    }

    public uint GetValue()
    {
        return value;
    }

    public static implicit operator CaptureSet(uint value)
    {
        return new CaptureSet(value);
    }

    public static implicit operator CaptureSet(OpenTypeFeature2 value)
    {
        return new CaptureSet((uint)value);
    }

    public static bool operator ==(CaptureSet left, CaptureSet right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(CaptureSet left, CaptureSet right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Returns the default (zero) value for null, empty or any length other than four. Otherwise
    /// value[0] lands in bits 24 to 31 and value[3] in bits 0 to 7, so "abcd" gives 0x61626364.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static CaptureSet FromString(string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            bool flag = value.Length != 4;
            if (!flag)
            {
                byte nextChar = ToByte(value[3]);
                byte nextChar2 = ToByte(value[2]);
                byte nextChar3 = ToByte(value[1]);
                byte nextChar4 = ToByte(value[0]);
                return (CaptureSet)((uint)nextChar4 << 24 | (uint)nextChar3 << 16 | (uint)nextChar2 << 8 | nextChar);
            }
        }
        return default(CaptureSet);
    }

    /// <summary>
    /// Characters above U+00FF cannot fit in one byte, so they map to 0 instead of being truncated.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static byte ToByte(char nextChar)
    {
        byte result;
        if (nextChar > 'ÿ')
        {
            result = 0;
        }
        else
        {
            result = (byte)nextChar;
        }
        return result;
    }

    public override bool Equals(object obj)
    {
        if (obj is CaptureSet)
        {
            CaptureSet other = (CaptureSet)obj;
            return Equals(other);
        }
        return false;
    }

    public bool Equals(CaptureSet other)
    {
        return this.GetValue() == other.GetValue();
    }

    public override int GetHashCode()
    {
        return HashCombiner.Hash<uint>(this.GetValue());
    }

    /// <summary>
    /// Always yields exactly four chars, one from each byte of the value. A string with characters
    /// above U+00FF therefore does not round-trip, since those characters became 0.
    /// </summary>
    public override string ToString()
    {
        char[] array = new char[4];
        array[3] = (char)(this.GetValue() & 255u);
        array[2] = (char)((this.GetValue() >> 8 & 255u) & 255u);
        array[1] = (char)((this.GetValue() >> 16 & 255u) & 255u);
        array[0] = (char)((this.GetValue() >> 24 & 255u) & 255u);
        return new string(array);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint value;
}
