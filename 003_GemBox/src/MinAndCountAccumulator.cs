/*
 * Keeps a running minimum over boolean and numeric values and a count of every non-empty value,
 * and can fold in another accumulator's partial result.
 */
using System;

internal sealed class MinAndCountAccumulator : INodeLink
{
	#region field

	private uint count;
	/// <summary>
	/// Starts at double.MaxValue, so Variance returns double.MaxValue if no boolean or number was
	/// added.
	/// </summary>
	private double minimum = double.MaxValue;

	#endregion

	#region construction

	public MinAndCountAccumulator() { }

	#endregion

	#region INodeLink

	public object Variance() => minimum;

	public uint Count() => count;

	public void Add(WorksheetItem item)
	{
		CalcValue value = item.GetContext();
		double number;

		if (value is BooleanNode booleanValue)
		{
			// Booleans count as 1 or 0. Example: adding true, 5, text and an empty value gives
			// minimum 1 and count 3.
			number = booleanValue.GetBoolean() ? 1d : 0d;
			if (number < minimum)
				minimum = number;
		}
		else if (value is NumericValue numericValue)
		{
			number = numericValue.GetValue4();
			if (number < minimum)
				minimum = number;
		}

		if (!(value is EmptyValue))
			count++;
	}

	public void Merge(INodeLink other)
	{
		var accumulator = other as MinAndCountAccumulator;
		// Merging only works between two MinAndCountAccumulator instances; any other INodeLink
		// throws ArgumentException.
		if (accumulator == null)
			throw new ArgumentException(StringTable.GetLabel(-535045466), StringTable.GetLabel(-535045611));

		count += accumulator.count;
		if (accumulator.minimum < minimum)
			minimum = accumulator.minimum;
	}

	#endregion
}
