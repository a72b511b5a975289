/*
 * Turns a spreadsheet chart model into the chart object model used by the external renderer.
 * Convert is the single entry point: it creates the target chart from the source type and
 * grouping, sets the number formatter, builds the X label series, then converts the value series,
 * title, legend, data labels and axes in that order. The label builders use the target chart's
 * number formatter, and the date bucketing for column and bar series uses the same base unit as
 * the date labels. The nested formatter turns raw numbers into display text with spreadsheet
 * format codes.
 */
using DDrawing = GemBox.Drawing;

namespace GemBox.Spreadsheet.Rendering;

using DocumentObjectModel = External.Rendering.DocumentObjectModel;
using ERAxis = External.Rendering.DocumentObjectModel.Charts.Axis;
using ERChart = External.Rendering.DocumentObjectModel.Charts.Chart;
using ERMarkerStyle = External.Rendering.DocumentObjectModel.Charts.MarkerStyle;
using ERSeries = External.Rendering.DocumentObjectModel.Charts.Series;
using ERXSeries = External.Rendering.DocumentObjectModel.Charts.XSeries;
using ChartType = External.Rendering.DocumentObjectModel.Charts.ChartType;

using External.Rendering.DocumentObjectModel.Charts;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Formatting;
using GemBox.Spreadsheet.NumberFormatParser;
using GemBox.Spreadsheet.Shapes;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Stateless set of helpers that fill a new renderer chart from an ExcelChart; all state lives in
/// the source and destination objects passed in.
/// </summary>
internal static class ExcelChartConverter
{
    /// <summary>
    /// Adapts NumberFormatFactory to the renderer's INumberFormatter so that axis and data label
    /// text uses spreadsheet format codes.
    /// </summary>
    private sealed class ExcelNumberFormatter : INumberFormatter
    {
        /// <summary>
        /// Created once per chart, with the workbook's 1904 date system flag, and used for every
        /// Format call on that chart.
        /// </summary>
        private readonly NumberFormatFactory formatter;
        public ExcelNumberFormatter(bool use1904DateSystem)
        {
            formatter = new NumberFormatFactory(use1904DateSystem, false);
        }
        public string Format(double value, string format)
        {
            return formatter.GetOrCreateFormattedValue(value, format, out _, out _);
        }
        /// <summary>
        /// Also reports a colour that the format code may request; when the format yields no colour
        /// the result is Color.Empty, so callers can test for that value.
        /// </summary>
        public string Format(double value, string format, out DDrawing.Color color)
        {
            string result = formatter.GetOrCreateFormattedValue(value, format, out _,
                out SpreadsheetColor? ssColor);
            color = ssColor.HasValue ? ssColor.Value.ToDrawingColor() : DDrawing.Color.Empty;
            return result;
        }
    }

