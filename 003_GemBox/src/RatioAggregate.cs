/*
 * Computes a pivot value as the ratio of an item's raw value to its base item's raw value. Both
 * values are fetched through the sorter's bmys and converted to double with the invariant culture.
 */
using System;
using System.Globalization;

using GemBox.Spreadsheet.PivotTables;

internal sealed class RatioAggregate : PivotItemSorter {

	public RatioAggregate(PivotTableLayout layout, PivotField field, IPivotItemCollection first, IPivotItemCollection second, IPivotItemCollection third) : base(layout, field, first, second, third) {}


	public override object CompareItems(ValuePair item, ValuePair baseItem) {
		var raw = base.bmys(baseItem);
		var raw1 = base.bmys(item);
		// Returns null when either raw value is missing. A zero base follows double division and
		// gives infinity or NaN instead of throwing.
		if (raw != null && raw1 != null) {
			return Convert.ToDouble(raw1, CultureInfo.InvariantCulture) / Convert.ToDouble(raw, CultureInfo.InvariantCulture);
		}

		return null;
	}
}
