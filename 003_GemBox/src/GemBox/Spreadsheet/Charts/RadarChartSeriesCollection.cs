/*
 * Collects a radar chart's series. Each new series gets the owner's octant, but only when the
 * owning chart has a non-null Charts collection.
 */
namespace GemBox.Spreadsheet.Charts
{
	public sealed class RadarChartSeriesCollection
	: 
	ChartSeriesCollection<RadarChartSeries>
	{
		#region RadarChartSeriesCollection

		internal RadarChartSeriesCollection(RadarChart owner) : base(owner) {}

		#region Properties

		internal RadarChart OwnerChart() => (RadarChart) GetOwner();

		#endregion

		#endregion

		#region ChartSeriesCollection

		protected override RadarChartSeries CreateItem()
		{
			var result = new RadarChartSeries();

			// The null-conditional check also skips the assignment when the collection has no
			// owner.
			if (OwnerChart()?.Charts != null)
				result.Octant = OwnerChart().GetOctant();
			
			return result;
		}

		#endregion
	}
}