    /// <summary>
    /// Builds and returns a fully populated renderer chart; the typeface cache is passed down to
    /// every font conversion.
    /// </summary>
    public static ERChart Convert(ExcelChart chart, DDrawing.Legacy.TypefaceCache typefaceCache)
    {
        ERChart result = new ERChart(ConvertChartTypeGrouping(chart.ChartType, chart.GroupingCore))
        {
            Style = { RoundedCorners = chart.RoundedCorners, ChartAreaBackground = chart.Fill.ToDrawingColor(), ChartAreaBorder = chart.Outline.ToPen() },
        };

        FormatExtensions.Set(result.PlotArea.FillFormat, chart.PlotArea.Fill);
        FormatExtensions.Set(result.PlotArea.LineFormat, chart.PlotArea.Outline);
        // Must be set before the label conversions below, because ConvertNumericLabels reads the
        // formatter through the label series' Parent.Parent.
        result.NumberFormatter = new ExcelNumberFormatter(chart.Worksheet.Parent.Use1904DateSystem);

        // Scatter charts get one numeric X label series per series, combo charts merge the labels
        // of their child charts, and every other chart gets category, value or date labels.
        if (chart is ScatterChart scatter)
        {
            ConvertScatterLabels(scatter, result);
        }
        else if (chart is ComboChart combo)
        {
            ConvertComboLabels(combo, result);
        }
        else
        {
            ConvertChartLabels(chart, result);
        }

        // A copy of the source category labels, independent of the label series built above.
        result.CategoryLabels = new List<string>(chart.CategoryLabels);

        ConvertSeries(result, chart, typefaceCache);

        ConvertTitle(result.Title, chart.Title, typefaceCache);
        ConvertLegend(result.Legend, chart.Legend, typefaceCache);

        if (chart.HasDataLabels)
        {
            result.HasDataLabel = true;
            ConvertDataLabels(result.DataLabel, chart.DataLabels, typefaceCache);
        }

        // Gaps maps to Gap, connect-with-line maps to Span, and any other mode maps to Zero.
        result.DisplayBlanksAs = ConvertEmptyCellDisplayMode(chart.ShowEmptyCellsAs);

        // A combo chart has no single axis pair, so each renderer axis takes its settings from the
        // first child chart whose matching axis is visible at the required position; when no child
        // qualifies, that renderer axis is hidden.
        if (chart is ComboChart comboChart)
        {
            // The X axis comes from the first child whose first axis is visible and docked at the
            // bottom; its second axis supplies the crossing settings.
            ExcelChart ch = comboChart.FirstOrDefault(c => c.AxesCore != null && c.FirstAxis.IsVisible
                && c.FirstAxis.Position == AxisPosition.Bottom);

            if (ch?.FirstAxis != null)
            {
                ConvertAxis(result.XAxis, ch.FirstAxis, ch.SecondAxis, typefaceCache, ch.FirstAxis.NumberFormat);
            }
            else
            {
                result.XAxis.Visible = false;
            }

            // The primary Y axis comes from the first child whose second axis is visible on the
            // left.
            ch = comboChart.FirstOrDefault(c => c.AxesCore != null && c.SecondAxis.IsVisible
                && c.SecondAxis.Position == AxisPosition.Left);

            if (ch?.SecondAxis != null)
            {
                ConvertAxis(result.YAxis, ch.SecondAxis, ch.FirstAxis, typefaceCache, ch.SecondAxis.NumberFormat);
            }
            else
            {
                result.YAxis.Visible = false;
            }

            // The secondary Y axis comes from the first child whose second axis is visible on the
            // right.
            ch = comboChart.FirstOrDefault(c => c.AxesCore != null && c.SecondAxis.IsVisible
                && c.SecondAxis.Position == AxisPosition.Right);

            if (ch?.SecondAxis != null)
            {
                ConvertAxis(result.YAxisSecondary, ch.SecondAxis, ch.FirstAxis, typefaceCache,
                    ch.SecondAxis.NumberFormat);
            }
            else
            {
                result.YAxisSecondary.Visible = false;
            }
        }
        else if (chart.AxesCore != null)
        {
            // For a scatter chart the X tick labels use the first series' X value format, or an
            // empty format when there are no series; other charts use the first axis' own format.
            ConvertAxis(result.XAxis, chart.FirstAxis, chart.SecondAxis, typefaceCache,
                chart.ChartType == Charts.ChartType.Scatter ?
                    ((ScatterChart)chart).Series.FirstOrDefault()?.XValuesNumberFormat ?? string.Empty :
                    chart.FirstAxis.NumberFormat);

            ConvertAxis(result.YAxis, chart.SecondAxis, chart.FirstAxis, typefaceCache,
                chart.SecondAxis.NumberFormat);
        }

        return result;
    }

    /// <summary>
    /// Adds one numeric label series for each scatter series, in the order of the index
    /// dictionary's values.
    /// </summary>
    private static void ConvertScatterLabels(ScatterChart source, ERChart destination)
    {
        foreach (ScatterChartSeries series in source.Series.ToIndexDictionary().OrderBy(e => e.Value).
            Select(e => e.Key).Cast<ScatterChartSeries>())
        {
            ConvertNumericLabels(destination.XSeriesCollection.AddXSeries(), series.NumericXValues,
            series.XValuesNumberFormat);
        }
    }

    /// <summary>
    /// Adds one label per value, formatted with the chart's number formatter, together with its
    /// numeric position. A missing value is replaced by one more than the previous number, so
    /// values 3, null, null, 10 give positions 3, 4, 5, 10; a leading null starts from 0 and so
    /// becomes 1.
    /// </summary>
    private static void ConvertNumericLabels(ERXSeries exLabels, IEnumerable<double?> values, string format)
    {
        double dummyNumber = 0;

        foreach (double? value in values)
        {
            if (value != null)
            {
                exLabels.Add(exLabels.Parent.Parent.NumberFormatter.Format(value.Value, format), value.Value);
                dummyNumber = value.Value;
            }
            else
            {
                dummyNumber++;
                exLabels.Add(exLabels.Parent.Parent.NumberFormatter.Format(dummyNumber, format), dummyNumber);
            }
        }
    }

    /// <summary>
    /// Builds labels for each child chart of a combo chart in turn and drops a newly added label
    /// series when it matches the one before it.
    /// </summary>
    private static void ConvertComboLabels(ComboChart chart, ERChart destination)
    {
        ExcelChart previousChart = null;

        foreach (ExcelChart item in chart)
        {
            // Taken before and after the child's conversion; if the child added no label series,
            // both references point to the same object and nothing is removed.
            ERXSeries previousExLabels = destination.XSeriesCollection.LastOrDefault();

            ConvertChartLabels(item, destination);

            ERXSeries newExLabels = destination.XSeriesCollection.LastOrDefault();

            // If a different labels are created for this chart.
            if (previousExLabels != null && previousExLabels != newExLabels && !destination.XAxis.IsDateAxis &&
                (previousChart == null || previousChart is not ScatterChart) && item is not ScatterChart &&
                (previousExLabels.Count > 0 ? previousExLabels.Select(item => item.Value).Aggregate((a, b) => a + b) : "") ==
                (newExLabels.Count > 0 ? newExLabels.Select(item => item.Value).Aggregate((a, b) => a + b) : "") &&
                previousExLabels.Sum(item => item.NumericValue) == newExLabels.Sum(item => item.NumericValue))
            {
                // Remove newly created labels.
                destination.XSeriesCollection.Remove(newExLabels);
            }

            // Remembered so the next pass can tell whether the previous child was a scatter chart.
            previousChart = item;
        }
    }

