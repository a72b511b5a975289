/// <summary>
/// Parses an integer from a character span in base 2, 8, 10 or 16: the public methods handle
/// whitespace, sign, prefix and flag rules, and the private helpers accumulate digits with overflow
/// checks. Flag 0x1000 turns off leading-whitespace skipping and requires the digits to reach the
/// end of the span. Flag 0x200 parses as unsigned and rejects a minus sign, and in the 32-bit
/// version 0x400 and 0x800 limit the result to 0..255 and 0..65535. Non-decimal results are raw bit
/// patterns, so the sign is applied only in base 10.
/// </summary>
internal static class SpanNumberParser
{
    public static long ParseInt64(System.ReadOnlySpan<char> text, int radix, int flags)
    {
        int index = 0;
        return ParseInt64(text, radix, flags, ref index);
    }

    public static long ParseInt64(System.ReadOnlySpan<char> text, int radix, int flags, ref int index)
    {
        int position = index;
        // Radix -1 means decimal by default but still lets a 0x prefix switch to hexadecimal
        // below.
        int effectiveRadix = -1 == radix ? 10 : radix;
        switch (effectiveRadix)
        {
            case 2:
            case 10:
            case 8:
            case 16:
                break;
            default:
                throw new System.ArgumentException(StringTable.GetString(-1061031772), StringTable.GetString(-1061031760));
        }

        int length = text.Length;

        // An empty span always fails here, with or without the strict flag.
        if (position < 0 || position >= length)
            throw new System.ArgumentOutOfRangeException(StringTable.GetString(-1061031797));

        if ((flags & 0x1000) == 0)
        {
            SkipWhitespace(text, ref position);

            if (position == length)
                throw new System.FormatException(StringTable.GetString(-1061031896));
        }

        long result;
        int sign = 1;

        // A minus sign is allowed only while the radix is decimal; under flag 0x200 it is an
        // overflow instead.
        if (text[position] == '-')
        {
            if (10 != effectiveRadix)
                throw new System.ArgumentException(StringTable.GetString(-1061031830));

            if ((flags & 0x200) != 0)
                throw new System.OverflowException(StringTable.GetString(-1061031510));

            sign = -1;
            ++position;
        }
        else if (text[position] == '+')
            ++position;

        // Explicit radix 16 also takes an optional 0x or 0X prefix; in base 10, "0x5" reads 0 and
        // stops at the x.
        if (-1 == radix || 16 == radix)
        {
            if (position + 1 < length && text[position] == '0' && ((text[position + 1] == 'x') || (text[position + 1] == 'X')))
            {
                effectiveRadix = 16;
                position += 2;
            }
        }

        int start = position;
        // Digits are read up to the first character that is not a digit in the radix; anything
        // after it stays unread unless flag 0x1000 requires the span to end there.
        result = ParseDigits64(effectiveRadix, text, ref position, (flags & 0x200) != 0);

        // No digits at all, including a bare 0x prefix, is a FormatException.
        if (position == start)
            throw new System.FormatException(StringTable.GetString(-1061031474));

        if ((flags & 0x1000) != 0 && position < length)
            throw new System.FormatException(StringTable.GetString(-1061031620));

        // The caller's index is updated before the last overflow check, so on that throw it
        // already points past the digits; on earlier throws it is unchanged.
        index = position;

        // ParseDigits64 passes 9223372036854775808 through as long.MinValue; it is valid only with
        // a minus sign, where result *= -1 wraps back to long.MinValue.
        if (result == long.MinValue && sign == 1 && 10 == effectiveRadix && (flags & 0x200) == 0)
            throw new System.OverflowException(StringTable.GetString(-1061031557));

        if (10 == effectiveRadix)
            result *= sign;

        return result;
    }

    public static int ParseInt32(System.ReadOnlySpan<char> text, int radix, int flags)
    {
        int index = 0;
        return ParseInt32(text, radix, flags, ref index);
    }

    public static int ParseInt32(System.ReadOnlySpan<char> text, int radix, int flags, ref int index)
    {
        int position = index;
        int effectiveRadix = -1 == radix ? 10 : radix;
        switch (effectiveRadix)
        {
            case 2:
            case 10:
            case 8:
            case 16:
                break;
            default:
                throw new System.ArgumentException(StringTable.GetString(-1061031772), StringTable.GetString(-1061031233));
        }

        int length = text.Length;

        if (position < 0 || position >= length)
            throw new System.ArgumentOutOfRangeException(StringTable.GetString(-1061031797));

        int result;

        if ((flags & 0x1000) == 0)
        {
            SkipWhitespace(text, ref position);

            if (position == length)
                throw new System.FormatException(StringTable.GetString(-1061031896));
        }

        int sign = 1;

        if (text[position] == '-')
        {
            if (10 != effectiveRadix)
                throw new System.ArgumentException(StringTable.GetString(-1061031830));

            if ((flags & 0x200) != 0)
                throw new System.OverflowException(StringTable.GetString(-1061031510));

            sign = -1;
            ++position;
        }
        else if (text[position] == '+')
            ++position;

        if (-1 == radix || 16 == radix)
        {
            if (position + 1 < length && text[position] == '0' && ((text[position + 1] == 'x') || (text[position + 1] == 'X')))
            {
                effectiveRadix = 16;
                position += 2;
            }
        }

        int start = position;
        result = ParseDigits32(effectiveRadix, text, ref position, (flags & 0x200) != 0);

        if (position == start)
            throw new System.FormatException(StringTable.GetString(-1061031474));

        if ((flags & 0x1000) != 0 && position < length)
            throw new System.FormatException(StringTable.GetString(-1061031620));

        index = position;

        // With 0x400, hex FF gives 255 and passes, while FFFFFFFF, returned as -1, is 4294967295
        // unsigned and fails.
        if ((flags & 0x400) != 0)
        {
            if ((uint)result > 255U)
                throw new System.OverflowException(StringTable.GetString(-1061031246));
        }
        else if ((flags & 0x800) != 0)
        {
            if ((uint)result > 65535U)
                throw new System.OverflowException(StringTable.GetString(-1061031181));
        }
        else if (result == int.MinValue && sign == 1 && 10 == effectiveRadix && (flags & 0x200) == 0)
            throw new System.OverflowException(StringTable.GetString(-1061031369));

        // Example: "-2147483648" gives 2147483648U from ParseDigits32, read as int.MinValue, and
        // negating it wraps to int.MinValue, the correct value; the unsigned-sign "2147483648" was
        // rejected above.
        if (10 == effectiveRadix)
            result *= sign;

        return result;
    }

