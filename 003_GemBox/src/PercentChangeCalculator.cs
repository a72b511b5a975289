/*
 * Pivot item comparison that gives the relative change of one item's record value against a base
 * item's value.
 */
using System;
using System.Globalization;
using GemBox.Spreadsheet.PivotTables;

internal sealed class PercentChangeCalculator : PivotItemSorter
{
	public PercentChangeCalculator(
		PivotTableLayout layout,
		PivotField pivotField,
		IPivotItemCollection valueField,
		IPivotItemCollection valueField2,
		IPivotItemCollection valueField3)
		: base(layout, pivotField, valueField, valueField2, valueField3)
	{
	}

	public override object CompareItems( ValuePair elementory, ValuePair totallyElementory )
	{
		// Comparing an item with itself gives null, as does a missing value on either side.
		// Example: base 80 and item 100 give (100 - 80) / 80 = 0.25.
		if ((elementory.Equals(totallyElementory)))
			return null;

		object unitePrevios = GetRecordValue(totallyElementory);
		object uniteCurrent = GetRecordValue(elementory);

		if (unitePrevios != null && uniteCurrent != null)
			return (Convert.ToDouble(uniteCurrent, CultureInfo.InvariantCulture) - Convert.ToDouble(unitePrevios, CultureInfo.InvariantCulture)) /
				Convert.ToDouble(unitePrevios, CultureInfo.InvariantCulture);
		else
			return null;
	}

}