    /// <summary>
    /// Chooses the kind of X labels: scatter labels, date labels when a date axis exists, category
    /// labels when there is a category axis or category labels, value labels when there is a value
    /// axis, and category labels otherwise.
    /// </summary>
    private static void ConvertChartLabels(ExcelChart source, ERChart destination)
    {
        if (source is ScatterChart scatterChart)
        {
            ConvertScatterLabels(scatterChart, destination);
            return;
        }

        if (source.AxesCore?.Date is not null)
        {
            ConvertDateLabels(source, destination);
            return;
        }

        if (source.AxesCore?.Category != null || source.HasCategoryLabels)
        {
            // The label interval becomes a skip count: an interval of 1 shows every label and an
            // interval of 3 shows every third one; a missing category axis counts as interval 1.
            ConvertLabels(destination.XSeriesCollection.AddXSeries(), source.CategoryLabels,
                (source.AxesCore?.Category?.LabelsInterval ?? 1) - 1);
        }
        else if (source.AxesCore?.Value != null)
        {
            // The value axis major unit is truncated to an integer before one is subtracted, so a
            // major unit of 2.5 gives a skip count of 1.
            ConvertLabels(destination.XSeriesCollection.AddXSeries(), source.ValueLabels,
                (int)(source.AxesCore?.Value?.MajorUnit ?? 1) - 1);
        }
        else
        {
            ConvertLabels(destination.XSeriesCollection.AddXSeries(), source.CategoryLabels, 0);
        }
    }

    /// <summary>
    /// Adds one numeric label series per source series, built from the category label cells read as
    /// date serial numbers.
    /// </summary>
    private static void ConvertDateLabels(ExcelChart source, ERChart destination)
    {
        DateAxis dateAxis = source.AxesCore.Date;

        foreach (ChartSeries series in source.Series)
        {
            IEnumerable<double?> dateTimes = series.GetNumericValues(series.
                GetValuesFromReference(source.CategoryLabelsReference));
            // Snaps each date to its base unit so that values in the same period share one
            // position: Months moves the date to the 15th of its month, Years moves it to the 1st
            // of July of its year, and any other unit keeps the exact date.
            dateTimes = dateTimes.Select(value =>
            {
                if (!value.HasValue)
                {
                    return null as double?;
                }
                else
                {
                    // Serials are decoded with the chart's own 1904 flag and re-encoded with
                    // DateTime.ToOADate.
                    DateTime dateTime = Utilities.GetDecodedDateTime(value.Value, source.Use1904Date);
                    switch (dateAxis.BaseUnit)
                    {
                        case TimeUnit.Months:
                            return new DateTime(dateTime.Year, dateTime.Month, 15).ToOADate();
                        case TimeUnit.Years:
                            return new DateTime(dateTime.Year, 7, 1).ToOADate();
                        default:
                            return dateTime.ToOADate();
                    }
                }
            });

            ConvertNumericLabels(destination.XSeriesCollection.AddXSeries(), dateTimes,
                dateAxis.NumberFormat);
        }
    }

    /// <summary>
    /// Adds every label, but after each shown label the next skipCount entries are blank. With
    /// skipCount 2, labels A B C D E become A, "", "", D, "". A null label is shown as an empty
    /// string.
    /// </summary>
    private static void ConvertLabels(ERXSeries exLabels, IEnumerable<string> labels, int skipCount)
    {
        int dummySkipCount = 0;

        foreach (string label in labels)
        {
            if (dummySkipCount == 0)
            {
                exLabels.Add(label ?? string.Empty);
                dummySkipCount = skipCount;
            }
            else
            {
                exLabels.Add(string.Empty);
                dummySkipCount--;
            }
        }
    }

    /// <summary>
    /// Only bar and column charts have gap width and overlap; other chart types leave the renderer
    /// defaults.
    /// </summary>
    private static void SetSeriesGapAndOverflow(ERSeries exSeries, ExcelChart chart)
    {
        if (chart is BarChart bar)
        {
            exSeries.GapWidth = bar.SeriesGapWidth;
            exSeries.Overlap = bar.SeriesOverlap;
        }
        else if (chart is ColumnChart column)
        {
            exSeries.GapWidth = column.SeriesGapWidth;
            exSeries.Overlap = column.SeriesOverlap;
        }
    }

