/*
 * A table of 16-bit values tied to a curve and an integer parameter. Create chooses the subclass
 * from the curve's Kind. FormatBlocks dumps the values as text, ten per line.
 */
using System.Text;

internal abstract class ShortBuffer : CurveDataBase
{
	protected internal int Parameter;

	protected internal short[] Values;

	protected internal ShortBuffer(int count, int parameter)
		: base(null, count)
	{
		Values = new short[count];
		Parameter = parameter;
	}

	protected internal ShortBuffer(Curve curve, int count, int parameter)
		: base(curve, count)
	{
		Parameter = parameter;
		Values = new short[count];
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(StringTable.GetLabel(-535564472));
		stringBuilder.Append(StringTable.GetLabel(-535564418) + Parameter.ToString());
		stringBuilder.Append(StringTable.GetLabel(-535564438) + Parameter.ToString());
		return stringBuilder.Append(']').ToString();
	}

	public virtual string FormatBlocks()
	{
		StringBuilder stringBuilder = new StringBuilder(StringTable.GetLabel(-535564643) + CurveDataBase.LineSeparator);
		stringBuilder.Append(StringTable.GetLabel(-535564670) + Parameter.ToString() + CurveDataBase.LineSeparator);
		// Full rows of ten come first. A final row then starts at 10*(EntryCount/10) and prints
		// the remainder. For example, 23 entries give rows at 0 and 10, then a row at 20 with 3
		// values. That last row header is printed even when the remainder is zero.
		for (int i = 0; i < EntryCount / 10; i++)
		{
			stringBuilder.Append(StringTable.GetLabel(-535564618) + (10 * i).ToString() + StringTable.GetLabel(-535564639));
			for (int j = 0; j < 10; j++)
			{
				stringBuilder.Append(Values[10 * i + j]).Append(' ');
			}
			stringBuilder.Append(CurveDataBase.LineSeparator);
		}
		stringBuilder.Append(StringTable.GetLabel(-535564618) + (10 * (EntryCount / 10)).ToString() + StringTable.GetLabel(-535564639));
		for (int k = 0; k < EntryCount % 10; k++)
		{
			stringBuilder.Append(Values[10 * (EntryCount / 10) + k].ToString() + StringTable.GetLabel(-535622646));
		}
		stringBuilder.Append(CurveDataBase.LineSeparator + CurveDataBase.LineSeparator);
		return stringBuilder.ToString();
	}

	public static ShortBuffer Create(Curve curve, int count, int parameter)
	{
		// Kind 1 selects GammaTable; every other kind gets SampledCurveTable. curve must not be
		// null.
		if (curve.Kind == 1)
		{
			return new GammaTable(curve, count, parameter);
		}
		return new SampledCurveTable(curve, count, parameter);
	}

	public short GetValue(int index)
	{
		return Values[index];
	}
}