    /// <summary>
    /// Called only for leading whitespace, so trailing spaces are left unread and index stops on
    /// them.
    /// </summary>
    private static void SkipWhitespace(System.ReadOnlySpan<char> text, ref int index)
    {
        int position = index;

        while (position < text.Length && char.IsWhiteSpace(text[position]))
            ++position;

        index = position;
    }

    private static long ParseDigits64(int radix, System.ReadOnlySpan<char> text, ref int position, bool isUnsigned)
    {
        ulong value = 0;
        ulong maxBeforeMultiply;

        if (radix == 10 && !isUnsigned)
        {
            // long.MaxValue / 10: a value above it would pass long.MaxValue after one more
            // multiply.
            maxBeforeMultiply = 922337203685477580UL;

            while (position < text.Length && TryGetDigit(text[position], radix, out var digit))
            {
                if (value > maxBeforeMultiply || (long)value < 0L)
                    throw new System.OverflowException(StringTable.GetString(-1061031557));

                value = value * (ulong)radix + (ulong)digit;
                ++position;
            }

            // Catches a last digit that goes past long.MaxValue: 9223372036854775809 throws, while
            // exactly 2^63 is kept for a possible minus sign.
            if ((long)value < 0L && value != 9223372036854775808UL)
                throw new System.OverflowException(StringTable.GetString(-1061031557));
        }
        else
        {
            // Each limit is the largest value that can be multiplied by the radix while staying
            // within 64 unsigned bits, e.g. 0x0FFFFFFFFFFFFFFF for base 16.
            long limit = radix switch
            {
                10 => 1844674407370955161L,
                16 => 1152921504606846975L,
                8 => 2305843009213693951L,
                _ => long.MaxValue,
            };

            maxBeforeMultiply = (ulong)limit;

            while (position < text.Length && TryGetDigit(text[position], radix, out var digit))
            {
                if (value > maxBeforeMultiply)
                    throw new System.OverflowException(StringTable.GetString(-1061031557));

                // A wrap past 2^64 shows up as next being smaller than value: 18446744073709551616
                // in base 10 wraps to 0 and throws.
                long next = (long)value * radix + digit;

                if ((ulong)next < value)
                    throw new System.OverflowException(StringTable.GetString(-1061031557));

                value = (ulong)next;
                ++position;
            }
        }

        return (long)value;
    }

    private static int ParseDigits32(int radix, System.ReadOnlySpan<char> text, ref int position, bool isUnsigned)
    {
        uint value = 0U;
        uint maxBeforeMultiply;

        if (radix == 10 && !isUnsigned)
        {
            maxBeforeMultiply = 214748364U;

            while (position < text.Length && TryGetDigit(text[position], radix, out var digit))
            {
                if (value > maxBeforeMultiply || (int)value < 0)
                    throw new System.OverflowException(StringTable.GetString(-1061031369));

                value = value * (uint)radix + (uint)digit;
                ++position;
            }

            // Example: "2147483649" ends as 2147483649U and throws; "2147483648" is kept as
            // int.MinValue for the sign check in ParseInt32.
            if ((int)value < 0 && value != 2147483648U)
                throw new System.OverflowException(StringTable.GetString(-1061031369));
        }
        else
        {
            int limit = radix switch
            {
                10 => 429496729,
                16 => 268435455,
                8 => 536870911,
                _ => int.MaxValue,
            };

            maxBeforeMultiply = (uint)limit;

            while (position < text.Length && TryGetDigit(text[position], radix, out var digit))
            {
                if (value > maxBeforeMultiply)
                    throw new System.OverflowException(StringTable.GetString(-1061031369));

                // Example in base 16: FFFFFFFF reaches 0x0FFFFFFF, the limit, then becomes
                // 0xFFFFFFFF and is returned as -1; a ninth digit finds value above the limit and
                // throws.
                int next = (int)value * radix + digit;

                if ((uint)next < value)
                    throw new System.OverflowException(StringTable.GetString(-1061031369));

                value = (uint)next;
                ++position;
            }
        }

        return (int)value;
    }

    /// <summary>
    /// Maps 0-9 and both letter cases to 0..35 and succeeds only below the radix, so 'g' in base 16
    /// or '8' in base 8 ends the digit run rather than throwing.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static bool TryGetDigit(char character, int radix, out int digit)
    {
        int value;

        if ((uint)(character - '0') <= 9U)
        {
            digit = value = character - '0';
        }
        else if ((uint)(character - 'A') <= 25U)
        {
            digit = value = character - 'A' + 10;
        }
        else if ((uint)(character - 'a') <= 25U)
        {
            digit = value = character - 'a' + 10;
        }
        else
        {
            digit = -1;
            return false;
        }

        return value < radix;
    }
}
