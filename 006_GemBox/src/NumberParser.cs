/*
 * Parses integers from a character span in base 2, 8, 10 or 16, with 64-bit and 32-bit entry
 * points that follow the same steps. A radix of -1 means decimal with an optional 0x or 0X prefix
 * that switches to hexadecimal. Flags is a bit set: 4096 disables whitespace skipping and requires
 * the digits to reach the end of the text, and 512 rejects a minus sign and selects the full
 * unsigned range. For 32-bit parsing, 1024 and 2048 cap the value at 255 and 65535. Digits
 * accumulate as unsigned values with overflow checks at each step, and the sign is applied last.
 */
using System;
using System.Runtime.CompilerServices;

internal static class NumberParser {
    /// <summary>
    /// Starts at index 0 and discards the end position.
    /// </summary>
    public static long ParseInt64(System.ReadOnlySpan<char> text, int radix, int flags) {
        var position = 0;
        return NumberParser.ParseInt64( text, radix, flags, ref position );
    }

    /// <summary>
    /// Parses from position onward and, on success, writes back the index just past the last digit
    /// so callers can continue scanning. Exceptions thrown before that write-back leave position
    /// unchanged.
    /// </summary>
    public static long ParseInt64(System.ReadOnlySpan<char> text, int radix, int flags, ref int position) {
        var index = position;
        var numberBase = (-1 == radix) ? 10 : radix;
        switch ( numberBase )
        {
            case 2:
            case 10:
            case 8:
            case 16:
                break;
            default:
                throw new ArgumentException( ResourceStrings.GetString( -1864752481 ), ResourceStrings.GetString( -1864752501 ) );
        }
        var length = text.Length;
        // The start must lie inside the text, so empty text always throws
        // ArgumentOutOfRangeException, even at position 0.
        if ( index < 0 || index >= length )
        {
            throw new ArgumentOutOfRangeException( ResourceStrings.GetString( -1865350882 ) );
        }
        if ( ( flags & 4096 ) == 0 )
        {
            // Without flag 4096, leading whitespace is skipped, and text that is only whitespace
            // from the start index throws FormatException.
            NumberParser.SkipWhitespace( text, ref index );
            if ( index == length )
            {
                throw new FormatException( ResourceStrings.GetString( -1864752400 ) );
            }
        }
        var sign = 1;
        if ( text[index] == '-' )
        {
            // A minus sign is accepted only in base 10 (radix 10 or -1). With flag 512 it is
            // reported as an overflow instead.
            if ( numberBase != 10 )
            {
                throw new ArgumentException( ResourceStrings.GetString( -1864752834 ) );
            }
            if ( ( flags & 512 ) != 0 )
            {
                throw new OverflowException( ResourceStrings.GetString( -1864752770 ) );
            }
            sign = -1;
            ++index;
        }
        else if ( text[index] == '+' )
        {
            ++index;
        }
        // The prefix is recognised only after any sign and only when at least two characters
        // remain. "0" alone parses as zero, while "0x" with no digits throws FormatException
        // below.
        if (-1 == radix || 16 == radix)
        {
            if ( index + 1 < length && text[index] == '0' )
            {
                if ( ( text[index + 1] == 'x' ) || ( text[index + 1] == 'X' ) )
                {
                    numberBase = 16;
                    index += 2;
                }
            }
        }
        var start = index;
        // Digits stop at the first character that is not valid for the base, and that index
        // becomes the end position; for example, "12ab" in base 10 stops at index 2 with value 12.
        var result = ParseUInt64Digits( numberBase, text, ref index, ( flags & 512 ) != 0 );
        if ( index == start )
        {
            throw new FormatException( ResourceStrings.GetString( -1864752750 ) );
        }
        // With flag 4096 nothing may follow the digits, so "12ab" throws FormatException here.
        if (( flags & 4096 ) != 0 && index < length )
        {
            throw new FormatException( ResourceStrings.GetString( -1864752668 ) );
        }
        position = index;
        // The digit parser lets 9223372036854775808 through as long.MinValue so that
        // "-9223372036854775808" can parse. Without a minus sign that value overflows, and
        // position has already been written back by then.
        if ( result == long.MinValue && sign == 1 && 10 == numberBase && ( flags & 512 ) == 0 )
        {
            throw new OverflowException( ResourceStrings.GetString( -1864753107 ) );
        }
        // Only base 10 applies the sign. In the default unchecked context, negating long.MinValue
        // leaves it unchanged, which is the intended result for the most negative value.
        if ( numberBase == 10 )
        {
            result *= sign;
        }
        return result;
    }

