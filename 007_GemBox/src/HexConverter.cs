/*
 * Converts uppercase hexadecimal strings of any length to decimal digit strings. It also appends a
 * byte as two characters looked up in a pooled digit string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

static class HexConverter
{
	private static readonly Dictionary<char, int> hexValues = new Dictionary<char, int>()
        {{'0', 0}, {'1', 1}, {'2', 2}, {'3', 3}, {'4', 4}, {'5', 5}, {'6', 6}, {'7', 7}, {'8', 8}, {'9', 9}, {'A', 10}, {'B', 11}, {'C', 12}, {'D', 13}, {'E', 14}, {'F', 15}};

	/// <summary>
	/// Parse hexadecimal.
	/// </summary>
	/// <param name="source">Hexadecimal version.</param>
	/// <param name="decimalVersion">Decimal version.</param>
	public static bool TryHexToDecimal(string source, out string decimalVersion)
	{
		// Lowercase a–f fail this check. An empty string passes and yields "0".
		if (source == null || source.Any(x => !hexValues.ContainsKey(x)))
		{
			decimalVersion = null;
			return false;
		}

		int tempDouble;
		// Holds decimal digits, least significant first. Each hex digit multiplies the number by
		// 16 and adds the carry. For example, "FF" goes [5,1], then [5,5,2], which prints as
		// "255".
		List<int> decimalArray = new List<int>() {0};
		foreach (char hexChar in source)
		{
			tempDouble = Convert.ToInt32(hexChar.ToString(), 16);
			for (var subDivision = 0; subDivision < decimalArray.Count; subDivision++)
			{
				int currentValue = decimalArray[subDivision] * 16 + tempDouble;
				decimalArray[subDivision] = currentValue % 10;
				tempDouble = currentValue / 10;
			}
			for (; tempDouble > 0; tempDouble = tempDouble / 10)
			{
				decimalArray.Add(tempDouble % 10);
			}
		}

		// Adds 48 to each digit to get its character and reverses the list, so the most
		// significant digit comes first.
		var decimalArray2 = decimalArray.Select(x => (char)(48 + x)).Reverse().ToArray();
		decimalVersion = new string(decimalArray2);
		return true;
	}

	public static void AppendHexByte(this StringBuilder builder, byte v)
	{
		// Looks up the high nibble, then the low nibble, in the same pooled string.
		builder.Append(StringPool.GetString(-1530346101)[v >> 4]).Append(StringPool.GetString(-1530346101)[v & 0x0F]);
	}
}
