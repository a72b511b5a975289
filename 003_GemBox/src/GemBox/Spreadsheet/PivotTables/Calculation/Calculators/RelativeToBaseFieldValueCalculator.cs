/*
 * Abstract base for values that compare a cell's vector with a second vector in which the base
 * field's item is swapped out; subclasses supply the two-vector Calculate. The swap target is
 * either the data field's fixed base item or the neighbour of the current item in the base field's
 * item list, chosen by BaseItemPosition. Null is returned whenever no base vector can be formed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Calculators
{
	internal abstract class RelativeToBaseFieldValueCalculator : CalculatorBase
	{
		#region Constructors

		public RelativeToBaseFieldValueCalculator(PivotTableContext pivotTableContext, PivotField dataField,
			IDimension dataHierarchy, IDimension rowHierarchy, IDimension columnHierarchy)
			: base(dataHierarchy)
		{
			this.dataField = dataField;
			this.baseFieldContext = new BaseFieldContext(pivotTableContext, dataField, rowHierarchy, columnHierarchy);
		}

		#endregion

		#region Methods

		public override object Calculate(RowColumnVector vector)
		{
			if (this.dataField == null || this.baseFieldContext.HasBaseFieldInformation == false) return null;

			RowColumnVector baseFieldVector;
			if (dataField.BaseItemPosition == PivotItemPosition.CurrentItem)
			{
				baseFieldVector = this.baseFieldContext.
					ReplacePivotCacheItemOnBaseFieldPosition(vector, dataField.BaseItem.CacheItem);
			}
			else
			{
				baseFieldVector = this.ReplaceBaseFieldDimensionBasedOnBaseItemPosition(vector);
			}

			if (baseFieldVector == null) return null;

			return this.Calculate(vector, baseFieldVector);
		}

		public abstract object Calculate(RowColumnVector currentVector, RowColumnVector baseVector);

		private RowColumnVector ReplaceBaseFieldDimensionBasedOnBaseItemPosition(RowColumnVector vector)
		{
			PivotCacheItem currentCacheItem = this.baseFieldContext.GetCurrentBaseFieldPivotCacheItem(vector);

			if (currentCacheItem == null) return null;

			IList<PivotCacheItem> cacheItems = this.baseFieldContext.GetAllPivotCacheItemsForBaseField(vector);

			int currentIndex = cacheItems.IndexOf(currentCacheItem);
			if (currentIndex < 0) return null;

			// Next steps forward; any other position here steps back.
			int baseFieldIndex = currentIndex + (dataField.BaseItemPosition == PivotItemPosition.Next ? 1 : -1);

			// Past either end the unchanged vector is used; e.g. items A, B, C with current C and
			// Next gives index 3, so C is compared with itself.
			if (baseFieldIndex < 0 || baseFieldIndex >= cacheItems.Count) return vector;

			return this.baseFieldContext.ReplacePivotCacheItemOnBaseFieldPosition(vector, cacheItems[baseFieldIndex]);
		}

		#endregion

		#region Fields

		private readonly PivotField dataField;
		private readonly BaseFieldContext baseFieldContext;

		#endregion
	}
}