    /// <summary>
    /// Adds one renderer series per source series, ordered by the index stored in the dictionary,
    /// and keeps that index on the renderer series.
    /// </summary>
    private static void ConvertSeries(ERChart exChart, ExcelChart chart, DDrawing.Legacy.TypefaceCache typefaceCache)
    {
        IDictionary<ChartSeries, int> dictionary = chart.Series.ToIndexDictionary();

        foreach (KeyValuePair<ChartSeries, int> seriesIndexPair in dictionary.OrderBy(e => e.Value))
        {
            ConvertSeries(exChart.SeriesCollection.AddSeries(), seriesIndexPair,
                chart, typefaceCache);
        }
    }

    /// <summary>
    /// Fills one renderer series: name, legend visibility, axis and type in a combo chart, values,
    /// fill and line, per-point formats, markers and data labels.
    /// </summary>
    private static void ConvertSeries(ERSeries exSeries, KeyValuePair<ChartSeries, int> seriesIndexPair, ExcelChart chart,
        DDrawing.Legacy.TypefaceCache typefaceCache)
    {
        ChartSeries series = seriesIndexPair.Key;
        exSeries.Index = seriesIndexPair.Value;

        exSeries.Name = series.DisplayName;
        exSeries.ExcludedFromLegend = !series.IsLegendEntryVisible;

        // In a combo chart each series belongs to a child chart, so its type, secondary axis use
        // and gap settings come from that child rather than from the combo.
        if (chart.ChartType == Charts.ChartType.Combo)
        {
            ExcelChart parentChart = series.Parent.Parent;
            // The secondary flag is taken from the vertical value axis when there is one, then
            // from the horizontal value axis, and is false when the child has no axes.
            exSeries.UsesSecondaryYAxis = parentChart.AxesCore?.VerticalValue?.IsSecondary ??
                parentChart.AxesCore?.HorizontalValue?.IsSecondary ?? false;
            exSeries.ChartType = ConvertChartTypeGrouping(parentChart.ChartType, parentChart.GroupingCore);
            SetSeriesGapAndOverflow(exSeries, parentChart);
        }
        else
        {
            SetSeriesGapAndOverflow(exSeries, chart);
        }

        DateAxis dateAxis;

        // Column and bar series on a date axis are first bucketed by date; all other series copy
        // their values directly, with missing values written as NaN.
        if ((series.Parent.Parent.ChartType == Charts.ChartType.Column || series.Parent.Parent.ChartType == Charts.ChartType.Bar) &&
            (dateAxis = series.Parent.Parent.AxesCore.Date) != null)
        {
            ConvertDiscreteDateSeries(series, exSeries, chart, dateAxis);
        }
        else
        {
            foreach (double? value in series.NumericValues)
            {
                exSeries.Add(value ?? double.NaN);
            }
        }

        FormatExtensions.Set(exSeries.FillFormat, series.Fill);
        FormatExtensions.Set(exSeries.LineFormat, series.Outline);

        if (series.HasDataPoints)
        {
            foreach (DataPoint dataPoint in series.DataPoints)
            {
                // Data points whose index is outside the converted values are ignored.
                if (dataPoint.Index < exSeries.Points.Count)
                {
                    ChartPoint exPoint = exSeries.Points[dataPoint.Index];
                    FormatExtensions.Set(exPoint.FillFormat, dataPoint.Fill);
                    FormatExtensions.Set(exPoint.LineFormat, dataPoint.Outline);
                }
            }
        }
        else if (chart.ChartType == Charts.ChartType.Pie)
        {
            // A pie series without explicit data points gets a generated colour for each slice
            // index.
            for (int i = 0, count = series.NumericValues.Count(); i < count; i++)
            {
                FormatExtensions.Set(exSeries.Points[i].FillFormat, ChartFormatUtility.GenerateDataPointColor(i), chart);
            }
        }
        else
        {
            // For other charts each point takes the series line visibility.
            foreach (ChartPoint exPoint in exSeries.Points)
            {
                exPoint.LineFormat.Visible = exSeries.LineFormat.Visible;
            }
        }

        if (series is MarkerChartSeries markerSeries)
        {
            // An Auto marker maps to null, which leaves the renderer's default marker style in
            // place.
            ERMarkerStyle? markerStyle = ConvertMarkerType(markerSeries.Marker.MarkerType);
            if (markerStyle.HasValue)
            {
                exSeries.MarkerStyle = markerStyle.Value;
            }

            // A size of 0 leaves the renderer's default marker size.
            if (markerSeries.Marker.Size != 0)
            {
                exSeries.MarkerSize = markerSeries.Marker.Size;
            }

            // The marker outline colour becomes the foreground colour and the marker fill becomes
            // the background colour.
            exSeries.MarkerForegroundColor = markerSeries.Marker.Outline.Fill.ToDrawingColor();
            exSeries.MarkerBackgroundColor = markerSeries.Marker.Fill.ToDrawingColor();
        }
        else
        {
            exSeries.MarkerStyle = ERMarkerStyle.None;
        }

        if (series.HasDataLabels)
        {
            exSeries.HasDataLabel = true;
            ConvertDataLabels(exSeries.DataLabel, series.DataLabels, typefaceCache);
        }
    }

