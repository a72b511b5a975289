/*
 * Declares two private nested classes for a chart. Each passes the chart, a value read from it and
 * the chart again to its base constructor, then assigns the chart to an inherited member.
 */
using GemBox.DrawingML;
using dia = GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents an embedded chart in an ExcelWorksheet.
	/// </summary>
	public abstract partial class ExcelChart : ExcelDrawing, gti, kkl, evs, lcy, fhl<dia.ShapeFormatData>, fhl<TextFormatData>
	{
		private sealed class TextFormatSource : ess
		{
			internal TextFormatSource(ExcelChart chart)
				: base(chart, chart.ccao(), chart, null, null, null)
				=> this.ccda = chart;
		}

		private sealed class ShapeFormatSource : gb
		{
			internal ShapeFormatSource(ExcelChart chart)
				: base(chart, chart.ccas(), chart, null)
				=> this.ccfg = chart;
		}
	}
}
