/*
 * Base for pivot value calculations that compare each value with a base item from a base field.
 * ConvertValue finds that base value through a RankSource and hands both values to the subclass's
 * CompareItems. It returns null whenever no comparison is possible.
 */
using System.Collections.Generic;

using GemBox.Spreadsheet.PivotTables;

internal abstract class PivotItemSorter : CachedValueReader {

	private readonly PivotField baseField;
	private readonly RankSource rankSource;

	public abstract object CompareItems(ValuePair value, ValuePair baseValue);

	public PivotItemSorter(PivotTableLayout layout, PivotField baseField, IPivotItemCollection values, IPivotItemCollection rowItems, IPivotItemCollection columnItems)
		: base(values) {

		this.baseField = baseField;
		this.rankSource = new RankSource(layout, baseField, rowItems, columnItems);
	}

	public override object ConvertValue(ValuePair value) {
		if (this.baseField == null || !this.rankSource.HasItems()) {
			return null;
		}

		ValuePair baseValue;

		if (this.baseField.BaseItemPosition == PivotItemPosition.Specific) {
			baseValue = this.rankSource.GetItemValue(value, this.baseField.BaseItem.GetSourceItem());
		} else {
			baseValue = this.GetRelativeBaseValue(value);
		}

		if (baseValue == null) {
			return null;
		}

		return this.CompareItems(value, baseValue);
	}

	/// <summary>
	/// Picks the sibling after or before the value's item, depending on BaseItemPosition. With
	/// siblings A, B, C and Next, B uses C; at C the index 3 is out of range, so the value itself
	/// is returned and compared with itself.
	/// </summary>
	private ValuePair GetRelativeBaseValue(ValuePair value) {
		WorksheetItem item = this.rankSource.FindItem(value);

		if (item == null) {
			return null;
		}

		IList<WorksheetItem> items = this.rankSource.GetSiblingItems(value);
		int index = items.IndexOf(item);

		if (index < 0) {
			return null;
		}

		int baseIndex = index + (this.baseField.BaseItemPosition == PivotItemPosition.Next ? 1 : -1);

		if (baseIndex < 0 || baseIndex >= items.Count) {
			return value;
		}

		return this.rankSource.GetItemValue(value, items[baseIndex]);
	}
}
