/*
 * Base for axis renderers whose default title comes from StringTable. ComputeOffset works out the
 * space per label from the plot area, the secondary axis and the legend.
 */
namespace GemBox.Spreadsheet
{
	internal abstract class SeriesLabelBase : AxisRenderer4
	{
		protected SeriesLabelBase(ChartContext2 context) : base(context) {
		}

		protected override string GetDefaultTitle() {
			return StringTable.GetLabel(-535580147);
		}

		/// <summary>
		/// Rotation is taken modulo 180, so only 0 and 90 get a computed size; other values,
		/// including negatives such as -90, give double.MaxValue. aligned is true for the primary
		/// axis at 0 or the secondary axis at 90. Example for the primary axis at 0: with plot
		/// width 400, secondary axis width 40, label width 20 and a side legend 60 wide, the result
		/// is (400 - 40 - 20 - 60) * 0.5 = 140.
		/// </summary>
		protected static double ComputeOffset(ChartContext2 context, int count, bool primary, out bool aligned) {
			var chart = (ChartModel2)context.GetChart()!;
			var primaryAxis = chart.PrimaryAxis;
			var secondaryAxis = chart.SecondaryAxis;
			var rotation = primaryAxis.Definition.GetTextProperties().GetRotation() % 180;
			var legend = chart.Legend?.Info;
			var legendAtSide = legend != null && (legend.GetPosition() == Edge2.Left || legend.GetPosition() == Edge2.Right);
			var legendAtEdge = legend != null && (legend.GetPosition() == Edge2.Top || legend.GetPosition() == Edge2.Bottom);
			var legendWidth = legendAtSide ? chart.Legend!.GetWidth() : 0d;
			var legendHeight = legendAtEdge ? chart.Legend!.GetHeight() : 0d;

			aligned = primary ? rotation == 0 : rotation == 90;

			return primary ?
				rotation switch {
					90 => (context.GetPlotArea().GetHeight() - secondaryAxis.GetHeight() - legendHeight) / count,
					0 => (context.GetPlotArea().GetWidth() - secondaryAxis.GetWidth() - secondaryAxis.LabelSize.GetWidth() - legendWidth) * 0.5d,
					_ => double.MaxValue
				} :
				rotation switch {
					0 => (context.GetPlotArea().GetWidth() - secondaryAxis.GetWidth() - legendWidth) / count,
					90 => (context.GetPlotArea().GetHeight() - legendHeight) * 0.5d,
					_ => double.MaxValue
				};
		}
	}
}
