/// <summary>
/// Decides whether a line layout's column widths must be worked out again, using the layout's own
/// grid and the columns of the box it was built from.
/// </summary>
internal sealed class ChangeAnalyzer : PairedHostBase<LayoutBox, LineLayout> {
	
	public ChangeAnalyzer(LineLayout layout) : base(layout.GetBox(), layout) {
	}
	
	private static bool AreAllColumnsFixed(global::System.Collections.ObjectModel.ReadOnlyCollection<Column> columns) {
		for (int i = 0; i < columns.Count; i++) {
			Column column = columns[i];
			if (!column.GetWidth().IsFixed()) {
				return false;
			}
			
			// Skips ahead by the first cell's span plus the loop's own increment, so span 1 at
			// index 0 makes index 2 the next column checked. Each column checked needs at least
			// one cell.
			i += column.GetCells()[0].GetSpan();
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns true when the layout changed or when its widths are mixed. An empty or all-fixed
	/// grid gives false, and an all-auto grid recalculates only if the primary's columns are all
	/// auto too.
	/// </summary>
	internal bool NeedsRecalculation() {
		if (this.GetSecondary().IsChanged()) {
			return true;
		}
		
		global::System.Collections.ObjectModel.ReadOnlyCollection<Column> columns = this.GetSecondary().GetGrid().Columns();
		int autoCount = global::System.Linq.Enumerable.Count(columns, column => column.GetWidth().IsAuto());
		if (ChangeAnalyzer.AreAllColumnsFixed(columns)) {
			return false;
		}
		
		if (columns.Count != autoCount) {
			return true;
		}
		
		global::System.Collections.ObjectModel.ReadOnlyCollection<Column> primaryColumns = this.GetPrimary().Columns();
		int primaryAutoCount = global::System.Linq.Enumerable.Count(primaryColumns, column => column.GetWidth().IsAuto());
		if (primaryColumns.Count == primaryAutoCount) {
			return true;
		}
		
		return false;
	}
	
}
