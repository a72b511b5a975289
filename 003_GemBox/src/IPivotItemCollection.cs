using System;
using System.Collections.Generic;

/// <summary>Shared options.</summary>
internal interface IPivotItemCollection
{
	/// <summary>Adds a context.</summary>
	void Add(ChartContext visitor);

	/// <summary>Gets whether there are no values.</summary>
	bool IsEmpty();

	/// <summary>Finds labels.</summary>
	INodeLink Find(PivotFieldSelection allValueOptions, Predicate<ChartContext> labelValueCondition);

	/// <summary>Gets items.</summary>
	IEnumerable<PivotTableBuilder2> GetItems();

	/// <summary>Creates collapsed copy.</summary>
	IPivotItemCollection CloneCollapsed();

	/// <summary>Creates collapsed copy with limited values.</summary>
	IPivotItemCollection CloneCollapsed(GemBox.Spreadsheet.PivotTables.PivotField field, PivotFieldSelection axisOptions);
}
