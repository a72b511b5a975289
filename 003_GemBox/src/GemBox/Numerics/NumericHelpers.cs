/*
 * Converts an uppercase hexadecimal string to its decimal string by long multiplication on a
 * little-endian list of decimal digits, with no size limit. It also appends a byte as two
 * uppercase hex characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GemBox.Numerics
{
	internal static class NumericHelpers
	{
		/// <summary>
		/// Only uppercase letters are keys, so a string containing lowercase hex digits is
		/// rejected.
		/// </summary>
		private static readonly IDictionary<char, int> hexDigits = new Dictionary<char, int>
		{
			{ '0', 0  },
			{ '1', 1  },
			{ '2', 2  },
			{ '3', 3  },
			{ '4', 4  },
			{ '5', 5  },
			{ '6', 6  },
			{ '7', 7  },
			{ '8', 8  },
			{ '9', 9  },
			{ 'A', 10 },
			{ 'B', 11 },
			{ 'C', 12 },
			{ 'D', 13 },
			{ 'E', 14 },
			{ 'F', 15 }
		};

		private static readonly string hexChars = "0123456789ABCDEF";

		/// <summary>
		/// Returns false with a null result for null or any non-hex character. An empty string
		/// passes the check and yields "0".
		/// </summary>
		public static bool TryHexToDec(string hexNumber, out string decNumber)
		{
			// Make sure only hexadecimal digits are supplied.
			if (hexNumber == null || hexNumber.Any(digit => !hexDigits.ContainsKey(digit)))
			{
				decNumber = null;
				return false;
			}

			var digits = new List<int> { 0 };

			// Do long multiplication, where each digit is computed in [0..9] range, with increasing power of 16.
			foreach (var hexDigit in hexNumber)
			{
				var carry = Convert.ToInt32(hexDigit.ToString(), 16);

				for (var i = 0; i < digits.Count; i++)
				{
					// Each hex digit multiplies the decimal number so far by 16 and adds the new
					// digit. For "1F", the digits are 1 after '1'; then 'F' gives 1 × 16 + 15 =
					// 31, stored as 1 with a carry of 3, so the result is "31".
					var sum = digits[i] * 16 + carry;

					digits[i] = sum % 10;
					carry = sum / 10;
				}

				while (carry > 0)
				{
					digits.Add(carry % 10);
					carry = carry / 10; // Shift to correctly handle two digit addition.
				}
			}

			// Digits are kept least significant first, so they are reversed for output.
			var chars = digits.Select(d => (char) ('0' + d)).Reverse().ToArray();

			decNumber = new string(chars);
			return true;
		}

		public static void AppendHex(this StringBuilder builder, byte value)
		{
			// The high four bits select the first character and the low four bits the second, so
			// 0x3C appends "3C".
			builder.Append(hexChars[value >> 4]).Append(hexChars[value & 15]);
		}
	}
}
