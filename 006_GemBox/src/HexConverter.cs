/*
 * Turns hex strings of any length into decimal strings by long arithmetic on a list of base-10
 * digits, so there is no integer overflow. It also appends a byte as two characters chosen by its
 * nibbles from a resource string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal static class HexConverter
{
    /// <summary>
    /// Only uppercase A–F are keys, so lowercase hex fails validation and makes the method return
    /// false.
    /// </summary>
    private static readonly Dictionary<char, int> hexDigits = new Dictionary<char, int>
    {
        {
            '0',
            0
        },
        {
            '1',
            1
        },
        {
            '2',
            2
        },
        {
            '3',
            3
        },
        {
            '4',
            4
        },
        {
            '5',
            5
        },
        {
            '6',
            6
        },
        {
            '7',
            7
        },
        {
            '8',
            8
        },
        {
            '9',
            9
        },
        {
            'A',
            10
        },
        {
            'B',
            11
        },
        {
            'C',
            12
        },
        {
            'D',
            13
        },
        {
            'E',
            14
        },
        {
            'F',
            15
        }
    };

    public static bool TryHexToDecimal(string hex, out string decimalValue)
    {
        // Null input, or any character outside the table, returns false with a null result. An
        // empty string passes and yields "0".
        if (hex == null || hex.Any((char c) => !hexDigits.ContainsKey(c)))
        {
            decimalValue = null;
            return false;
        }
        // Digits are kept least significant first, starting from zero.
        List<int> digits = new List<int> { 0 };
        for (int i = 0; i < hex.Length; i++)
        {
            int carry = global::System.Convert.ToInt32(hex[i].ToString(), 16);
            // Multiplies the whole number by 16 and adds the new digit. For "1F": after '1' the
            // list is [1]. For 'F', 1*16+15=31 stores 1 with carry 3, and the carry appends 3,
            // giving [1,3], which reads back as "31".
            for (int j = 0; j < digits.Count; j++)
            {
                int product = digits[j] * 16 + carry;
                digits[j] = product % 10;
                carry = product / 10;
            }
            // A leftover carry extends the number with new high-order digits.
            while (carry > 0)
            {
                digits.Add(carry % 10);
                carry /= 10;
            }
        }
        // Reversing puts the most significant digit first, and 48 is the code of '0'.
        char[] value = (from d in digits
                        select d).Reverse().Select((int d) => (char)(48 + d)).ToArray();
        decimalValue = new string(value);
        return true;
    }

    public static void AppendHexByte(this StringBuilder builder, byte value)
    {
        // value >> 4 selects the high nibble and value & 15 the low one, so the high nibble's
        // character is written first.
        builder.Append(ResourceStrings.GetString(-1865058778)[value >> 4]).Append(ResourceStrings.GetString(-1865058778)[value & 15]);
    }
}
