/*
 * Immutable four-byte value that is compared field by field. Equality, the operators and hashing
 * all go through IsEqualTo and the channel getters, so they stay consistent.
 */
using System.Diagnostics;

internal readonly struct ColorEntry
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte channel0;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte channel1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte channel2;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte channel3;

    internal ColorEntry(byte value0, byte value1, byte value2, byte value3)
    {
        this.channel0 = value0;
        this.channel1 = value1;
        this.channel2 = value2;
        this.channel3 = value3;
    }
    public byte GetChannel0()
    {
        return this.channel0;
    }
    public byte GetChannel1()
    {
        return this.channel1;
    }
    public byte GetChannel2()
    {
        return this.channel2;
    }
    public byte GetChannel3()
    {
        return this.channel3;
    }

    public static bool operator ==(ColorEntry left, ColorEntry right)
    {
        return left.IsEqualTo(right);
    }
    public static bool operator !=(ColorEntry left, ColorEntry right)
    {
        return !left.IsEqualTo(right);
    }
    public override bool Equals(object obj)
    {
        // Null and boxed values of any other type give false rather than throwing.
        if (obj is ColorEntry)
        {
            ColorEntry other = (ColorEntry)obj;
            return this.IsEqualTo(other);
        }
        return false;
    }
    /// <summary>
    /// Equal only when all four channels match. The order of the checks (channel 2, 1, 0, 3) does
    /// not change the result.
    /// </summary>
    public bool IsEqualTo(ColorEntry other)
    {
        return other.GetChannel2() == this.GetChannel2() && other.GetChannel1() == this.GetChannel1() && other.GetChannel0() == this.GetChannel0() && other.GetChannel3() == this.GetChannel3();
    }
    /// <summary>
    /// Feeds HashCombiner exactly the channels that IsEqualTo compares, so entries that compare
    /// equal hand it identical inputs.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCombiner.Combine<byte, byte, byte, byte>(this.GetChannel2(), this.GetChannel1(), this.GetChannel0(), this.GetChannel3());
    }
}
