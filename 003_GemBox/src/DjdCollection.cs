/// <summary>
/// Chart model storing SolverContext items, both flat and grouped; both arrays start null.
/// </summary>
internal sealed class DjdCollection : ChartModel2 {

	internal SolverContext[][] groups;

	internal SolverContext[] items;

	public DjdCollection(ChartContext2 rasterizer) : base(rasterizer) {
	}
}
