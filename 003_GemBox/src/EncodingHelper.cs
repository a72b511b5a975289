/// <summary>
/// Supplies an encoding looked up by a stored name, a range test for codes 40091 to 40095, and
/// encoding of text into a span.
/// </summary>
internal static class EncodingHelper
{
	public static System.Text.Encoding Encoding => System.Text.Encoding.GetEncoding(StringTable.GetLabel(-535578539));

	public static bool IsInRange(ValueSource2 a)
	{
		int value = (int)a;
		return value >= 40091 && value <= 40095;
	}

	public static int WriteEncoded(string a, System.Span<byte> b)
	{
		return eou.awry(Encoding, a, b);
	}
}
