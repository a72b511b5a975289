/*
 * Divides the value read for a pair by the value read after ClearAll is applied to the pair's
 * first part.
 */
using System;
using System.Globalization;

internal sealed class RatioEvaluator : CachedValueReader
{
	#region construction

	public RatioEvaluator(IPivotItemCollection items) : base(items) { }

	#endregion

	#region method

	public override object ConvertValue(ValuePair pair)
	{
		object numerator = ReadValue(pair);
		// A missing numerator gives boxed int 0, while a missing denominator gives null. Double
		// division does not throw, so a zero denominator yields infinity or NaN. Example: 3 over
		// 12 gives 0.25.
		if (numerator == null)
			return 0;

		object denominator = ReadValue(new ValuePair(SequenceExtensions2.ClearAll(pair.First()), pair.Second()));
		if (denominator == null)
			return null;

		return Convert.ToDouble(numerator, CultureInfo.InvariantCulture) / Convert.ToDouble(denominator, CultureInfo.InvariantCulture);
	}

	#endregion
}