    public static int ParseInt32(System.ReadOnlySpan<char> text, int radix, int flags) {
        var position = 0;
        return NumberParser.ParseInt32( text, radix, flags, ref position );
    }

    /// <summary>
    /// Follows the same steps as the 64-bit parser, with 32-bit limits and two extra range caps.
    /// </summary>
    public static int ParseInt32(System.ReadOnlySpan<char> text, int radix, int flags, ref int position) {
        var index = position;
        var numberBase = (-1 == radix) ? 10 : radix;
        switch ( numberBase )
        {
            case 2:
            case 10:
            case 8:
            case 16:
                break;
            default:
                throw new ArgumentException( ResourceStrings.GetString( -1864752481 ), ResourceStrings.GetString( -1864753055 ) );
        }
        var length = text.Length;
        if ( index < 0 || index >= length )
        {
            throw new ArgumentOutOfRangeException( ResourceStrings.GetString( -1865350882 ) );
        }
        if ( ( flags & 4096 ) == 0 )
        {
            NumberParser.SkipWhitespace( text, ref index );
            if ( index == length )
            {
                throw new FormatException( ResourceStrings.GetString( -1864752400 ) );
            }
        }
        var sign = 1;
        if ( text[index] == '-' )
        {
            if ( numberBase != 10 )
            {
                throw new ArgumentException( ResourceStrings.GetString( -1864752834 ) );
            }
            if ( ( flags & 512 ) != 0 )
            {
                throw new OverflowException( ResourceStrings.GetString( -1864752770 ) );
            }
            sign = -1;
            ++index;
        }
        else if ( text[index] == '+' )
        {
            ++index;
        }
        if (-1 == radix || 16 == radix)
        {
            if ( index + 1 < length && text[index] == '0' )
            {
                if ( ( text[index + 1] == 'x' ) || ( text[index + 1] == 'X' ) )
                {
                    numberBase = 16;
                    index += 2;
                }
            }
        }
        var start = index;
        var result = ParseUInt32Digits( numberBase, text, ref index, ( flags & 512 ) != 0 );
        if ( index == start )
        {
            throw new FormatException( ResourceStrings.GetString( -1864752750 ) );
        }
        if (( flags & 4096 ) != 0 && index < length )
        {
            throw new FormatException( ResourceStrings.GetString( -1864752668 ) );
        }
        position = index;
        // Flags 1024 and 2048 cap the unsigned magnitude at 255 and 65535, tested before the sign
        // is applied. Both caps lie below 2147483648, so the signed-minimum check is not needed
        // when either flag is set.
        if ( ( flags & 1024 ) != 0 )
        {
            if ( ( uint )result > 255u )
            {
                throw new OverflowException( ResourceStrings.GetString( -1864753066 ) );
            }
        }
        else if ( ( flags & 2048 ) != 0 )
        {
            if ( ( uint )result > 65535u )
            {
                throw new OverflowException( ResourceStrings.GetString( -1864753003 ) );
            }
        }
        else if (result == int.MinValue && sign == 1 && 10 == numberBase && ( flags & 512 ) == 0 )
        {
            throw new OverflowException( ResourceStrings.GetString( -1864752919 ) );
        }
        if ( numberBase == 10 )
        {
            result *= sign;
        }
        return result;
    }

    private static void SkipWhitespace(ReadOnlySpan<char> text, ref int position)
    {
        var index = position;
        // Advances past every char.IsWhiteSpace character, stopping at the first other character
        // or at the end.
        for ( ; index < text.Length && char.IsWhiteSpace( text[index] ); ++index );
        position = index;
    }

