/*
 * Parses 32- and 64-bit integers in base 2, 8, 10 or 16 from a character span, starting at an
 * index the caller supplies and moving it forward. Each ParseInt method checks the start, may skip
 * whitespace, reads a sign and an optional 0x prefix, and has ParseDigits32 or ParseDigits64
 * accumulate digits with overflow checks. It then applies range checks and the sign. The styles
 * bit set is tested here only for 512, 1024, 2048 and 4096.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Linq;
using System.Xml.Schema;
using GemBox.Email;
using GemBox.Email.Mime;
using GemBox.Email.Security;
using GemBox.Email.Smtp;
using Microsoft.Win32;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Pkcs11Interop.HighLevelAPI.MechanismParams;
using Net.Pkcs11Interop.LowLevelAPI41;

internal static class NumberParser2
{
	public static long ParseInt64(ReadOnlySpan<char> value, int fromBase, int styles)
	{
		// Starts at index 0 and discards the consumed count.
		int consumed = 0;
		return NumberParser2.ParseInt64(value, fromBase, styles, ref consumed);
	}

	public static long ParseInt64(ReadOnlySpan<char> value, int fromBase, int styles, ref int consumedChars)
	{
		int i = consumedChars;
		// A fromBase of -1 means decimal with an optional 0x prefix; any radix other than 2, 8, 10
		// or 16 falls through to the ArgumentException after the switch.
		int radix = (-1 == fromBase) ? 10 : fromBase;
		switch (radix)
		{
		case 2:
		case 8:
		case 10:
		case 16:
		{
			int length = value.Length;
			if (i < 0 || i >= length)
			{
				throw new ArgumentOutOfRangeException(StringPool.GetString(-1530345314));
			}
			// When bit 4096 is clear, leading whitespace is skipped, and an all-whitespace
			// remainder is a FormatException. When it is set, the number must begin at the index
			// and, further down, must also end at the span's end.
			if ((styles & 4096) == 0)
			{
				NumberParser2.SkipWhitespace(value, ref i);
				if (i == length)
				{
					throw new FormatException(StringPool.GetString(-1530345245));
				}
			}
			int sign = 1;
			if (value[i] == '-')
			{
				// A minus sign is accepted only in decimal, and not at all when bit 512 is set,
				// where it raises OverflowException.
				if (radix != 10)
				{
					throw new ArgumentException(StringPool.GetString(-1530345155));
				}
				if ((styles & 512) != 0)
				{
					throw new OverflowException(StringPool.GetString(-1530345091));
				}
				sign = -1;
				i++;
			}
			else if (value[i] == '+')
			{
				i++;
			}
			// The 0x or 0X prefix switches to hex only for fromBase -1 or 16, and only after the
			// sign, so "+0x1F" reads 31.
			if ((-1 == fromBase || 16 == fromBase) && i + 1 < length && value[i] == '0' && (value[i + 1] == 'x' || value[i + 1] == 'X'))
			{
				radix = 16;
				i += 2;
			}
			int start = i;
			long result = NumberParser2.ParseDigits64(radix, value, ref i, (styles & 512) != 0);
			// Reading no digits, as with a bare "0x", is a FormatException.
			if (i == start)
			{
				throw new FormatException(StringPool.GetString(-1530345023));
			}
			if ((styles & 4096) != 0 && i < length)
			{
				throw new FormatException(StringPool.GetString(-1530344969));
			}
			// consumedChars is written before the final overflow check, so it has already moved
			// when that check throws.
			consumedChars = i;
			// ParseDigits64 lets the decimal text 9223372036854775808 through as the bit pattern
			// of long.MinValue. With a minus sign that is the right result, so
			// "-9223372036854775808" returns long.MinValue, while the same digits without a minus
			// overflow here.
			if (result == long.MinValue && sign == 1 && radix == 10 && (styles & 512) == 0)
			{
				throw new OverflowException(StringPool.GetString(-1530341810));
			}
			// The sign is applied only in decimal; in other bases the digits come back as their
			// raw bit pattern.
			if (radix == 10)
			{
				result *= sign;
			}
			return result;
		}
		}
		throw new ArgumentException(StringPool.GetString(-1530345345), StringPool.GetString(-1530345333));
	}

	public static int ParseInt32(ReadOnlySpan<char> value, int fromBase, int styles)
	{
		int consumed = 0;
		return NumberParser2.ParseInt32(value, fromBase, styles, ref consumed);
	}

	public static int ParseInt32(ReadOnlySpan<char> value, int fromBase, int styles, ref int consumedChars)
	{
		int i = consumedChars;
		int radix = (-1 == fromBase) ? 10 : fromBase;
		switch (radix)
		{
		case 2:
		case 8:
		case 10:
		case 16:
		{
			int length = value.Length;
			if (i < 0 || i >= length)
			{
				throw new ArgumentOutOfRangeException(StringPool.GetString(-1530345314));
			}
			if ((styles & 4096) == 0)
			{
				NumberParser2.SkipWhitespace(value, ref i);
				if (i == length)
				{
					throw new FormatException(StringPool.GetString(-1530345245));
				}
			}
			int sign = 1;
			if (value[i] == '-')
			{
				if (radix != 10)
				{
					throw new ArgumentException(StringPool.GetString(-1530345155));
				}
				if ((styles & 512) != 0)
				{
					throw new OverflowException(StringPool.GetString(-1530345091));
				}
				sign = -1;
				i++;
			}
			else if (value[i] == '+')
			{
				i++;
			}
			if ((-1 == fromBase || 16 == fromBase) && i + 1 < length && value[i] == '0' && (value[i + 1] == 'x' || value[i + 1] == 'X'))
			{
				radix = 16;
				i += 2;
			}
			int start = i;
			int result = NumberParser2.ParseDigits32(radix, value, ref i, (styles & 512) != 0);
			if (i == start)
			{
				throw new FormatException(StringPool.GetString(-1530345023));
			}
			if ((styles & 4096) != 0 && i < length)
			{
				throw new FormatException(StringPool.GetString(-1530344969));
			}
			consumedChars = i;
			// Bit 1024 limits the magnitude to 0..255 and bit 2048 to 0..65535, checked before the
			// sign is applied; when either is set, the int.MinValue check is skipped.
			if ((styles & 1024) != 0)
			{
				if ((uint)result > 255U)
				{
					throw new OverflowException(StringPool.GetString(-1530341755));
				}
			}
			else if ((styles & 2048) != 0)
			{
				if ((uint)result > 65535U)
				{
					throw new OverflowException(StringPool.GetString(-1530341690));
				}
			}
			else if (result == int.MinValue && sign == 1 && radix == 10 && (styles & 512) == 0)
			{
				throw new OverflowException(StringPool.GetString(-1530341622));
			}
			if (radix == 10)
			{
				result *= sign;
			}
			return result;
		}
		}
		throw new ArgumentException(StringPool.GetString(-1530345345), StringPool.GetString(-1530341774));
	}

	private static void SkipWhitespace(ReadOnlySpan<char> value, ref int index)
	{
		int position = index;
		while (position < value.Length && char.IsWhiteSpace(value[position]))
		{
			position++;
		}
		index = position;
	}

	private static long ParseDigits64(int radix, ReadOnlySpan<char> value, ref int index, bool throwIfOverflow)
	{
		ulong result = 0UL;
		// Signed decimal path: the limit is long.MaxValue / 10, so a value that passes can still
		// take one digit. The one overflow past long.MaxValue accepted after the loop is exactly
		// 2^63.
		if (radix == 10 && !throwIfOverflow)
		{
			ulong maxBeforeMultiply = 922337203685477580UL;
			int digit;
			while (index < value.Length && NumberParser2.TryGetDigit(value[index], radix, out digit))
			{
				ulong current = result;
				if (current > maxBeforeMultiply || (long)current < 0L)
				{
					throw new OverflowException(StringPool.GetString(-1530341810));
				}
				result = current * (ulong)((long)radix) + (ulong)((long)digit);
				index++;
			}
			if ((long)result < 0L && result != 9223372036854775808UL)
			{
				throw new OverflowException(StringPool.GetString(-1530341810));
			}
		}
		else
		{
			// Unsigned path, taken for other radices or when throwIfOverflow is true. Each limit
			// is ulong.MaxValue divided by the radix, with radix 2 using the default, and next <
			// current catches a last digit that wraps. Values above long.MaxValue come back
			// negative, so hex FFFFFFFFFFFFFFFF gives -1.
			ulong limit;
			switch (radix)
			{
			case 8:
				limit = 2305843009213693951UL;
				break;
			case 10:
				limit = 1844674407370955161UL;
				break;
			case 16:
				limit = 1152921504606846975UL;
				break;
			default:
				limit = 9223372036854775807UL;
				break;
			}
			ulong maxBeforeMultiply = limit;
			int digit;
			while (index < value.Length && NumberParser2.TryGetDigit(value[index], radix, out digit))
			{
				ulong current = result;
				if (current > maxBeforeMultiply)
				{
					throw new OverflowException(StringPool.GetString(-1530341810));
				}
				ulong next = current * (ulong)((long)radix) + (ulong)((long)digit);
				if (next < current)
				{
					throw new OverflowException(StringPool.GetString(-1530341810));
				}
				result = next;
				index++;
			}
		}
		return (long)result;
	}

	private static int ParseDigits32(int radix, ReadOnlySpan<char> value, ref int index, bool throwIfOverflow)
	{
		uint result = 0U;
		if (radix == 10 && !throwIfOverflow)
		{
			// Same scheme with 32-bit limits: 214748364 is int.MaxValue / 10, and 2147483648 is
			// the one accepted overflow, kept only as int.MinValue when negated.
			uint maxBeforeMultiply = 214748364U;
			int digit;
			while (index < value.Length && NumberParser2.TryGetDigit(value[index], radix, out digit))
			{
				uint current = result;
				if (current > maxBeforeMultiply || (int)current < 0)
				{
					throw new OverflowException(StringPool.GetString(-1530341622));
				}
				result = current * (uint)radix + (uint)digit;
				index++;
			}
			if ((int)result < 0 && result != 2147483648U)
			{
				throw new OverflowException(StringPool.GetString(-1530341622));
			}
		}
		else
		{
			// Limits are uint.MaxValue divided by the radix, so hex FFFFFFFF is accepted and
			// returned as -1.
			uint limit;
			switch (radix)
			{
			case 8:
				limit = 536870911U;
				break;
			case 10:
				limit = 429496729U;
				break;
			case 16:
				limit = 268435455U;
				break;
			default:
				limit = 2147483647U;
				break;
			}
			uint maxBeforeMultiply = limit;
			int digit;
			while (index < value.Length && NumberParser2.TryGetDigit(value[index], radix, out digit))
			{
				uint current = result;
				if (current > maxBeforeMultiply)
				{
					throw new OverflowException(StringPool.GetString(-1530341622));
				}
				uint next = current * (uint)radix + (uint)digit;
				if (next < current)
				{
					throw new OverflowException(StringPool.GetString(-1530341622));
				}
				result = next;
				index++;
			}
		}
		return (int)result;
	}

	/// <summary>
	/// Digits map to 0..9 and letters of either case to 10..35. A value not below radix ends the
	/// digit run, so '9' stops an octal parse and 'g' a hex one, while 'f' gives 15 in hex.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static bool TryGetDigit(char ch, int radix, out int result)
	{
		if (ch <= '9' && ch >= '0')
		{
			int digit;
			result = (digit = ch - '0');
			return digit < radix;
		}
		if (ch <= 'Z' && ch >= 'A')
		{
			int digit;
			result = (digit = ch - 'A' + 10);
			return digit < radix;
		}
		if (ch <= 'z' && ch >= 'a')
		{
			int digit;
			result = (digit = ch - 'a' + 10);
			return digit < radix;
		}
		result = -1;
		return false;
	}
}
