using System.Collections.Generic;
using GemBox.Spreadsheet.Charts;

namespace GemBox.Spreadsheet.OpenXml.Drawing {

	/// <summary>
	/// Cached chart data: shared categories plus one entry per series.
	/// </summary>
	internal class ChartCachedData {

		#region Properties (Read/Write)

		public CachedReferenceValue<string> Categories { get; set; }

		internal List<CachedSeries> Series { get; set; } = new();

		#endregion
	}

	/// <summary>
	/// Represents cached chart series data.
	/// </summary>
	internal class CachedSeries {

		#region Properties (Read/Write)

		/// <summary>
		/// Chart Series. Optional value.
		/// </summary>
		public ChartSeries ChartSeries { get; set; }

		/// <summary>
		/// Index of the series.
		/// </summary>
		public int Index { get; set; }

		/// <summary>
		/// Gets the order of the series.
		/// </summary>
		public int Order { get; set; }

		/// <summary>
		/// Cached series name.
		/// </summary>
		public CachedReferenceValue<string> Name { get; set; }

		/// <summary>
		/// Cached series values.
		/// </summary>
		public CachedReferenceValue<object> Values { get; set; }

		/// <summary>
		/// Cached series X values. Optional value.
		/// </summary>
		public CachedReferenceValue<object> XValues { get; set; }

		#endregion
	}
}
