/*
 * A chart element that holds several setting objects and an array of column layouts.
 * SumAbsoluteResiduals totals the absolute widths of the layouts that are set.
 */
#nullable disable

internal sealed class SolverContext : ChartElement
{
	internal SeriesState Config;

	internal LabelInfo2 Graph;

	internal ColumnLayout[] ColumnLayouts;

	internal Pen Tolerances;

	internal Brush3 Dimensions;

	internal ImageSize Size;

	internal MarkerStyle CostFunction;

	public SolverContext()
	{
	}

	/// <summary>
	/// Unset layouts are skipped; for example, widths 2, -3 and one unset layout give 5. A null
	/// array throws.
	/// </summary>
	internal double SumAbsoluteResiduals()
	{
		double num = 0d;
		ColumnLayout[] array = ColumnLayouts;
		foreach (ColumnLayout layout in array)
		{
			if (!layout.IsUnset())
			{
				num += System.Math.Abs(layout.GetWidth());
			}
		}
		return num;
	}
}
