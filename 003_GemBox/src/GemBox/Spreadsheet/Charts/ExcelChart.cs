/*
 * Binds a chart's text and shape formatting to generic format-binding base classes through two
 * private adapter classes. Each adapter gives its base constructor the chart as owner and the
 * chart's default format. It then forwards reads and writes of the current format to the chart's
 * own get and set methods.
 */
using GemBox.DrawingML;
using GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet.Charts
{
	public abstract partial class ExcelChart : ExcelDrawing, 
		IChartElement, ITreeNode, IChartNode, IShapeSource, FormatTarget<ShapeFormatData>, FormatTarget<TextFormatData>
	{
		#region ITextFormat

		private sealed class 
		ChartTextFormatLink
		: 
		TextFormatBinding
		{
			private readonly ExcelChart chart;

			/// <summary>
			/// The chart fills two owner arguments and supplies the default text format. The
			/// current format is never copied here; it is fetched on demand through GetTextFormat.
			/// </summary>
			internal ChartTextFormatLink(ExcelChart owner) : base(owner, owner.GetDefaultTextFormat(), owner, null)
			{
				chart = owner;
			}

			// Property references

			protected override TextFormatData GetTextFormat()
			{
				return chart.GetTextFormatData();
			}

			protected override void SetTextFormat(TextFormatData value)
			{
				chart.SetTextFormatData(value);
			}
		}

		#endregion

		#region IShapeFormat

		private sealed class 
		ChartShapeFormatLink
		:
		ShapeFormatDataNode
		{
			private readonly ExcelChart chart;

			/// <summary>
			/// This mirrors the text link: the base gets the chart and its default shape format,
			/// and the last three arguments are null.
			/// </summary>
			internal ChartShapeFormatLink(ExcelChart owner) : base(owner, owner.GetDefaultShapeFormat(), owner, null, null, null)
			{
				chart = owner;
			}

			// Property references

			protected override ShapeFormatData GetShapeFormat()
			{
				return chart.GetShapeFormatData();
			}

			protected override void SetShapeFormat(ShapeFormatData value)
			{
				chart.SetShapeFormatData(value);
			}
		}

		#endregion
	}
}
