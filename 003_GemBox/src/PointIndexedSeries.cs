/*
 * Chart series that keeps an optional highlight index and changes how its data points are
 * refreshed.
 */
using System.Diagnostics;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;

internal sealed class PointIndexedSeries : ChartSeries {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.Nullable<int> m_highlight_index;

	internal PointIndexedSeries() {
	}

	internal System.Nullable<int> GetHighlightIndex() => m_highlight_index;
	internal void SetHighlightIndex(System.Nullable<int> a) => m_highlight_index = a;

	/// <summary>
	/// With deok set, no argument and cowy() false, each point gets the format
	/// ChartFillFactory.awdd returns for its position. Every other case uses the base refresh.
	/// </summary>
	internal override void UpdateDataPoints(string a = null) {
		if (deok != null && a == null && !cowy()) {
			var points = DataPoints;

			for (int i = 0, count = points.Count; i < count; ++i)
				FormatApplier.dbfu<ShapeFormatData>((FormatTarget<ShapeFormatData>)points[i], ChartFillFactory.awdd(i));
		}
		else {
			base.UpdateDataPoints(a);
		}
	}

	internal override void ResetSeries() {
		covp(null);
		cowf(true);
	}
}