    /// <summary>
    /// Produces one value per base-unit period, from the start date to the period after the end
    /// date: each value is the largest y-value among the points whose category date falls in that
    /// period, or NaN when no point does.
    /// </summary>
    private static void ConvertDiscreteDateSeries(ChartSeries series, ERSeries exSeries, ExcelChart chart,
        DateAxis dateAxis)
    {
        // Category cells are read as date serials and decoded with the chart's 1904 flag; empty
        // cells stay null and never match any period.
        List<DateTime?> dateTimes = series.GetNumericValues(series.GetValuesFromReference(
            chart.CategoryLabelsReference))
            .Select(d => d.HasValue ? new DateTime?(Utilities.GetDecodedDateTime(d.Value, chart.Use1904Date)) : null).ToList();

        // The axis minimum and maximum take precedence over the data range; when neither exists,
        // the current time is used.
        DateTime from = dateAxis.Minimum ?? dateTimes.Min() ?? DateTime.Now;
        DateTime to = dateAxis.Maximum ?? dateTimes.Max() ?? DateTime.Now;

        // A missing base unit becomes the default TimeUnit value, which takes the daily branch in
        // the helpers below.
        TimeUnit timeUnit = dateAxis.BaseUnit.GetValueOrDefault();
        // Moves the end to the start of the next period, so a Months end date anywhere in a month
        // becomes the first day of the following month.
        to = GetTheEndOfBase(to, timeUnit);

        List<double?> yValues = series.NumericValues.ToList();

        // Steps one base unit at a time; each step is one category slot of the resulting series.
        for (DateTime date = from; date <= to; date = Increase(date, timeUnit))
        {
            List<int> indexes = new List<int>();

            for (int index = 0; index < dateTimes.Count; index++)
            {
                DateTime? dateBase = dateTimes[index];

                if (dateBase != null && IsInTheBaseRange(dateBase.Value, date, timeUnit))
                {
                    indexes.Add(index);
                }
            }

            if (indexes.Count > 0)
            {
                // Points with no y-value take part as NaN.
                double max = indexes.Select(index => yValues[index].GetValueOrDefault(double.NaN)).Max();

                exSeries.Add(max);
            }
            else
            {
                exSeries.Add(double.NaN);
            }
        }
    }

