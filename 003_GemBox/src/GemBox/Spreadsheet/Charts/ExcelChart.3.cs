/*
 * Builds two private hosts that keep the chart in _chart: one on ChartElementBase with the chart's
 * formatter data, the other on ChartFormatBase with its text formatter data.
 */
using GemBox.DrawingML;
using GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet.Charts;

public abstract partial class ExcelChart : ExcelDrawing, IChartLayout, IChartObject, IChartFormattable, IChartNamed, IFormatHolder<ShapeFormatData>, IFormatHolder<TextFormatData>
{
	private sealed partial class ChartFormatHost : ChartElementBase
	{
		internal ChartFormatHost(ExcelChart chart) : base(chart, chart.GetFormatterData(), chart, null)
		{
			_chart = chart;
		}
	}

	private sealed partial class ChartAreaHost : ChartFormatBase
	{
		internal ChartAreaHost(ExcelChart chart) : base(chart, chart.GetTextFormatterData(), chart, null, null, null)
		{
			_chart = chart;
		}
	}
}
