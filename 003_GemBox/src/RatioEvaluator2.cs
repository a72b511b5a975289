/*
 * Produces a ratio for a pivot value: the value for the full key divided by the value for the same
 * key with trailing nulls removed.
 */
using System;
using System.Globalization;

internal sealed class RatioEvaluator2 : CachedValueReader
{
	public RatioEvaluator2(IPivotItemCollection items)
		: base(items)
	{
	}

	public override object ConvertValue(ValuePair pair)
	{
		// A first element with an empty bklw() collection counts as ratio 1.
		if (pair.First().bklw().Count == 0)
		{
			return 1;
		}
		object value = bmys(pair);
		if (value == null)
		{
			return 0;
		}
		// If the shortened key has no value, the ratio is null rather than a number.
		object total = bmys(new ValuePair(SequenceExtensions2.WithoutTrailingNulls(pair.First()), pair.Second()));
		if (total == null)
		{
			return null;
		}
		// Both values are converted with the invariant culture. A zero total gives infinity or
		// NaN, not an exception.
		return Convert.ToDouble(value, CultureInfo.InvariantCulture) / Convert.ToDouble(total, CultureInfo.InvariantCulture);
	}
}
