/// <summary>
/// Fills xtm with count bytes by sampling the curve's blcx points at evenly spaced positions,
/// blending the Curve.bauu levels of the two neighbouring points linearly and scaling by maxValue
/// with round-half-up.
/// </summary>
internal sealed class ArrayInterpolator : awb
{
	public ArrayInterpolator(Curve curve, int count, byte maxValue)
		: base(curve, count, maxValue)
	{
		// E.g. blcx 5 and count 9 give step 0.5, so entry 3 sits at position 1.5.
		double step = (double)(curve.blcx - 1) / (double)(count - 1);
		for (int i = 0; i < count; i++)
		{
			double position = (double)i * step;
			double lowerPosition = global::System.Math.Floor(position);
			int lower = (int)lowerPosition;
			int upper = (int)global::System.Math.Ceiling(position);
			double level;
			if (lower == upper)
			{
				level = Curve.bauu(curve.baux(lower));
			}
			else
			{
				double lowerLevel = Curve.bauu(curve.baux(lower));
				double upperLevel = Curve.bauu(curve.baux(upper));
				level = lowerLevel + (upperLevel - lowerLevel) * (position - lowerPosition);
			}
			xtm[i] = (byte)global::System.Math.Floor(level * (double)maxValue + 0.5);
		}
	}
}
