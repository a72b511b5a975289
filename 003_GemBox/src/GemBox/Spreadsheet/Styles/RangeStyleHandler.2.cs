using System.Collections.Generic;
using GemBox.Spreadsheet.Styles.Utility;
using External.Collections;
using GemBox.Spreadsheet.Data;

namespace GemBox.Spreadsheet.Styles
{
	internal sealed class RangeStyleHandler : AbstractStyleHandler, IFormatHolder<CellFormatData>
	{
		/// <summary>
		/// Gets enumerator for columns or rows.
		/// </summary>
		/// <param name="returnAllItems">
		/// <c>true</c> if all items between <paramref name="firstIndex"/> and <paramref name="lastIndex"/>
		/// should be enumerated; <c>false</c> if only existing items should be enumerated.
		/// </param>
		private static IEnumerable<T> EnumerateItems<T>(bool returnAllItems, IList<T> items, int firstIndex, int lastIndex)
			where T : ExcelColumnRowBase
		{
			// When only existing items are wanted, the caller's lastIndex is ignored and the list
			// end is used instead. For example, firstIndex 2, lastIndex 10 and Count 5 visit
			// indexes 2 to 4.
			if (!returnAllItems)
				lastIndex = items.Count - 1;

			for (int i = firstIndex; i <= lastIndex; i++)
			{
				T item = items[i];
				// Items whose data handler returns null count as not existing and are skipped.
				if (!returnAllItems && item.DataHandler.Get() == null)
					continue;

				yield return item;
			}
		}
	}
}
