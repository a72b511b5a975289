/*
 * A chart series that holds an optional cached index. Under one set of conditions it styles each
 * data point with a fill chosen by position. Otherwise it defers to the base series.
 */
using System.Diagnostics;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;

internal sealed class SeriesWithCachedIndex : ChartSeries
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int? cachedIndex;

    internal SeriesWithCachedIndex()
    {
    }

    internal int? GetCachedIndex() => cachedIndex;
    internal void SetCachedIndex(int? value) => cachedIndex = value;

    internal override void ApplyDataPointFormats(string? propertyName = null)
    {
        // Point i gets ChartFillFactory.awdd(i), so fills depend only on position. The base path
        // is taken whenever a property name is given.
        if (deok != null && propertyName == null && !cowy())
        {
            var dataPoints = DataPoints;
            for (int i = 0, count = dataPoints.Count; i < count; i++)
                FormatApplier.dbfu<ShapeFormatData>(dataPoints[i], ChartFillFactory.awdd(i));
        }
        else base.ApplyDataPointFormats(propertyName);
    }

    /// <summary>
    /// Clears the covp setting and sets the cowf flag, without calling the base implementation.
    /// </summary>
    internal override void ResetPlotSettings()
    {
        covp(null);
        cowf(true);
    }
}