    /// <summary>
    /// Accumulates digits from position, advancing it, and returns the 64-bit pattern as a long.
    /// isTight is true when flag 512 is set and selects the unsigned limits.
    /// </summary>
    private static long ParseUInt64Digits(int numberBase, ReadOnlySpan<char> text, ref int position, bool isTight)
    {
        ulong result = 0;
        if ( numberBase == 10 && ! isTight )
        {
            // This is long.MaxValue / 10, so any result up to it can take one more decimal digit
            // and stay at most 2^63 + 1.
            var maxBeforeMultiply = 922337203685477580UL;
            while (position < text.Length && NumberParser.TryGetDigit(text[position], numberBase, out var digit))
            {
                // A negative reinterpretation means the value has already passed long.MaxValue, so
                // any further digit overflows.
                if ( result > maxBeforeMultiply || (long)result < 0 )
                {
                    throw new OverflowException( ResourceStrings.GetString( -1864753107 ) );
                }
                result = ( result * (ulong)numberBase ) + (ulong)digit;
                ++position;
            }
            // After the loop, only 2^63 may exceed long.MaxValue, as the magnitude of
            // long.MinValue; 9223372036854775809 is rejected here.
            if ( (long)result < 0 && result != 9223372036854775808UL )
            {
                throw new OverflowException( ResourceStrings.GetString( -1864753107 ) );
            }
        }
        else
        {
            // Each limit is ulong.MaxValue divided by the base, the largest value that can be
            // multiplied by the base within 64 bits; for base 16 that is 0x0FFFFFFFFFFFFFFF.
            long limit;
            switch ( numberBase )
            {
                case 16:
                    limit = 0xfffffffffffffff;
                    break;
                case 10:
                    limit = 1844674407370955161L;
                    break;
                case 8:
                    limit = 2305843009213693951;
                    break;
                default:
                    limit = 0x7fffffffffffffff;
                    break;
            }
            ulong maxBeforeMultiply = (ulong)limit;
            while (position < text.Length && NumberParser.TryGetDigit(text[position], numberBase, out var digit))
            {
                if ( result > maxBeforeMultiply )
                {
                    throw new OverflowException( ResourceStrings.GetString( -1864753107 ) );
                }
                // Even when the multiply fits, adding the digit can still carry past 64 bits, and
                // a result smaller than before detects that. In base 10, 1844674407370955161
                // followed by 5 gives ulong.MaxValue, while 6 overflows.
                var next = (((long)result) * numberBase) + digit;
                if ( (ulong)next < result )
                {
                    throw new OverflowException( ResourceStrings.GetString( -1864753107 ) );
                }
                result = (ulong)next;
                ++position;
            }
        }
        // The unsigned bits are reinterpreted, so hexadecimal "FFFFFFFFFFFFFFFF" comes back as -1.
        return (long)result;
    }

    private static int ParseUInt32Digits(int numberBase, ReadOnlySpan<char> text, ref int position, bool isTight)
    {
        uint result = 0;
        if (numberBase == 10 && !isTight)
        {
            // This is int.MaxValue / 10; the check after the loop then lets only 2147483648
            // through, for int.MinValue.
            var maxBeforeMultiply = 214748364u;
            while (position < text.Length && TryGetDigit(text[position], numberBase, out var digit))
            {
                if ((result > maxBeforeMultiply) || ((int)result < 0))
                {
                    throw new OverflowException(ResourceStrings.GetString(-1864752919));
                }
                result = (result * (uint)numberBase) + (uint)digit;
                ++position;
            }
            if (((int)result < 0) && (result != 2147483648u))
            {
                throw new OverflowException(ResourceStrings.GetString(-1864752919));
            }
        }
        else
        {
            // Each limit is uint.MaxValue divided by the base; 429496729 for base 10 makes
            // 4294967295 the largest decimal value accepted.
            uint maxBeforeMultiply;
            switch (numberBase)
            {
                case 16:
                    maxBeforeMultiply = 268435455u;
                    break;
                case 10:
                    maxBeforeMultiply = 429496729u;
                    break;
                case 8:
                    maxBeforeMultiply = 536870911u;
                    break;
                default:
                    maxBeforeMultiply = 0x7fffffffu;
                    break;
            }
            while (position < text.Length && TryGetDigit(text[position], numberBase, out var digit))
            {
                if (result > maxBeforeMultiply)
                {
                    throw new OverflowException(ResourceStrings.GetString(-1864752919));
                }
                var next = ((int)result * numberBase) + digit;
                if ((uint)next < result)
                {
                    throw new OverflowException(ResourceStrings.GetString(-1864752919));
                }
                result = (uint)next;
                ++position;
            }
        }
        return (int)result;
    }

    /// <summary>
    /// Maps '0'–'9' to 0–9 and ASCII letters of either case to 10–35, then accepts the digit only
    /// if it is below the base. For example, 'f' is 15 and valid in base 16, while 'g' is 16 and
    /// ends the number. Other characters set digit to -1.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool TryGetDigit(char character, int numberBase, out int digit)
    {
        int value;
        if ((uint)(character - 48) <= 9u)
        {
            digit = value = (character - 48);
        }
        else if ((uint)(character - 65) <= 25u)
        {
            digit = value = ((character - 65) + 10);
        }
        else if ((uint)(character - 97) <= 25u)
        {
            digit = value = ((character - 97) + 10);
        }
        else
        {
            digit = -1;
            return false;
        }
        return (value < numberBase);
    }
}
