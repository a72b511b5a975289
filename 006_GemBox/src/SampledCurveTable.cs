/*
 * Resamples the source's values into bora with destinationLength entries, using linear
 * interpolation and scaling each entry by maxDiff.
 */
using System;

internal sealed class SampledCurveTable : CurveBase
{
	public SampledCurveTable(BorderSide source, int destinationLength, int maxDiff) : base(source, destinationLength, maxDiff)
	{
		// Maps the first and last destination indices onto the first and last source entries; for
		// example, soe 5 and length 3 give step 2 and positions 0, 2 and 4.
		double step = (double)(source.soe - 1) / (double)(destinationLength - 1);
		for (int i = 0; i < destinationLength; i++)
		{
			double position = i * step;
			double lower = Math.Floor(position);
			int lowerIndex = (int)lower;
			int upperIndex = (int)Math.Ceiling(position);
			double value;
			if (lowerIndex == upperIndex)
			{
				value = BorderSide.ahvc(source.ahvf(lowerIndex));
			}
			else
			{
				double lowerValue = BorderSide.ahvc(source.ahvf(lowerIndex));
				double upperValue = BorderSide.ahvc(source.ahvf(upperIndex));
				// Example: position 1.5 with values 0.2 and 0.6 gives 0.4.
				value = lowerValue + (upperValue - lowerValue) * (position - lower);
			}
			// Adding 0.5 before Floor rounds to the nearest integer.
			this.bora[i] = (int)Math.Floor(value * maxDiff + 0.5);
		}
	}
}
