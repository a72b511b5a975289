/*
 * A tab-stop collection that reports whether it holds exactly one decimal-aligned tab.
 */
using System.Collections.ObjectModel;

internal sealed class DecimalTabCollection : Collection<TabStop2>
{
	public DecimalTabCollection()
	{
	}

	public bool IsSingleDecimal()
	{
		if (Count == 1)
		{
			return base[0].yup() == TabAlignment.Decimal;
		}
		return false;
	}
}
