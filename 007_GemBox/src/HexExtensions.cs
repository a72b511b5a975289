/*
 * Converts byte arrays to hexadecimal text through the Resources.HexGuide lookup, and parses
 * hexadecimal text back into bytes.
 */
using System;
using System.Text;

#nullable disable

internal
static
class HexExtensions
{
	public
	static
	string ToHexString(this byte[] value)
	{
		var stringBuilder = new StringBuilder(value.Length * 2);
		return value.ToHexString(stringBuilder).ToString();
	}

	public
	static
	StringBuilder ToHexString(this byte[] value, StringBuilder stringBuilder)
	{
		Guard.ThrowIfNull(value, "value");

		foreach (var b in value)
		{
			// High nibble first, so each byte becomes two characters taken from HexGuide at
			// positions 0 to 15.
			stringBuilder.Append(Resources.HexGuide[b >> 4]);
			stringBuilder.Append(Resources.HexGuide[b & 0xF]);
		}

		return stringBuilder;
	}

	public
	static
	byte[] FromHexString(this string value)
	{
		var result = new byte[value.Length / 2];

		for (var i = 0; i < value.Length; i++)
		{
			var x = value[i];
			// Each digit shifts the byte for its pair left by four bits and ORs itself in.
			// Example: "1F" sets byte 0 to 1, then to 0x10 | 15 = 0x1F.
			result[i >> 1] <<= 4;
			result[i >> 1] |= HexToByte(x);
		}

		return result;
	}

	private
	static
	byte HexToByte(char hex)
	{
		if (hex >= '0' && hex <= '9')
			return (byte) (hex - '0');
		else if (hex >= 'A' && hex <= 'F')
			return (byte) (hex - 'A' + 10);
		else if (hex >= 'a' && hex <= 'f')
			return (byte) (hex - 'a' + 10);

		// Any character outside 0-9, A-F and a-f stops the parse with this exception.
		throw new ArgumentOutOfRangeException("hex");
	}
}
