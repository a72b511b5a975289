/// <summary>
/// Parses a table from a byte array at offset c: three header values at c, c+4 and c+8, then
/// entryCount two-byte values stored into values in reverse order. The count is checked against the
/// bytes left after the 12-byte header, so a negative or oversized count throws
/// ArgumentOutOfRangeException.
/// </summary>
internal sealed class NumericTable : FormatRecord
{
	public int version;

	public int flags;

	public int entryCount;

	public int[] values;

	private static readonly string newLine = System.Environment.NewLine;

	protected internal NumericTable(int a, byte[] b, int c, int d)
		: base(a, b, c, c + 8)
	{
		version = BinaryHelper.bbso(b, c);
		flags = BinaryHelper.bbso(b, c + 4);
		entryCount = BinaryHelper.bbso(b, c + 8);
		if (entryCount < 0 || entryCount > ((long)b.Length - c - 12) / 2)
		{
			throw new System.ArgumentOutOfRangeException(nameof(b));
		}
		values = new int[entryCount];
		for (int i = 0; i < entryCount; i++)
		{
			// Example: with 3 entries, the value at c+12 lands in values[2] and the value at c+16
			// in values[0]; the mask keeps each value in 0 to 65535.
			values[entryCount - 1 - i] = BinaryHelper.bbsl(b, c + 12 + i * 2) & 0xFFFF;
		}
	}

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(StringTable.GetLabel(-535625516)).Append(base.ToString()).Append(newLine);
		stringBuilder.Append(StringTable.GetLabel(-535563559) + System.Convert.ToString(entryCount) + newLine);
		stringBuilder.Append(StringTable.GetLabel(-535563570) + System.Convert.ToString(values.Length) + newLine);
		for (int i = 0; i < entryCount; i++)
		{
			stringBuilder.Append(BinaryHelper.bbsr(values[i]) + newLine);
		}
		return stringBuilder.Append(']').ToString();
	}

	public static double ToDouble(int a)
	{
		return Curve.bauu(a);
	}

	public static short ToInt16(int a)
	{
		return Curve.bauv(a);
	}

	public static double ToDoubleAlternate(int a)
	{
		return Curve.bauw(a);
	}

	public int GetValue(int a)
	{
		return values[a];
	}
}
