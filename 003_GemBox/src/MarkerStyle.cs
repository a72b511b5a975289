/// <summary>
/// Plain holder of a marker's size, symbol, fill and border, filled in directly by callers such as
/// ScatterLayerBuilder.ComputeMarkers.
/// </summary>
internal sealed class MarkerStyle : ChartElement
{
	internal double width;

	internal double height;

	internal MarkerSymbol symbol;

	internal Brush3 fill;

	internal Brush3 border;

	public MarkerStyle()
	{
	}
}
