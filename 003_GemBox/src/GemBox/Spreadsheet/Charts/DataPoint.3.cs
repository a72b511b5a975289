/*
 * Declares three private nested classes for a chart data point. Each passes the point, a value
 * read from it and the point again to its base constructor, then assigns the point to an inherited
 * member.
 */
using GemBox.DrawingML;
using dia = GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a <b>DataPoint</b> object in a chart.
	/// </summary>
	public sealed partial class DataPoint : kkl, evs, lcy, fhl<dia.ShapeFormatData>, fhl<TextFormatData>, khx, ty<PictureOptionsData>, fhl<PictureOptionsData>
	{
		private sealed class ShapeFormatSource : gb
		{
			internal ShapeFormatSource(DataPoint dataPoint)
				: base(dataPoint, dataPoint.cbvu(), dataPoint, null)
				=> this.cbwg = dataPoint;
		}

		private sealed class TextFormatSource : ess
		{
			internal TextFormatSource(DataPoint dataPoint)
				: base(dataPoint, dataPoint.cbvs(), dataPoint, null, null, null)
				=> this.cbwr = dataPoint;
		}

		private sealed class LinkedTextFormatSource : ess
		{
			/// <summary>
			/// Unlike TextFormatSource, this reads its value from cbvn and passes the point as the
			/// last base argument instead of null.
			/// </summary>
			internal LinkedTextFormatSource(DataPoint dataPoint)
				: base(dataPoint, dataPoint.cbvn(), dataPoint, null, null, dataPoint)
				=> this.cbxv = dataPoint;
		}
	}
}