    /// <summary>
    /// Returns the start of the period after the one that contains the date: the next day, the
    /// first of the next month, or the first of January of the next year.
    /// </summary>
    private static DateTime GetTheEndOfBase(DateTime dateTime, TimeUnit baseUnit)
    {
        switch (baseUnit)
        {
            case TimeUnit.Months:
                return new DateTime(dateTime.Year, dateTime.Month, 1).AddMonths(1);
            case TimeUnit.Years:
                return new DateTime(dateTime.Year, 1, 1).AddYears(1);
            default:
                return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day).AddDays(1);
        }
    }

    /// <summary>
    /// Advances by one base unit; any unit other than months or years advances by a day.
    /// </summary>
    private static DateTime Increase(DateTime dateTime, TimeUnit timeUnit)
    {
        switch (timeUnit)
        {
            case TimeUnit.Months:
                return dateTime.AddMonths(1);
            case TimeUnit.Years:
                return dateTime.AddYears(1);
            default:
                return dateTime.AddDays(1);
        }
    }

    /// <summary>
    /// True when the value lies in the same day, month or year as the range date, using a half-open
    /// interval that includes the period start and excludes the next period's start.
    /// </summary>
    private static bool IsInTheBaseRange(DateTime value, DateTime range, TimeUnit unit)
    {
        switch (unit)
        {
            case TimeUnit.Months:
                return value >= new DateTime(range.Year, range.Month, 1) && value <
                    new DateTime(range.Year, range.Month, 1).AddMonths(1);
            case TimeUnit.Years:
                return value >= new DateTime(range.Year, 1, 1) &&
                    value < new DateTime(range.Year, 1, 1).AddYears(1);
            default:
                return value >= new DateTime(range.Year, range.Month, range.Day) && value <
                    new DateTime(range.Year, range.Month, range.Day).AddDays(1);
        }
    }

    /// <summary>
    /// Other legend settings are copied only when the legend is visible.
    /// </summary>
    private static void ConvertLegend(Legend exLegend, ChartLegend legend, DDrawing.Legacy.TypefaceCache typefaceCache)
    {
        exLegend.Visible = legend.IsVisible;

        if (legend.IsVisible)
        {
            // TopRight docks on the right like Right, and the extra flag below marks the corner
            // position.
            exLegend.Docking = ConvertLegendPositon(legend.Position);
            exLegend.IsTopRightPosition = legend.Position == ChartLegendPosition.TopRight;
            exLegend.OverlapChart = legend.AllowOverlap;
            FormatExtensions.Set(exLegend.LineFormat, legend.Outline);
            exLegend.Font = FormatExtensions.ToRenderingFont(legend.TextFormat, typefaceCache, ' ');
        }
    }

    /// <summary>
    /// The label type is always Value; which parts the label text shows comes from the three
    /// contains flags.
    /// </summary>
    private static void ConvertDataLabels(DataLabel exDataLabel, ChartDataLabels dataLabels,
        DDrawing.Legacy.TypefaceCache typefaceCache)
    {
        exDataLabel.Format = dataLabels.NumberFormat;
        exDataLabel.Position = ConvertDataLabelPosition(dataLabels.LabelPosition);
        exDataLabel.Type = DataLabelType.Value;

        exDataLabel.LabelContainsSeriesName = dataLabels.LabelContainsSeriesName;
        exDataLabel.LabelContainsCategoryName = dataLabels.LabelContainsCategoryName;
        exDataLabel.LabelContainsValue = dataLabels.LabelContainsValue;

        exDataLabel.Separator = dataLabels.Separator;

        exDataLabel.Font = FormatExtensions.ToRenderingFont(dataLabels.TextFormat, typefaceCache, ' ');
    }

    /// <summary>
    /// A hidden title leaves the target untouched, so it keeps its renderer defaults.
    /// </summary>
    private static void ConvertTitle(AxisTitle exTitle, ChartTitle title, DDrawing.Legacy.TypefaceCache typefaceCache)
    {
        if (title.IsVisible)
        {
            exTitle.Caption = title.DisplayText;
            // Horizontal and stacked titles use angle 0, and stacked text is marked by the Stacked
            // flag instead.
            exTitle.Orientation = ConvertTitleDirection(title.Direction);
            exTitle.Stacked = title.Direction == ChartTitleDirection.Stacked;
            exTitle.Alignment = DocumentObjectModel.ParagraphAlignment.Center;
            exTitle.VerticalAlignment = DocumentObjectModel.VerticalAlignment.Center;
            exTitle.OverlapChart = title.AllowOverlap;
            exTitle.Font = FormatExtensions.ToRenderingFont(title.TextFormat, typefaceCache, ' ');
        }
    }

    /// <summary>
    /// Copies one axis into a renderer axis; labelFormat is passed in because combo and scatter
    /// charts choose the tick label format differently from the axis' own format.
    /// </summary>
    private static void ConvertAxis(ERAxis exAxis, ChartAxis axis, ChartAxis crossAxis,
        DDrawing.Legacy.TypefaceCache typefaceCache, string labelFormat)
    {
        exAxis.Visible = axis.IsVisible;

        // Line, font, tick marks and tick labels are set only for a visible axis; gridlines,
        // title, scale and crossing are set in every case.
        if (exAxis.Visible)
        {
            FormatExtensions.Set(exAxis.LineFormat, axis.Outline);
            exAxis.TickLabels.Font = FormatExtensions.ToRenderingFont(axis.TextFormat, typefaceCache, ' ');

            exAxis.MajorTickMark = ConvertTickMarkType(axis.MajorTickMarkType);
            exAxis.MinorTickMark = ConvertTickMarkType(axis.MinorTickMarkType);

            // The tick labels are hidden when the labels position has the enum's zero value.
            exAxis.TickLabels.Visible = axis.LabelsPosition != 0;
            if (exAxis.TickLabels.Visible)
            {
                exAxis.TickLabels.Format = labelFormat;
            }
        }

        if (axis.MinorGridlines.IsVisible)
        {
            FormatExtensions.Set(exAxis.MinorGridlines.LineFormat, axis.MinorGridlines.Outline);
        }
        else
        {
            exAxis.MinorGridlines.LineFormat.Visible = false;
        }

        if (axis.MajorGridlines.IsVisible)
        {
            FormatExtensions.Set(exAxis.MajorGridlines.LineFormat, axis.MajorGridlines.Outline);
        }
        else
        {
            exAxis.MajorGridlines.LineFormat.Visible = false;
        }

        ConvertTitle(exAxis.Title, axis.Title, typefaceCache);

        // A value axis copies only the scale bounds and units that are set; unset ones keep the
        // renderer defaults.
        if (axis.AxisType == AxisType.Value)
        {
            exAxis.IsValueAxis = true;

            ValueAxis valueAxis = (ValueAxis)axis;
            if (valueAxis.Maximum != null)
            {
                exAxis.MaximumScale = valueAxis.Maximum.Value;
            }

            if (valueAxis.Minimum != null)
            {
                exAxis.MinimumScale = valueAxis.Minimum.Value;
            }

            if (valueAxis.MajorUnit != null)
            {
                exAxis.MajorTick = valueAxis.MajorUnit.Value;
            }

            if (valueAxis.MinorUnit != null)
            {
                exAxis.MinorTick = valueAxis.MinorUnit.Value;
            }
        }
        else if (axis.AxisType == AxisType.Category || axis.AxisType == AxisType.Date)
        {
            if (axis.AxisType == AxisType.Category)
            {
                // Minor ticks are placed at half the category tick interval, so an interval of 3
                // gives minor ticks every 1.5 categories.
                CategoryAxis catAxis = (CategoryAxis)axis;
                exAxis.MajorTick = catAxis.TickMarksInterval;
                exAxis.MinorTick = catAxis.TickMarksInterval / 2.0;
            }

            DateAxis dateAxis;

            if ((dateAxis = axis as DateAxis) != null)
            {
                exAxis.IsDateAxis = true;

                // Date bounds are encoded as serial numbers with the owning chart's 1904 flag, or
                // the 1900 system when no chart is found.
                bool use1904Date = axis.GetChart()?.Use1904Date ?? false;
                if (dateAxis.Maximum != null)
                {
                    // When the axis is not positioned on tick marks, one is added to the maximum
                    // so the last date keeps a full category slot.
                    exAxis.MaximumScale = Utilities.GetEncodedDateTime(dateAxis.Maximum.Value, use1904Date) +
                        (axis.AxisPositionOnTickMarksCore.Value ? 0 : 1);
                }
                if (dateAxis.Minimum != null)
                {
                    exAxis.MinimumScale = Utilities.GetEncodedDateTime(dateAxis.Minimum.Value, use1904Date);
                }

                if (dateAxis.MajorUnit != null)
                {
                    exAxis.MajorTick = dateAxis.MajorUnit.Value;
                }
                exAxis.MajorTickUnit = ExcelFileConverterHelper.Convert(dateAxis.MajorTimeUnit);

                if (dateAxis.MinorUnit != null)
                {
                    exAxis.MinorTick = dateAxis.MinorUnit.Value;
                }
                exAxis.MinorTickUnit = ExcelFileConverterHelper.Convert(dateAxis.MinorTimeUnit);
                exAxis.DateBase = ExcelFileConverterHelper.Convert(dateAxis.BaseUnit.GetValueOrDefault());
            }

            exAxis.PositionOnTickMarks = axis.AxisPositionOnTickMarksCore.Value;
        }

        // Scatter chart axes are always positioned on tick marks, which overrides the value set
        // above.
        if (axis.GetChart().ChartType == Charts.ChartType.Scatter)
        {
            exAxis.PositionOnTickMarks = true;
        }

        // Equal minimum and maximum would give an empty range, so the maximum is raised by one:
        // bounds 5 and 5 become 5 and 6.
        if (exAxis.MinimumScale == exAxis.MaximumScale)
        {
            exAxis.MaximumScale += 1;
        }

        // The crossing type and position are taken from the opposite axis, and an unset crossing
        // position becomes 0.
        if (crossAxis != null)
        {
            exAxis.CrossType = ConvertAxisCrossType(crossAxis.CrossType);
            exAxis.CrossesAt = crossAxis.CrossesAt.GetValueOrDefault();
        }
    }

    /// <summary>
    /// Maps the source chart type and grouping to a renderer chart type; a null grouping counts as
    /// Standard, and unsupported types or groupings throw NotSupportedException.
    /// </summary>
    private static ChartType ConvertChartTypeGrouping(Charts.ChartType chartType, ChartGrouping? chartGrouping)
    {
        switch (chartType)
        {
            case Charts.ChartType.Column:
                {
                    return (chartGrouping ?? ChartGrouping.Standard) switch
                    {
                        ChartGrouping.Standard or ChartGrouping.Clustered => ChartType.Column2D,
                        ChartGrouping.Stacked => ChartType.ColumnStacked2D,
                        ChartGrouping.PercentStacked => ChartType.ColumnPercentStacked2D,
                        _ => throw new NotSupportedException(),
                    };
                }
            case Charts.ChartType.Bar:
                {
                    return (chartGrouping ?? ChartGrouping.Standard) switch
                    {
                        ChartGrouping.Standard or ChartGrouping.Clustered => ChartType.Bar2D,
                        ChartGrouping.Stacked => ChartType.BarStacked2D,
                        ChartGrouping.PercentStacked => ChartType.BarPercentStacked2D,
                        _ => throw new NotSupportedException(),
                    };
                }
            case Charts.ChartType.Line:
                {
                    return ChartType.Line;
                }
            case Charts.ChartType.Area:
                {
                    return ChartType.Area2D;
                }
            case Charts.ChartType.Pie:
                {
                    return ChartType.Pie2D;
                }
            case Charts.ChartType.Scatter:
                {
                    return ChartType.Scatter;
                }
            case Charts.ChartType.Combo:
                {
                    return ChartType.Combo;
                }
            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Maps legend positions to docking sides; TopRight shares the Right side and unknown positions
    /// throw.
    /// </summary>
    private static DocumentObjectModel.Charts.DockingType ConvertLegendPositon(ChartLegendPosition value)
    {
        switch (value)
        {
            case ChartLegendPosition.Left:
                {
                    return DocumentObjectModel.Charts.DockingType.Left;
                }
            case ChartLegendPosition.TopRight:
            case ChartLegendPosition.Right:
                {
                    return DocumentObjectModel.Charts.DockingType.Right;
                }
            case ChartLegendPosition.Top:
                {
                    return DocumentObjectModel.Charts.DockingType.Top;
                }
            case ChartLegendPosition.Bottom:
                {
                    return DocumentObjectModel.Charts.DockingType.Bottom;
                }
            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Bottom is drawn as InsideEnd, and every position not listed, such as outside end or best
    /// fit, falls back to OutsideEnd.
    /// </summary>
    private static DocumentObjectModel.Charts.DataLabelPosition ConvertDataLabelPosition(Charts.DataLabelPosition value)
    {
        switch (value)
        {
            case Charts.DataLabelPosition.Center:
                {
                    return DocumentObjectModel.Charts.DataLabelPosition.Center;
                }
            case Charts.DataLabelPosition.Left:
                {
                    return DocumentObjectModel.Charts.DataLabelPosition.Left;
                }
            case Charts.DataLabelPosition.InsideBase:
                {
                    return DocumentObjectModel.Charts.DataLabelPosition.InsideBase;
                }
            case Charts.DataLabelPosition.Right:
                {
                    return DocumentObjectModel.Charts.DataLabelPosition.Right;
                }
            case Charts.DataLabelPosition.Bottom:
            case Charts.DataLabelPosition.InsideEnd:
                {
                    return DocumentObjectModel.Charts.DataLabelPosition.InsideEnd;
                }
            default:
                {
                    return DocumentObjectModel.Charts.DataLabelPosition.OutsideEnd;
                }
        }
    }

    /// <summary>
    /// Returns the title angle in degrees; note the swap, where Rotate270 gives 90 and Rotate90
    /// gives 270.
    /// </summary>
    private static double ConvertTitleDirection(ChartTitleDirection value)
    {
        switch (value)
        {
            case ChartTitleDirection.Horizontal:
                {
                    return 0;
                }
            case ChartTitleDirection.Stacked:
                {
                    return 0;
                }
            case ChartTitleDirection.Rotate270:
                {
                    return 90;
                }
            case ChartTitleDirection.Rotate90:
                {
                    return 270;
                }
            default:
                throw new NotSupportedException();
        }
    }

    private static DocumentObjectModel.Charts.TickMarkType ConvertTickMarkType(Charts.TickMarkType value)
    {
        switch (value)
        {
            case Charts.TickMarkType.Cross:
                return DocumentObjectModel.Charts.TickMarkType.Cross;
            case Charts.TickMarkType.Inside:
                return DocumentObjectModel.Charts.TickMarkType.Inside;
            case Charts.TickMarkType.None:
                return DocumentObjectModel.Charts.TickMarkType.None;
            case Charts.TickMarkType.Outside:
                return DocumentObjectModel.Charts.TickMarkType.Outside;
            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Returns null only for Auto, so the caller keeps the default style; Picture markers are drawn
    /// as squares.
    /// </summary>
    private static ERMarkerStyle? ConvertMarkerType(Charts.MarkerType value)
    {
        switch (value)
        {
            case Charts.MarkerType.Auto:
                return null;
            case Charts.MarkerType.Circle:
                return ERMarkerStyle.Circle;
            case Charts.MarkerType.Dash:
                return ERMarkerStyle.Dash;
            case Charts.MarkerType.Diamond:
                return ERMarkerStyle.Diamond;
            case Charts.MarkerType.Dot:
                return ERMarkerStyle.Dot;
            case Charts.MarkerType.None:
                return ERMarkerStyle.None;
            case Charts.MarkerType.Picture:
                return ERMarkerStyle.Square;
            case Charts.MarkerType.Plus:
                return ERMarkerStyle.Plus;
            case Charts.MarkerType.Square:
                return ERMarkerStyle.Square;
            case Charts.MarkerType.Star:
                return ERMarkerStyle.Star;
            case Charts.MarkerType.Triangle:
                return ERMarkerStyle.Triangle;
            case Charts.MarkerType.X:
                return ERMarkerStyle.X;
            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Any display mode other than Gaps or ConnectDataPointsWithLine is drawn as zero.
    /// </summary>
    private static DocumentObjectModel.Charts.DisplayBlanksAs ConvertEmptyCellDisplayMode(Charts.EmptyCellDisplayMode value)
    {
        switch (value)
        {
            case EmptyCellDisplayMode.Gaps:
                return DocumentObjectModel.Charts.DisplayBlanksAs.Gap;
            case EmptyCellDisplayMode.ConnectDataPointsWithLine:
                return DocumentObjectModel.Charts.DisplayBlanksAs.Span;
            default:
                return DocumentObjectModel.Charts.DisplayBlanksAs.Zero;
        }
    }

    /// <summary>
    /// Any crossing type other than Specific or Maximum is treated as Automatic.
    /// </summary>
    private static DocumentObjectModel.Charts.AxisCrossType ConvertAxisCrossType(Charts.AxisCrossType value)
    {
        switch (value)
        {
            case Charts.AxisCrossType.Specific:
                return DocumentObjectModel.Charts.AxisCrossType.Specific;
            case Charts.AxisCrossType.Maximum:
                return DocumentObjectModel.Charts.AxisCrossType.Maximum;
            default:
                return DocumentObjectModel.Charts.AxisCrossType.Automatic;
        }
    }
}
