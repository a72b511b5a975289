/*
 * A plain holder for six signed 16-bit metrics and a validity flag. Values are public to read but
 * set only through internal setters, so they are filled in after construction. Everything starts
 * at zero and false.
 */
using System.Buffers;

internal sealed class MetricsHeader : HeaderBase
{
	private short metric1;

	private short metric2;

	private short metric3;

	private short metric4;

	private short metric5;

	private short metric6;

	/// <summary>
	/// Set by callers; nothing in this class reads it or checks the metrics against it.
	/// </summary>
	private bool isValid;

	public MetricsHeader()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public short GetMetric1()
	{
		return metric1;
	}

	internal void SetMetric1(short value)
	{
		metric1 = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public short GetMetric2()
	{
		return metric2;
	}

	internal void SetMetric2(short value)
	{
		metric2 = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public short GetMetric3()
	{
		return metric3;
	}

	internal void SetMetric3(short value)
	{
		metric3 = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public short GetMetric4()
	{
		return metric4;
	}

	internal void SetMetric4(short value)
	{
		metric4 = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public short GetMetric5()
	{
		return metric5;
	}

	internal void SetMetric5(short value)
	{
		metric5 = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public short GetMetric6()
	{
		return metric6;
	}

	internal void SetMetric6(short value)
	{
		metric6 = value;
	}

	internal bool IsValid()
	{
		return isValid;
	}

	internal void SetIsValid(bool value)
	{
		isValid = value;
	}
}
