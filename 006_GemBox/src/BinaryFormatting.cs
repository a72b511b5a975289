using System;

internal static class BinaryFormatting
{
	/// <summary>
	/// Pads with '0' on the left up to arrayLength; longer strings are left as is. Example: 5 with
	/// length 4 gives "0101".
	/// </summary>
	public static string ToBinaryString(int value, int arrayLength)
	{
		string text = Convert.ToString(value, 2);
		if (text.Length < arrayLength)
		{
			text = new string('0', arrayLength - text.Length) + text;
		}
		return text;
	}

	public static string ToBinaryString(byte value, int arrayLength)
	{
		string text = Convert.ToString(value, 2);
		if (text.Length < arrayLength)
		{
			text = new string('0', arrayLength - text.Length) + text;
		}
		return text;
	}
}
