/*
 * Pairs a FontDescriptor2 item with a non-negative weight and formats both as text.
 */
#nullable disable

using System;

internal sealed class Brush3
{
	private readonly FontDescriptor2 m_item;
	private readonly double m_weight;

	public Brush3(FontDescriptor2 item, double weight)
	{
		m_item = item ?? throw new ArgumentNullException(StringTable.bvwc(-1061096395));
		// NaN and negative values are invalid.
		if (!(NumericValue.ValidateDouble(weight) >= 0))
			throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061096440), weight, StringTable.bvwc(-1060900555));
		m_weight = weight;
	}

	/// <summary>
	/// Unlike the public constructor, performs no null or range checks, so callers must pass valid
	/// values themselves.
	/// </summary>
	internal Brush3(double weight, FontDescriptor2 item)
	{
		m_item = item;
		m_weight = weight;
	}

	public FontDescriptor2 GetItem()
	{
		return m_item;
	}

	public double GetWeight()
	{
		return m_weight;
	}

	public override string ToString()
	{
		// A weight of zero is rendered as a fixed string rather than formatted with
		// RangeFormatter.bqkl.
		return GetItem().ToString() +
			StringTable.bvwc(-1060707010) +
			(GetWeight() != 0 ? GetWeight().ToString(RangeFormatter.bqkl) : StringTable.bvwc(-1060880006));
	}
}
