internal sealed partial class CellLocator : bvk {
	/// <summary>
	/// Stores the table, row and cell exactly as given, with no null checks.
	/// </summary>
	public CellLocator(aeu table, bey row, ddf cell) {
		aohn = table;
		aoho = row;
		aohp = cell;
	}
}
