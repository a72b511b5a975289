/*
 * Tab stop collection; IsSingleDecimal is true only for exactly one Decimal stop.
 */
using System.Collections.ObjectModel;

internal sealed class ShadowEffect : Collection<TabStop>
{
	public ShadowEffect()
	{
	}

	public bool IsSingleDecimal()
	{
		if (Count == 1)
		{
			return base[0].GetAlignment() == TabAlignment2.Decimal;
		}

		return false;
	}
}
