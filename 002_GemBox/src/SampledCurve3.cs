/*
 * Maps byte indexes to double values in two modes chosen by sampleCount. While it is zero, values
 * is a dense array starting at minIndex and indexes outside minIndex..maxIndex read as
 * DefaultValue. After AddSample, values is addressed by the index directly, while minIndex and
 * maxIndex track the range seen.
 */
using System;

internal sealed class SampledCurve3 : ScaleProvider
{
	#region Fields

	private readonly double[] values;
	internal readonly double DefaultValue;
	private byte minIndex;
	private byte maxIndex;
	private byte sampleCount;

	#endregion

	#region Constructors

	public SampledCurve3(byte minIndex, byte maxIndex, double[] values, double defaultValue)
	{
		this.minIndex = minIndex;
		this.maxIndex = maxIndex;
		this.values = values;
		this.DefaultValue = defaultValue;
	}

	internal SampledCurve3()
	{
		// Starting min at 255 and max at 0 makes the first AddSample set both; e.g. a sample at 10
		// gives the range 10..10.
		this.minIndex = 255;
		this.maxIndex = 0;
		this.values = new double[256];
		this.DefaultValue = double.NaN;
	}

	#endregion

	public byte GetMinIndex()
	{
		return minIndex;
	}

	public byte GetMaxIndex()
	{
		return maxIndex;
	}

	internal byte GetPointCount()
	{
		return sampleCount;
	}

	public double this[byte index]
	{
		get
		{
			if (sampleCount == 0)
			{
				if (index < minIndex || index > maxIndex)
					return DefaultValue;
				// E.g. with minIndex 5, index 7 reads values[2].
				return values[index - minIndex];
			}
			return values[index];
		}
		internal set
		{
			if (sampleCount == 0)
			{
				// In range mode only indexes inside minIndex..maxIndex can be written.
				if (index < minIndex || index > maxIndex)
					throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898151093));
				values[index - minIndex] = value;
				return;
			}
			values[index] = value;
		}
	}

	/// <summary>
	/// Same lookup as the indexer over int indexes; in range mode a negative or out-of-range index
	/// yields DefaultValue.
	/// </summary>
	public override double GetScale(int index)
	{
		double result;
		if (sampleCount == 0)
			result = index >= minIndex && index <= maxIndex ? values[index - minIndex] : DefaultValue;
		else
			result = values[index];
		return result;
	}

	internal void AddSample(byte index, double value)
	{
		if (index < minIndex)
			minIndex = index;
		if (index > maxIndex)
			maxIndex = index;
		// Stored at the raw index, matching the direct lookup used once sampleCount is nonzero.
		values[index] = value;
		sampleCount++;
	}
}
