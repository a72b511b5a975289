/*
 * Holds up to four small channel counts as an immutable value, with each part passed through
 * MathHelper.Clamp using bounds 0 and 32, plus a cached count of non-zero parts. TryParse builds a
 * tuple from an array of one to four entries, ToArray turns it back into a trimmed array, and Sum
 * adds the parts into an OptionTypeOne value. Equality and hashing use only the four parts, so two
 * tuples that compare equal also hash alike.
 */
using System;

using Gcontainer=System.Collections.Generic;



internal readonly struct ChannelTuple : IEquatable<ChannelTuple>
{
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ushort first;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ushort second;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ushort third;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ushort fourth;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly byte nonZeroCount;

    public ChannelTuple(ushort firstPart, ushort secondPart, ushort thirdPart, ushort fourthPart = 0)
    {
        first = (ushort)MathHelper.Clamp(firstPart, 0, 32);
        second = (ushort)MathHelper.Clamp(secondPart, 0, 32);
        third = (ushort)MathHelper.Clamp(thirdPart, 0, 32);
        fourth = (ushort)MathHelper.Clamp(fourthPart, 0, 32);

        // Counts the parts that are non-zero after clamping, so the result is between 0 and 4;
        // e.g. parts 3, 0, 7, 0 give 2.
        this.nonZeroCount = 0;
        this.nonZeroCount += (byte) (this.first == 0 ? 0 : 1);
        this.nonZeroCount += (byte) (this.second == 0 ? 0 : 1);
        this.nonZeroCount += (byte) (this.third == 0 ? 0 : 1);
        this.nonZeroCount += (byte) (this.fourth == 0 ? 0 : 1);
    }

    public static bool TryParse(ushort[] parts, out ChannelTuple result)
    {
        // A null or empty array fails and returns a default tuple, whose parts are all zero.
        if (parts == null || parts.Length == 0)
        {
            result = default;

            return false;
        }

        ushort fourthValue = 0;
        ushort thirdValue;
        ushort secondValue;
        ushort firstValue;

        // Missing parts become zero, while arrays longer than four fall to the default case and
        // keep only the first entry; e.g. {1, 2, 3, 4, 5} yields (1, 0, 0, 0).
        switch (parts.Length)
        {
            case 4:
                fourthValue = parts[3];
                thirdValue = parts[2];
                secondValue = parts[1];
                firstValue = parts[0];
                break;

            case 3:
                thirdValue = parts[2];
                secondValue = parts[1];
                firstValue = parts[0];
                break;

            case 2:
                thirdValue = 0;
                secondValue = parts[1];
                firstValue = parts[0];
                break;

            default:
                thirdValue = 0;
                secondValue = 0;
                firstValue = parts[0];
                break;
        }

        result = new ChannelTuple(firstValue, secondValue, thirdValue, fourthValue);

        return true;
    }

    public override bool Equals(Object obj)
    {
        if (obj is ChannelTuple)
        {
            ChannelTuple other = (ChannelTuple)obj;
            return Equals(other);
        }
        return false;
    }

    public bool Equals(ChannelTuple other)
    {
        // nonZeroCount is left out because it follows from the four parts.
        return first == other.first && second == other.second
                && third == other.third && fourth == other.fourth;
    }

    public override int GetHashCode()
    {
        return
            HashBuilder.Combine(
                first,
                second,
                third,
                fourth
                );
    }

    /// <summary>
    /// Trims at the first zero after the first part, so a zero in the middle also drops every later
    /// part; e.g. (5, 0, 7, 0) gives {5} and (5, 6, 0, 0) gives {5, 6}. The first part is kept even
    /// when it is zero.
    /// </summary>
    public ushort[] ToArray()
    {
        if (second == 0)
        {
            return new ushort[] { first };
        }
        if (third == 0)
        {
            return new ushort[] { first, second };
        }
        if (fourth == 0)
        {
            return new ushort[] { first, second, third };
        }
        return new ushort[] { first, second, third, fourth };
    }

    public OptionTypeOne Sum()
    {
        // The parts are added as ints and the total is cast straight to the enum without checking
        // it against the enum's members.
        return (OptionTypeOne)(first + second + third + fourth);
    }

    public override string ToString()
    {
        // Shows four parts only when the fourth is non-zero; otherwise three are shown, including
        // a third part that is zero.
        return fourth != 0
                ? StringTable.GetLabel(-535585593) + first + StringTable.GetLabel(-535621664) + second
                    + StringTable.GetLabel(-535621664) + third + StringTable.GetLabel(-535621664) + fourth
                    + StringTable.GetLabel(-535621368)
                : StringTable.GetLabel(-535585593) + first + StringTable.GetLabel(-535621664) + second
                    + StringTable.GetLabel(-535621664) + third + StringTable.GetLabel(-535621368);
    }
}
