/*
 * Parses integers from character spans in radix 2, 8, 10 or 16, under bit flags. TreatAsUnsigned
 * forbids a minus sign and allows the full unsigned range. TreatAsI1 and TreatAsI2 cap 32-bit
 * results at 0xFF and 0xFFFF. IsTight forbids leading whitespace and requires the digits to reach
 * the span's end. Each public parser validates the start, handles whitespace, sign and an optional
 * 0x prefix, collects digits with GrabLong or GrabInt, then checks range and applies the sign. The
 * ref overloads report where parsing stopped.
 */
using System;
using System.Runtime.CompilerServices;

internal static class NumberParser
{
    private const int TreatAsUnsigned = 0x200;
    private const int TreatAsI1 = 0x400;
    private const int TreatAsI2 = 0x800;
    private const int IsTight = 0x1000;

    public static long ParseInt64(ReadOnlySpan<char> s, int radix, int flags)
    {
        int position = 0;
        return ParseInt64(s, radix, flags, ref position);
    }

    /// <summary>
    /// A radix of -1 means decimal, with an optional 0x prefix that switches to hex. Any start
    /// position outside the span throws, including every position in an empty span.
    /// </summary>
    public static long ParseInt64(ReadOnlySpan<char> s, int radix, int flags, ref int currPos)
    {
        int i = currPos;
        int r = radix == -1 ? 10 : radix;
        if (r != 2 && r != 10 && r != 8 && r != 16)
            throw new ArgumentException(ResourceStrings.ResolveString(1898111567), ResourceStrings.ResolveString(1898111611));

        int length = s.Length;
        if (i < 0 || i >= length)
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898111598));

        if ((flags & IsTight) == 0)
        {
            SkipWhiteSpace(s, ref i);
            if (i == length)
                throw new FormatException(ResourceStrings.ResolveString(1898111699));
        }

        int sign = 1;
        // A minus sign is accepted only in decimal and only for signed parsing.
        if (s[i] == '-')
        {
            if (r != 10)
                throw new ArgumentException(ResourceStrings.ResolveString(1898111757));
            if ((flags & TreatAsUnsigned) != 0)
                throw new OverflowException(ResourceStrings.ResolveString(1898111821));
            sign = -1;
            i++;
        }
        else if (s[i] == '+')
        {
            i++;
        }

        // The prefix counts only when the caller passed -1 or 16, and only if a character follows
        // the 0.
        if ((radix == -1 || radix == 16) && i + 1 < length && s[i] == '0' && (s[i + 1] == 'x' || s[i + 1] == 'X'))
        {
            r = 16;
            i += 2;
        }

        int start = i;
        long result = GrabLong(r, s, ref i, (flags & TreatAsUnsigned) != 0);
        // Consuming no digits, as with "+" or "0xZ", is a format error.
        if (i == start)
            throw new FormatException(ResourceStrings.ResolveString(1898111921));
        // Without IsTight, trailing characters stay unparsed, and currPos marks where they begin.
        if ((flags & IsTight) != 0 && i < length)
            throw new FormatException(ResourceStrings.ResolveString(1898111943));

        currPos = i;

        // GrabLong lets exactly 2^63 through, and that value is valid only when negated. So
        // "9223372036854775808" throws, while "-9223372036854775808" yields long.MinValue.
        if (result == long.MinValue && sign == 1 && r == 10 && (flags & TreatAsUnsigned) == 0)
            throw new OverflowException(ResourceStrings.ResolveString(1898111038));

        // Only decimal results are negated; with radix -1, "-0x10" switches to hex and returns 16.
        if (r == 10)
            result *= sign;

        return result;
    }

    public static int ParseInt32(ReadOnlySpan<char> s, int radix, int flags)
    {
        int position = 0;
        return ParseInt32(s, radix, flags, ref position);
    }

    public static int ParseInt32(ReadOnlySpan<char> s, int radix, int flags, ref int currPos)
    {
        int i = currPos;
        int r = radix == -1 ? 10 : radix;
        if (r != 2 && r != 10 && r != 8 && r != 16)
            throw new ArgumentException(ResourceStrings.ResolveString(1898111567), ResourceStrings.ResolveString(1898111042));

        int length = s.Length;
        if (i < 0 || i >= length)
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898111598));

        if ((flags & IsTight) == 0)
        {
            SkipWhiteSpace(s, ref i);
            if (i == length)
                throw new FormatException(ResourceStrings.ResolveString(1898111699));
        }

        int sign = 1;
        if (s[i] == '-')
        {
            if (r != 10)
                throw new ArgumentException(ResourceStrings.ResolveString(1898111757));
            if ((flags & TreatAsUnsigned) != 0)
                throw new OverflowException(ResourceStrings.ResolveString(1898111821));
            sign = -1;
            i++;
        }
        else if (s[i] == '+')
        {
            i++;
        }

        if ((radix == -1 || radix == 16) && i + 1 < length && s[i] == '0' && (s[i + 1] == 'x' || s[i + 1] == 'X'))
        {
            r = 16;
            i += 2;
        }

        int start = i;
        int result = GrabInt(r, s, ref i, (flags & TreatAsUnsigned) != 0);
        if (i == start)
            throw new FormatException(ResourceStrings.ResolveString(1898111921));
        if ((flags & IsTight) != 0 && i < length)
            throw new FormatException(ResourceStrings.ResolveString(1898111943));

        currPos = i;

        // These limits test the magnitude before the sign is applied, so "255" and "-255" pass
        // while "256" throws.
        if ((flags & TreatAsI1) != 0)
        {
            if ((uint)result > 0xFF)
                throw new OverflowException(ResourceStrings.ResolveString(1898111093));
        }
        else if ((flags & TreatAsI2) != 0)
        {
            if ((uint)result > 0xFFFF)
                throw new OverflowException(ResourceStrings.ResolveString(1898111158));
        }
        else if (result == int.MinValue && sign == 1 && r == 10 && (flags & TreatAsUnsigned) == 0)
        {
            throw new OverflowException(ResourceStrings.ResolveString(1898111226));
        }

        if (r == 10)
            result *= sign;

        return result;
    }

    private static void SkipWhiteSpace(ReadOnlySpan<char> s, ref int pos)
    {
        int i = pos;
        while (i < s.Length && char.IsWhiteSpace(s[i]))
            i++;
        pos = i;
    }

    /// <summary>
    /// Consumes digits until the first character that is not a digit in the radix, leaving pos
    /// there. Each bound is the largest value that can still be multiplied by the radix, so
    /// checking it before every step catches overflow.
    /// </summary>
    private static long GrabLong(int radix, ReadOnlySpan<char> s, ref int pos, bool isUnsigned)
    {
        ulong result = 0;

        if (radix == 10 && !isUnsigned)
        {
            // This is long.MaxValue / 10, so "922337203685477580" may take one more digit, while a
            // larger prefix throws.
            const ulong maxValue = 922337203685477580;
            while (pos < s.Length && IsDigit(s[pos], radix, out int value))
            {
                if (result > maxValue || (long)result < 0)
                    throw new OverflowException(ResourceStrings.ResolveString(1898111038));
                result = result * (ulong)radix + (ulong)value;
                pos++;
            }

            // After the last digit, values above long.MaxValue are rejected, except 2^63.
            if ((long)result < 0 && result != 9223372036854775808)
                throw new OverflowException(ResourceStrings.ResolveString(1898111038));
        }
        else
        {
            // Each bound is ulong.MaxValue divided by the radix, rounded down; for radix 2 that
            // equals long.MaxValue.
            ulong maxValue;
            if (radix == 16)
                maxValue = 1152921504606846975;
            else if (radix == 10)
                maxValue = 1844674407370955161;
            else if (radix == 8)
                maxValue = 2305843009213693951;
            else
                maxValue = long.MaxValue;

            while (pos < s.Length && IsDigit(s[pos], radix, out int value))
            {
                if (result > maxValue)
                    throw new OverflowException(ResourceStrings.ResolveString(1898111038));
                ulong next = result * (ulong)radix + (ulong)value;
                // Only the final step can still wrap. Unsigned "18446744073709551616" passes the
                // check at 1844674407370955161, but the sum wraps to 0, which is smaller, so it
                // throws.
                if (next < result)
                    throw new OverflowException(ResourceStrings.ResolveString(1898111038));
                result = next;
                pos++;
            }
        }

        return (long)result;
    }

    /// <summary>
    /// Uses the same scheme as GrabLong on 32 bits: 214748364 is int.MaxValue / 10, and the other
    /// bounds are uint.MaxValue divided by each radix.
    /// </summary>
    private static int GrabInt(int radix, ReadOnlySpan<char> s, ref int pos, bool isUnsigned)
    {
        uint result = 0;

        if (radix == 10 && !isUnsigned)
        {
            const uint maxValue = 214748364;
            while (pos < s.Length && IsDigit(s[pos], radix, out int value))
            {
                if (result > maxValue || (int)result < 0)
                    throw new OverflowException(ResourceStrings.ResolveString(1898111226));
                result = result * (uint)radix + (uint)value;
                pos++;
            }

            // Exactly 2^31 survives so that "-2147483648" can produce int.MinValue.
            if ((int)result < 0 && result != 2147483648)
                throw new OverflowException(ResourceStrings.ResolveString(1898111226));
        }
        else
        {
            uint maxValue;
            if (radix == 16)
                maxValue = 268435455;
            else if (radix == 10)
                maxValue = 429496729;
            else if (radix == 8)
                maxValue = 536870911;
            else
                maxValue = int.MaxValue;

            while (pos < s.Length && IsDigit(s[pos], radix, out int value))
            {
                if (result > maxValue)
                    throw new OverflowException(ResourceStrings.ResolveString(1898111226));
                uint next = result * (uint)radix + (uint)value;
                if (next < result)
                    throw new OverflowException(ResourceStrings.ResolveString(1898111226));
                result = next;
                pos++;
            }
        }

        return (int)result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool IsDigit(char c, int radix, out int value)
    {
        int digit;
        // Letters map case-insensitively to 10 through 35, and the result is true only below the
        // radix, so 'g' fails in hex and '8' fails in octal.
        if ((uint)(c - '0') <= 9)
        {
            value = digit = c - '0';
        }
        else if ((uint)(c - 'A') <= 'Z' - 'A')
        {
            value = digit = c - 'A' + 10;
        }
        else if ((uint)(c - 'a') <= 'z' - 'a')
        {
            value = digit = c - 'a' + 10;
        }
        else
        {
            value = -1;
            return false;
        }

        return digit < radix;
    }
}
