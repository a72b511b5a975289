internal static partial class ChartConverter
{
    /// <summary>
    /// Builds the Chart3 in a fixed order. Chart type, chart area, plot area and the number
    /// formatter come first. Then pie and doughnut angles, axis label sets, category labels,
    /// series, title, legend, data labels and empty-cell mode are set. Axes come last. The label
    /// builders read axis settings from the source chart, not from result, so the order within this
    /// method is the one kept here.
    /// </summary>
    public static Chart3 ConvertChart(GemBox.Spreadsheet.Charts.ExcelChart chart, ExcelWriterContext context)
    {
        Chart3 result = new Chart3(GetChartType(chart));
        ApplyChartArea(chart, result, context);
        ApplyPlotArea(chart, result, context);
        // The formatter is built from the workbook's Use1904DateSystem flag. It is registered
        // before any label set or series is added.
        result.ptj(new ChartConverter.NumberFormatAdapter(chart.Worksheet.Parent.Use1904DateSystem));
        // The doughnut test comes first, so the pie branch only runs for charts that are not
        // DoughnutChart.
        GemBox.Spreadsheet.Charts.DoughnutChart doughnutChart = chart as GemBox.Spreadsheet.Charts.DoughnutChart;
        if (doughnutChart != null)
        {
            // HoleSize is a percentage and is scaled to a fraction here, so 50 becomes 0.5.
            result.puh(doughnutChart.HoleSize / 100d);
            result.puj(doughnutChart.FirstSliceAngle);
        } else {
            GemBox.Spreadsheet.Charts.PieChart pieChart = chart as GemBox.Spreadsheet.Charts.PieChart;
            if (pieChart != null)
                result.puj(pieChart.FirstSliceAngle);
        }

        // Scatter charts get one numeric label set per series. Combo charts get label sets per
        // subchart with duplicates blanked. All other charts get a single category label set.
        if (chart is GemBox.Spreadsheet.Charts.ScatterChart)
        {
            AddScatterLabels((GemBox.Spreadsheet.Charts.ScatterChart) chart, result);
        } else if (chart is GemBox.Spreadsheet.Charts.ComboChart) {
            AddComboLabels((GemBox.Spreadsheet.Charts.ComboChart) chart, result);
        } else {
            AddCategoryLabels(chart, result);
        }

        // A new List copy of CategoryLabels is passed to ptt, separate from the label sets built
        // above.
        result.ptt(new System.Collections.Generic.List<string>(chart.CategoryLabels));
        ConvertSeries(result, chart, context);
        ConvertTitle(result.ptu(), chart.Title, context);
        ConvertLegend(result.ptv(), chart.Legend, context);
        // Only when cpnx() is true is puf set and the chart-level data labels converted; otherwise
        // pud() is left untouched.
        if (chart.cpnx())
        {
            result.puf(true);
            ConvertDataLabels(result.pud(), chart.DataLabels, context);
        }

        result.ptp(ConvertEmptyCellMode(chart.ShowEmptyCellsAs));
        result.ptr(chart.cpmy());
        // A combo chart has no axes of its own. Each of the three axis slots takes its axes from
        // the first subchart that has __n1543f921398572c5a5d449f5() and a matching visible axis. A
        // slot with no match is switched off with cehw(false).
        GemBox.Spreadsheet.Charts.ComboChart comboChart = chart as GemBox.Spreadsheet.Charts.ComboChart;
        if (comboChart != null)
        {
            GemBox.Spreadsheet.Charts.ExcelChart axisChart = System.Linq.Enumerable.FirstOrDefault<GemBox.Spreadsheet.Charts.ExcelChart>(comboChart, (GemBox.Spreadsheet.Charts.ExcelChart item) => {
                        return item.__n1543f921398572c5a5d449f5() != null && item.depd.IsVisible;
                    });
            if ((axisChart != null ? axisChart.depd : null) != null)
            {
                ConvertAxis(axisChart.ChartType, result.ptw(), axisChart.depd, axisChart.depe, context, GetPrimaryAxisNumberFormat(axisChart, null));
            } else {
                result.ptw().cehw(false);
            }

            // The ptx slot takes the first visible depe axis for which corj() is false.
            axisChart = System.Linq.Enumerable.FirstOrDefault<GemBox.Spreadsheet.Charts.ExcelChart>(comboChart, (GemBox.Spreadsheet.Charts.ExcelChart item) => {
                        return item.__n1543f921398572c5a5d449f5() != null && item.depe.IsVisible && !item.depe.corj();
                    });
            if ((axisChart != null ? axisChart.depe : null) != null)
            {
                ConvertAxis(axisChart.ChartType, result.ptx(), axisChart.depe, axisChart.depd, context, GetSecondaryAxisNumberFormat(axisChart));
            } else {
                result.ptx().cehw(false);
            }

            // The pty slot is the counterpart of ptx: it takes the first visible depe axis for
            // which corj() is true.
            axisChart = System.Linq.Enumerable.FirstOrDefault<GemBox.Spreadsheet.Charts.ExcelChart>(comboChart, (GemBox.Spreadsheet.Charts.ExcelChart item) => {
                        return item.__n1543f921398572c5a5d449f5() != null && item.depe.IsVisible && item.depe.corj();
                    });
            if ((axisChart != null ? axisChart.depe : null) != null)
            {
                ConvertAxis(axisChart.ChartType, result.pty(), axisChart.depe, axisChart.depd, context, GetSecondaryAxisNumberFormat(axisChart));
            } else {
                result.pty().cehw(false);
            }
        } else if (chart.__n1543f921398572c5a5d449f5() != null) {
            ConvertAxis(chart.ChartType, result.ptw(), chart.depd, chart.depe, context, GetPrimaryAxisNumberFormat(chart, null));
            ConvertAxis(chart.ChartType, result.ptx(), chart.depe, chart.depd, context, GetSecondaryAxisNumberFormat(chart));
        }

        return result;
    }

    /// <summary>
    /// Returns the primary axis format. If the axis is not linked to its source, that format is
    /// used directly. A linked scatter axis takes the format from the given series, or from the
    /// first series when series is null. Any other linked chart still uses the axis format.
    /// </summary>
    private static string GetPrimaryAxisNumberFormat(GemBox.Spreadsheet.Charts.ExcelChart chart, GemBox.Spreadsheet.Charts.ScatterChartSeries series)
    {
        if (!chart.depd.NumberFormatLinkedToSource) return chart.depd.NumberFormat;
        GemBox.Spreadsheet.Charts.ScatterChart scatterChart = chart as GemBox.Spreadsheet.Charts.ScatterChart;
        if (scatterChart != null)
        {
            GemBox.Spreadsheet.Charts.ScatterChartSeries sourceSeries = series ?? System.Linq.Enumerable.FirstOrDefault<GemBox.Spreadsheet.Charts.ScatterChartSeries>(scatterChart.Series);
            string numberFormat;
            // An empty scatter chart, or a series whose cpvl() yields null, ends as an empty
            // string, never null.
            if (sourceSeries == null)
            {
                numberFormat = null;
            } else {
                numberFormat = sourceSeries.cpvl();
            }

            if (numberFormat == null)
            {
                numberFormat = string.Empty;
            }

            return numberFormat;
        }

        return chart.depd.NumberFormat;
    }

    /// <summary>
    /// Any grouping other than PercentStacked returns the axis NumberFormat. A percent-stacked
    /// chart returns corb() instead.
    /// </summary>
    private static string GetSecondaryAxisNumberFormat(GemBox.Spreadsheet.Charts.ExcelChart chart)
    {
        if (chart.__na0594b241ff1bd665e843c51().GetValueOrDefault() != GemBox.Spreadsheet.Charts.ChartGrouping.PercentStacked)
            return chart.depe.NumberFormat;
        return chart.depe.corb();
    }

    /// <summary>
    /// Copies rounded corners, fill and outline into the chart area object returned by puk().
    /// </summary>
    private static void ApplyChartArea(GemBox.Spreadsheet.Charts.ExcelChart chart, Chart3 result, ExcelWriterContext context)
    {
        result.puk().sjl(chart.RoundedCorners);
        result.puk().sit(SpreadsheetDrawingMappings.ToBrush(chart.Fill, context));
        result.puk().sir(SpreadsheetDrawingMappings.ToPen(chart.Outline, context));
    }

    /// <summary>
    /// Copies fill, outline and custom layout into puc(). The fill copy passes false as its last
    /// flag, like the legend and data-label fills.
    /// </summary>
    private static void ApplyPlotArea(GemBox.Spreadsheet.Charts.ExcelChart chart, Chart3 result, ExcelWriterContext context)
    {
        SpreadsheetDrawingMappings.CopyFrom(result.puc().ckru(), chart.PlotArea.Fill, context, false);
        SpreadsheetDrawingMappings.CopyFrom(result.puc().ckrt(), chart.PlotArea.Outline, context);
        result.puc().denh = ConvertLayout(chart.PlotArea.CustomLayout);
        // ckrs is set only when cour() has a value; otherwise it keeps whatever puc() already
        // held.
        if (chart.PlotArea.cour().HasValue)
            result.puc().ckrs(SpreadsheetDrawingMappings.ToBrush(chart.PlotArea.cour().Value));
    }

    /// <summary>
    /// Adds one label set per series, keyed by the series index from cpbs(), not by enumeration
    /// position. Each set uses that series' own linked number format. It gets the primary axis log
    /// base only when that axis is a ValueAxis.
    /// </summary>
    private static void AddScatterLabels(GemBox.Spreadsheet.Charts.ScatterChart chart, Chart3 result)
    {
        foreach (System.Collections.Generic.KeyValuePair<GemBox.Spreadsheet.Charts.ChartSeries, int> pair in chart.Series.cpbs())
        {
            GemBox.Spreadsheet.Charts.ScatterChartSeries series = (GemBox.Spreadsheet.Charts.ScatterChartSeries) pair.Key;
            int seriesIndex = pair.Value;
            LabelSet labels = result.pub().AddValue(new int?(seriesIndex));
            System.Collections.Generic.IEnumerable<double?> values = series.cpvk();
            string numberFormat = GetPrimaryAxisNumberFormat(chart, series);
            System.Collections.Generic.IEnumerable<string> categoryLabels = chart.CategoryLabels;
            GemBox.Spreadsheet.Charts.ValueAxis valueAxis = chart.depd as GemBox.Spreadsheet.Charts.ValueAxis;
            double? logBase = valueAxis != null ? valueAxis.LogBase : default(double?);
            AddValueLabels(labels, values, numberFormat, false, categoryLabels, logBase);
        }
    }

    /// <summary>
    /// Adds one label per value, walking the category labels in step with the values. A present
    /// value is placed at itself, or at its qgo transform when logBase is set. A missing value with
    /// a category left parses that category text, giving NaN if it is not numeric. A missing value
    /// with no category left reuses lastValue and then adds one. For example, three nulls with no
    /// categories land at 1, 2 and 3.
    /// </summary>
    private static void AddValueLabels(LabelSet labels, System.Collections.Generic.IEnumerable<double?> values, string numberFormat, bool isDateValue, System.Collections.Generic.IEnumerable<string> categoryLabels, double? logBase)
    {
        double lastValue = 1d;
        System.Collections.Generic.IEnumerator<string> categoryEnumerator = categoryLabels.GetEnumerator();
        bool hasCategory = true;
        foreach (double? value in values)
        {
            // Once MoveNext returns false, the && short-circuit keeps hasCategory false, so the
            // enumerator is not advanced again.
            hasCategory = hasCategory && categoryEnumerator.MoveNext();
            if (value.HasValue)
            {
                double position = !logBase.HasValue ? value.Value : MathHelper2.qgo(value.Value, logBase.Value);
                labels.abfj(labels.abff().ToBaseSeries().pti().FormatValue(value.Value, numberFormat, isDateValue), position);
                // lastValue keeps the transformed position, so later fallbacks continue from the
                // plotted coordinate.
                lastValue = position;
            } else if (hasCategory) {
                string text = categoryEnumerator.Current;
                double parsedValue;
                lastValue = double.TryParse(text, out parsedValue) ? parsedValue : double.NaN;
                // The category text is kept unformatted only when numberFormat equals this
                // StringTable label. In every other case it is replaced by the parsed number
                // formatted with numberFormat.
                if (numberFormat != StringTable.GetLabel(-535630928))
                    text = labels.abff().ToBaseSeries().pti().FormatValue(lastValue, numberFormat, isDateValue);
                // This branch places the label at the parsed number without any log transform,
                // even when logBase is set.
                labels.abfj(text, lastValue);
            } else {
                double position = !logBase.HasValue ? lastValue : MathHelper2.qgo(lastValue, logBase.Value);
                labels.abfj(labels.abff().ToBaseSeries().pti().FormatValue(lastValue, numberFormat, isDateValue), position);
                lastValue++;
            }
        }
    }

    /// <summary>
    /// Adds each subchart's labels in turn. A subchart's set is blanked when it is a new set whose
    /// label texts match, in order, the last kept set. The ptw() flag cegr() must be false, and
    /// neither subchart may be a scatter chart. Blanked sets still exist, so indices stay aligned,
    /// but the shared labels appear once.
    /// </summary>
    private static void AddComboLabels(GemBox.Spreadsheet.Charts.ComboChart comboChart, Chart3 result)
    {
        LabelSet labels, previousLabels;
        GemBox.Spreadsheet.Charts.ExcelChart previousChart = null;
        // Starts from whatever label set result already holds, which is null when pub() is empty.
        previousLabels = System.Linq.Enumerable.LastOrDefault<LabelSet>(result.pub());
        foreach (GemBox.Spreadsheet.Charts.ExcelChart chart in comboChart)
        {
            AddCategoryLabels(chart, result);
            // AddCategoryLabels may add several sets (one per series for scatter or date axes);
            // only the last one is compared.
            labels = System.Linq.Enumerable.LastOrDefault<LabelSet>(result.pub());
            if (previousLabels != null && (object) previousLabels != (object) labels && !result.ptw().cegr() && !(previousChart is GemBox.Spreadsheet.Charts.ScatterChart) && !(chart is GemBox.Spreadsheet.Charts.ScatterChart) && System.Linq.Enumerable.SequenceEqual<string>(System.Linq.Enumerable.Select<LabeledValue, string>(previousLabels, (LabeledValue item) => item.GetLabel()), System.Linq.Enumerable.Select<LabeledValue, string>(labels, (LabeledValue item) => item.GetLabel())))
            {
                for (int i = 0; i < labels.abfg(); i++)
                    labels[i].SetLabel(string.Empty);
                // Skipping the updates below keeps the earlier set as the reference, so a third
                // identical subchart is also blanked.
                continue;
            }

            previousLabels = labels;
            previousChart = chart;
        }
    }

    /// <summary>
    /// Picks the label strategy in a fixed order. A scatter chart gives per-series numeric labels.
    /// A date axis (deof) gives per-series date labels. copn() or the flag gives category labels
    /// thinned by LabelsInterval. copo() gives cpnh() labels thinned by MajorUnit. Anything else
    /// labels every category.
    /// </summary>
    private static void AddCategoryLabels(GemBox.Spreadsheet.Charts.ExcelChart chart, Chart3 result)
    {
        GemBox.Spreadsheet.Charts.ScatterChart scatterChart = chart as GemBox.Spreadsheet.Charts.ScatterChart;
        if (scatterChart != null)
        {
            AddScatterLabels(scatterChart, result);
            return;
        }

        if (chart.__n1543f921398572c5a5d449f5()?.deof != null)
        {
            AddDateLabels(chart, result);
            return;
        }

        if (chart.__n1543f921398572c5a5d449f5()?.copn() != null || chart.__n7dbb29526b21a053baca2a94())
        {
            LabelSet labels = result.pub().AddValue(default(int?));
            System.Collections.Generic.IEnumerable<string> categoryLabels = chart.CategoryLabels;
            int? interval = chart.__n1543f921398572c5a5d449f5()?.copn()?.LabelsInterval;
            // The interval is converted to a count of skipped labels. LabelsInterval 3 gives 2, so
            // every third label is shown; null gives 0, so all are shown.
            AddLabelsWithInterval(labels, categoryLabels, interval.GetValueOrDefault(1) - 1);
            return;
        }

        if (chart.__n1543f921398572c5a5d449f5()?.copo() != null)
        {
            LabelSet labels = result.pub().AddValue(default(int?));
            System.Collections.Generic.IEnumerable<string> categoryLabels = chart.cpnh();
            double? majorUnit = chart.__n1543f921398572c5a5d449f5()?.copo()?.MajorUnit;
            // MajorUnit is truncated toward zero, so 2.7 becomes 2 and the skip count becomes 1.
            int? interval = majorUnit.HasValue ? new int?((int) majorUnit.GetValueOrDefault()) : default(int?);
            AddLabelsWithInterval(labels, categoryLabels, interval.GetValueOrDefault(1) - 1);
            return;
        }

        AddLabelsWithInterval(result.pub().AddValue(default(int?)), chart.CategoryLabels, 0);
    }

    /// <summary>
    /// Adds one label set per series, keyed by cowc(). The x values come from cowz over the
    /// category reference and are decoded as dates using cpmd(), which ConvertAxis also uses as the
    /// 1904 date-system flag.
    /// </summary>
    private static void AddDateLabels(GemBox.Spreadsheet.Charts.ExcelChart chart, Chart3 result)
    {
        GemBox.Spreadsheet.Charts.DateAxis dateAxis = chart.__n1543f921398572c5a5d449f5().deof;
        foreach (GemBox.Spreadsheet.Charts.ChartSeries series in chart.Series)
        {
            System.Collections.Generic.IEnumerable<double?> values = series.cowz(series.coxc(chart.CategoryLabelsReference), false);
            values = System.Linq.Enumerable.Select<double?, double?>(values, (double? value) => {
                        if (!value.HasValue) return default(double?);
                        System.DateTime date = GemBox.Spreadsheet.Utilities.GetDecodedDateTime(value.Value, chart.cpmd());
                        // Month units snap each date to the 15th of its month, and year units to
                        // the first of July. All points in one period then share one position. Any
                        // other unit keeps the exact date.
                        switch (dateAxis.BaseUnit)
                        {
                            case GemBox.Spreadsheet.Charts.TimeUnit.Months:
                                return new double?(new System.DateTime(date.Year, date.Month, 15).ToOADate());
                            case GemBox.Spreadsheet.Charts.TimeUnit.Years:
                                return new double?(new System.DateTime(date.Year, 7, 1).ToOADate());
                        }

                        return new double?(date.ToOADate());
                    });
            AddValueLabels(result.pub().AddValue(series.cowc()), values, dateAxis.NumberFormat, true, chart.CategoryLabels, default(double?));
        }
    }

    /// <summary>
    /// Emits one label per category. A label is shown, then the next interval labels are blank, and
    /// so on. With A, B, C, D, E and interval 1 the output is A, blank, C, blank, E. A null
    /// category becomes an empty string.
    /// </summary>
    private static void AddLabelsWithInterval(LabelSet labels, System.Collections.Generic.IEnumerable<string> categoryLabels, int interval)
    {
        int remaining = 0;
        foreach (string categoryLabel in categoryLabels)
        {
            if (remaining == 0)
            {
                labels.abfj(categoryLabel ?? string.Empty);
                remaining = interval;
            } else {
                labels.abfj(string.Empty);
                remaining--;
            }
        }
    }

    /// <summary>
    /// Only bar and column charts carry gap width and overlap. Any other chart type leaves
    /// seriesState unchanged.
    /// </summary>
    private static void ApplyGapAndOverlap(SeriesState seriesState, GemBox.Spreadsheet.Charts.ExcelChart chart)
    {
        GemBox.Spreadsheet.Charts.BarChart barChart = chart as GemBox.Spreadsheet.Charts.BarChart;
        if (barChart != null)
        {
            seriesState.SetMinimum(barChart.SeriesGapWidth);
            seriesState.SetMaximum(barChart.SeriesOverlap);
            return;
        }

        GemBox.Spreadsheet.Charts.ColumnChart columnChart = chart as GemBox.Spreadsheet.Charts.ColumnChart;
        if (columnChart != null)
        {
            seriesState.SetMinimum(columnChart.SeriesGapWidth);
            seriesState.SetMaximum(columnChart.SeriesOverlap);
        }
    }

    /// <summary>
    /// Creates one SeriesState through pua().ahpg() per series pair and hands it to the
    /// four-argument ConvertSeries overload.
    /// </summary>
    private static void ConvertSeries(Chart3 result, GemBox.Spreadsheet.Charts.ExcelChart chart, ExcelWriterContext context)
    {
        GemBox.Spreadsheet.Charts.ComboChart comboChart = chart as GemBox.Spreadsheet.Charts.ComboChart;
        if (comboChart != null)
        {
            foreach (System.Collections.Generic.KeyValuePair<GemBox.Spreadsheet.Charts.ChartSeries, int> pair in chart.Series.cpbs())
            {
                // For combo charts, the subchart that owns the series is found through
                // deok.cpbq(). Its index in the combo is stored with SetEndIndex before the series
                // is converted.
                GemBox.Spreadsheet.Charts.ExcelChart ownerChart = pair.Key.deok.cpbq();
                int chartIndex = comboChart.IndexOf(ownerChart);
                SeriesState seriesState = result.pua().ahpg();
                seriesState.SetEndIndex(chartIndex);
                ConvertSeries(seriesState, pair, chart, context);
            }

            return;
        }

        foreach (System.Collections.Generic.KeyValuePair<GemBox.Spreadsheet.Charts.ChartSeries, int> pair in chart.Series.cpbs())
            ConvertSeries(result.pua().ahpg(), pair, chart, context);
    }

    /// <summary>
    /// The out brush is assigned first, so callers always get options.ckrf() back, even on a false
    /// return. The method reports true only when three conditions hold: the brush state is in the
    /// Pattern color space, picture options exist, and the tile mode is not Default. In that case
    /// it stores a rescaled brush with ckrg.
    /// </summary>
    private static bool TryApplyPictureTiling(LegendOptions options, GemBox.Spreadsheet.Charts.PictureOptionsData pictureOptions, out Brush3 brush)
    {
        brush = options.ckrf();
        BoundsState state = brush.bork();
        if (state.__n5ca07f51937ceb7b0dbfd041() != ColorSpaceKind.Pattern) return false;
        if (pictureOptions == null) return false;
        GemBox.Spreadsheet.Charts.PictureTileMode tileMode = pictureOptions.PictureFormat.GetValueOrDefault(GemBox.Spreadsheet.Charts.PictureTileMode.Default);
        if (tileMode == GemBox.Spreadsheet.Charts.PictureTileMode.Default) return false;
        // StackAndScale passes PictureStackUnit as the scale, 1 when unset. Every other
        // non-default mode passes NaN.
        options.ckrg(brush.boru(((ScaleHelper) (object) state).agre(new ScaleContext(false, tileMode == GemBox.Spreadsheet.Charts.PictureTileMode.StackAndScale ? pictureOptions.PictureStackUnit.GetValueOrDefault(1) : double.NaN))));
        return true;
    }

    /// <summary>
    /// Feeds seriesState one marker per time period, from the axis start to the period end after
    /// the axis maximum. Each marker is the largest series value whose date falls in that period. A
    /// period with no dated points gets NaN, so the marker count follows the calendar, not the
    /// number of points.
    /// </summary>
    private static void AddDateSeriesValues(GemBox.Spreadsheet.Charts.ChartSeries series, SeriesState seriesState, GemBox.Spreadsheet.Charts.ExcelChart chart, GemBox.Spreadsheet.Charts.DateAxis dateAxis)
    {
        System.Collections.Generic.List<System.Nullable<System.DateTime>> dates = System.Linq.Enumerable.ToList<System.Nullable<System.DateTime>>(System.Linq.Enumerable.Select<System.Nullable<double>, System.Nullable<System.DateTime>>(series.cowz(series.coxc(chart.CategoryLabelsReference), false), (System.Nullable<double> value) => {
            return value.HasValue ? new System.Nullable<System.DateTime>(GemBox.Spreadsheet.Utilities.GetDecodedDateTime(value.Value, chart.cpmd())) : default(System.Nullable<System.DateTime>);
        }));
        System.Nullable<System.DateTime> minimum = dateAxis.Minimum;
        // The axis Minimum wins if set. Otherwise the earliest decoded date is used; Min over
        // nullable dates ignores nulls and yields null when none exist, which falls back to the
        // current time.
        System.DateTime start = minimum.HasValue ? minimum.GetValueOrDefault() : System.Linq.Enumerable.Min<System.Nullable<System.DateTime>>(dates) ?? System.DateTime.Now;
        System.Nullable<System.DateTime> maximum = dateAxis.Maximum;
        System.DateTime end = maximum.HasValue ? maximum.GetValueOrDefault() : System.Linq.Enumerable.Max<System.Nullable<System.DateTime>>(dates) ?? System.DateTime.Now;
        GemBox.Spreadsheet.Charts.TimeUnit baseUnit = dateAxis.BaseUnit.GetValueOrDefault();
        // The end is moved to the first instant of the next period, so the loop below also covers
        // the period that contains the maximum.
        end = GetPeriodEnd(end, baseUnit);
        System.Collections.Generic.List<System.Nullable<double>> values = System.Linq.Enumerable.ToList<System.Nullable<double>>(series.cowv());
        // period may fall mid-month or mid-year. IsInPeriod tests against the whole unit
        // containing period, so each step still matches complete periods.
        for (System.DateTime period = start; period <= end; period = NextPeriod(period, baseUnit))
        {
            System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();
            for (int i = 0; i < dates.Count; i++)
            {
                System.Nullable<System.DateTime> date = dates[i];
                if (date.HasValue && IsInPeriod(date.Value, period, baseUnit))
                    indices.Add(i);
            }

            if (indices.Count > 0)
            {
                double maxValue = System.Linq.Enumerable.Max(System.Linq.Enumerable.Select<int, double>(indices, (int index) => {
                    // A point with no value, or with an index beyond the values list, counts as
                    // NaN.
                    return values.Count > index ? values[index].GetValueOrDefault(double.NaN) : double.NaN;
                }));
                seriesState.ComputeMarker(new double[] { maxValue });
                continue;
            }

            seriesState.ComputeMarker(new double[] { double.NaN });
        }
    }

    /// <summary>
    /// Returns the start of the period after the one containing date, with the time dropped. Under
    /// Months, a date mid-month gives the first of the following month.
    /// </summary>
    private static System.DateTime GetPeriodEnd(System.DateTime date, GemBox.Spreadsheet.Charts.TimeUnit unit)
    {
        switch (unit)
        {
            case GemBox.Spreadsheet.Charts.TimeUnit.Months:
                return new System.DateTime(date.Year, date.Month, 1).AddMonths(1);
            case GemBox.Spreadsheet.Charts.TimeUnit.Years:
                return new System.DateTime(date.Year, 1, 1).AddYears(1);
            default:
                return new System.DateTime(date.Year, date.Month, date.Day).AddDays(1d);
        }
    }

    /// <summary>
    /// Steps one base unit forward. Day-of-month and time are kept, so the result may not fall on a
    /// period boundary.
    /// </summary>
    private static System.DateTime NextPeriod(System.DateTime date, GemBox.Spreadsheet.Charts.TimeUnit unit)
    {
        switch (unit)
        {
            case GemBox.Spreadsheet.Charts.TimeUnit.Months:
                return date.AddMonths(1);
            case GemBox.Spreadsheet.Charts.TimeUnit.Years:
                return date.AddYears(1);
            default:
                return date.AddDays(1d);
        }
    }

    /// <summary>
    /// Tests whether date lies in the half-open span [start, start of next) of the day, month or
    /// year that contains period.
    /// </summary>
    private static bool IsInPeriod(System.DateTime date, System.DateTime period, GemBox.Spreadsheet.Charts.TimeUnit unit)
    {
        switch (unit)
        {
            case GemBox.Spreadsheet.Charts.TimeUnit.Months:
                return date >= new System.DateTime(period.Year, period.Month, 1) && date < new System.DateTime(period.Year, period.Month, 1).AddMonths(1);
            case GemBox.Spreadsheet.Charts.TimeUnit.Years:
                return date >= new System.DateTime(period.Year, 1, 1) && date < new System.DateTime(period.Year, 1, 1).AddYears(1);
            default:
                return date >= new System.DateTime(period.Year, period.Month, period.Day) && date < new System.DateTime(period.Year, period.Month, period.Day).AddDays(1d);
        }
    }

    /// <summary>
    /// A hidden legend gets only its visibility set; position, formatting and layout are left as
    /// they were.
    /// </summary>
    private static void ConvertLegend(LegendInfo legend, GemBox.Spreadsheet.Charts.ChartLegend chartLegend, ExcelWriterContext context)
    {
        legend.bcrd(chartLegend.IsVisible);
        if (chartLegend.IsVisible)
        {
            legend.bcqz(ConvertLegendPosition(chartLegend.Position));
            // TopRight maps to the Right edge in ConvertLegendPosition, and this flag keeps the
            // corner placement.
            legend.bcrb(chartLegend.Position == GemBox.Spreadsheet.Charts.ChartLegendPosition.TopRight);
            legend.bcrf(chartLegend.AllowOverlap);
            SpreadsheetDrawingMappings.CopyFrom(legend.bcqu(), chartLegend.Outline, context);
            SpreadsheetDrawingMappings.CopyFrom(legend.bcqv(), chartLegend.Fill, context, false);
            legend.bcqx(SpreadsheetDrawingMappings.ToTextStyle(chartLegend.TextFormat, context, ' '));
            legend.debq = ConvertLayout(chartLegend.CustomLayout);
        }
    }

    /// <summary>
    /// Copies number format, position, content flags, cached values, separator, text style, layout,
    /// fill and outline from the data labels into options.
    /// </summary>
    private static void ConvertDataLabels(SeriesOptions options, GemBox.Spreadsheet.Charts.ChartDataLabels dataLabels, ExcelWriterContext context)
    {
        options.SetCaption(dataLabels.NumberFormat);
        options.SetCutoff(ConvertLabelPosition(dataLabels.LabelPosition));
        options.SetShowLabels(dataLabels.LabelContainsSeriesName);
        options.SetShowGridlines(dataLabels.LabelContainsCategoryName);
        options.SetShowMarkers(dataLabels.LabelContainsValue);
        options.SetShowLegendEntries(dataLabels.LabelContainsPercentage);
        options.SetCategoryNames(dataLabels.CachedLabelValues);
        options.SetTitle(dataLabels.Separator);
        options.SetDataSource(SpreadsheetDrawingMappings.ToTextStyle(dataLabels.TextFormat, context, ' '));
        options.Format = ConvertLayout(dataLabels.CustomLayout);
        SpreadsheetDrawingMappings.CopyFrom(options.GetLegend(), dataLabels.Fill, context, false);
        SpreadsheetDrawingMappings.CopyFrom(options.GetAxis(), dataLabels.Outline, context);
        // Labels owned by a DataPoint with non-empty Text use that text through SetSubtitle. When
        // Text is null or empty nothing further is set.
        GemBox.Spreadsheet.Charts.DataPoint dataPoint = dataLabels.cosm as GemBox.Spreadsheet.Charts.DataPoint;
        if (dataPoint != null)
        {
            string text = dataPoint.Text;
            if (!string.IsNullOrEmpty(text))
            {
                options.SetSubtitle(text);
                return;
            }
        } else {
            GemBox.Spreadsheet.Charts.ChartSeries series = dataLabels.cosm as GemBox.Spreadsheet.Charts.ChartSeries;
            if (series != null)
            {
                // For series-level labels, each index i whose cgrk() entry exists but has a null
                // body() is added to GetSelectedIndices. A null covd or cgrk() means zero entries.
                for (int i = 0; i < (series.covd?.cgrk()?.Count ?? 0); i++)
                {
                    if (series.covd.cgrk()[i] != null && series.covd.cgrk()[i].body() == null)
                        options.GetSelectedIndices().Add(i);
                }
            }
        }
    }

    /// <summary>
    /// A hidden title leaves title unchanged. A visible one is always centered both ways.
    /// </summary>
    private static void ConvertTitle(LabelSource title, GemBox.Spreadsheet.Charts.ChartTitle chartTitle, ExcelWriterContext context)
    {
        if (chartTitle.IsVisible)
        {
            title.bgnj(chartTitle.DisplayText);
            title.bgnn(GetTitleRotation(chartTitle.Direction));
            title.bgnp(chartTitle.Direction == GemBox.Spreadsheet.Charts.ChartTitleDirection.Stacked);
            title.bgnr(TextAlignment.Center);
            title.bgnt(VerticalAlignment4.Center);
            title.bgnv(chartTitle.AllowOverlap);
            title.bgnl(SpreadsheetDrawingMappings.ToTextStyle(chartTitle.TextFormat, context, ' '));
            title.dedd = ConvertLayout(chartTitle.CustomLayout);
        }
    }

    /// <summary>
    /// A null layout yields null, so callers store null in their layout field rather than an empty
    /// format. The mode and target enums are cast by numeric value, which relies on matching member
    /// values.
    /// </summary>
    private static CellFormat2 ConvertLayout(GemBox.Spreadsheet.Charts.ChartElementLayout layout)
    {
        if (layout == null) return null;
        CellFormat2 format = new CellFormat2();
        format.SetOffsetY(layout.Height);
        format.SetOffsetX(layout.Width);
        format.SetWidth(layout.X);
        format.SetHeight(layout.Y);
        format.SetLeftBorder((atx) layout.XMode);
        format.SetTopBorder((atx) layout.YMode);
        format.SetRightBorder((atx) layout.HeightMode);
        format.SetBottomBorder((atx) layout.WidthMode);
        GemBox.Spreadsheet.Charts.ChartElementLayoutTarget? layoutTarget = layout.LayoutTarget;
        format.SetAlignment(layoutTarget.HasValue ? new ClipKind?((ClipKind) layoutTarget.GetValueOrDefault()) : default(ClipKind?));
        return format;
    }

    private static void ConvertAxis(GemBox.Spreadsheet.Charts.ChartType chartType, AxisDefinition axis, GemBox.Spreadsheet.Charts.ChartAxis chartAxis, GemBox.Spreadsheet.Charts.ChartAxis crossAxis, ExcelWriterContext context, string numberFormat)
    {
        // Visibility is set first and read back through cehv(). Outline, text, ticks, label format
        // and rotation are copied only for a visible axis. Gridlines, title, scale and crossing
        // are converted either way.
        axis.cehw(chartAxis.IsVisible);
        if (axis.cehv())
        {
            SpreadsheetDrawingMappings.CopyFrom(axis.cehu(), chartAxis.Outline, context);
            axis.ceht().bhmn(SpreadsheetDrawingMappings.ToTextStyle(chartAxis.TextFormat, context, ' '));
            axis.ceho(ConvertTickMark(chartAxis.MajorTickMarkType));
            axis.cehr(ConvertTickMark(chartAxis.MinorTickMarkType));
            axis.ceht().bhmr((int) chartAxis.LabelsPosition != 0);
            // The number format is applied only when bhmq() is true after bhmr was set from
            // LabelsPosition.
            if (axis.ceht().bhmq())
                axis.ceht().bhml(numberFormat);
            gjo axisLabels = axis.ceht();
            int? rotation = chartAxis.TextBoxFormat?.Rotation;
            // A rotation beyond ±90 degrees, or no rotation at all, becomes 0. So 45 stays 45 and
            // 120 becomes 0.
            axisLabels.bhmp(rotation > 90 || rotation < -90 ? 0 : rotation.GetValueOrDefault());
        }

        if (chartAxis.MinorGridlines.IsVisible)
        {
            SpreadsheetDrawingMappings.CopyFrom(axis.cehy().amna(), chartAxis.MinorGridlines.Outline, context);
        } else {
            axis.cehy().amna().aqim(false);
        }

        if (chartAxis.MajorGridlines.IsVisible)
        {
            SpreadsheetDrawingMappings.CopyFrom(axis.cehx().amna(), chartAxis.MajorGridlines.Outline, context);
        } else {
            axis.cehx().amna().aqim(false);
        }

        ConvertTitle(axis.cegw(), chartAxis.Title, context);
        // Value-axis bounds on a log scale go through qgo with the base just stored and read back
        // by cehb(). Units are copied unchanged.
        if (chartAxis.AxisType == GemBox.Spreadsheet.Charts.AxisType.Value)
        {
            axis.cegu(true);
            GemBox.Spreadsheet.Charts.ValueAxis valueAxis = (GemBox.Spreadsheet.Charts.ValueAxis) chartAxis;
            if (valueAxis.LogBase.HasValue)
            {
                axis.cehc(new double?(valueAxis.LogBase.Value));
                if (valueAxis.Maximum.HasValue)
                    axis.ceha(MathHelper2.qgo(valueAxis.Maximum.Value, axis.cehb().Value));
                if (valueAxis.Minimum.HasValue)
                    axis.cegy(MathHelper2.qgo(valueAxis.Minimum.Value, axis.cehb().Value));
            } else {
                if (valueAxis.Maximum.HasValue)
                    axis.ceha(valueAxis.Maximum.Value);
                if (valueAxis.Minimum.HasValue)
                    axis.cegy(valueAxis.Minimum.Value);
            }

            if (valueAxis.MajorUnit.HasValue)
                axis.cehe(valueAxis.MajorUnit.Value);
            if (valueAxis.MinorUnit.HasValue)
                axis.cehi(valueAxis.MinorUnit.Value);
        } else if (chartAxis.AxisType == GemBox.Spreadsheet.Charts.AxisType.Category || chartAxis.AxisType == GemBox.Spreadsheet.Charts.AxisType.Date)
        {
            if (chartAxis.AxisType == GemBox.Spreadsheet.Charts.AxisType.Category)
            {
                GemBox.Spreadsheet.Charts.CategoryAxis categoryAxis = (GemBox.Spreadsheet.Charts.CategoryAxis) chartAxis;
                axis.cehe(categoryAxis.TickMarksInterval);
                // The minor unit is half the tick interval, so an interval of 3 gives 1.5.
                axis.cehi(categoryAxis.TickMarksInterval / 2d);
            }

            GemBox.Spreadsheet.Charts.DateAxis dateAxis = chartAxis as GemBox.Spreadsheet.Charts.DateAxis;
            if (dateAxis != null)
            {
                axis.cegs(true);
                // The 1904 flag comes from the chart that owns this axis, and defaults to false
                // when none is found.
                bool use1904DateSystem = ChartFinder.FindChart(chartAxis)?.cpmd() ?? false;
                if (dateAxis.Maximum.HasValue)
                    axis.ceha(GemBox.Spreadsheet.Utilities.GetEncodedDateTime(dateAxis.Maximum.Value, use1904DateSystem) + (!chartAxis.__nc035b4c04b045993c896d22f().Value ? 1 : 0));
                if (dateAxis.Minimum.HasValue)
                    axis.cegy(GemBox.Spreadsheet.Utilities.GetEncodedDateTime(dateAxis.Minimum.Value, use1904DateSystem));
                if (dateAxis.MajorUnit.HasValue)
                    axis.cehe(dateAxis.MajorUnit.Value);
                axis.cehg(SpreadsheetConverter.ToBaseTimeUnit(dateAxis.MajorTimeUnit));
                if (dateAxis.MinorUnit.HasValue)
                    axis.cehi(dateAxis.MinorUnit.Value);
                axis.cehk(SpreadsheetConverter.ToBaseTimeUnit(dateAxis.MinorTimeUnit));
                axis.cehm(SpreadsheetConverter.ToBaseTimeUnit(dateAxis.BaseUnit.GetValueOrDefault()));
            }

            axis.cegq(chartAxis.__nc035b4c04b045993c896d22f().Value);
        }

        // Scatter charts set cegq(true) regardless of the axis type handled above.
        if (chartType == GemBox.Spreadsheet.Charts.ChartType.Scatter)
        {
            axis.cegq(true);
        }

        // When cegx() equals cegz(), ceha, the setter that receives maximums above, is given
        // cegz() + 1. With both at 5, ceha receives 6.
        if (axis.cegx() == axis.cegz())
        {
            axis.ceha(axis.cegz() + 1d);
        }

        // The crossing settings come from the other axis. A logarithmic crossing value axis has
        // CrossesAt passed through qgo. Otherwise a missing CrossesAt becomes 0.
        if (crossAxis != null)
        {
            axis.ceia(ConvertCrossType(crossAxis.CrossType));
            GemBox.Spreadsheet.Charts.ValueAxis crossValueAxis = crossAxis as GemBox.Spreadsheet.Charts.ValueAxis;
            if (crossAxis.CrossesAt.HasValue && crossValueAxis != null && crossValueAxis.LogBase.HasValue)
            {
                axis.ceic(MathHelper2.qgo(crossAxis.CrossesAt.Value, crossValueAxis.LogBase.Value));
            } else {
                axis.ceic(crossAxis.CrossesAt.GetValueOrDefault());
            }
        }

        axis.ceie(chartAxis.ReverseOrder);
    }

    /// <summary>
    /// Maps the chart type, and for column and bar charts the grouping, to ChartType2. A null
    /// grouping counts as clustered. An unlisted type or grouping throws NotSupportedException.
    /// </summary>
    private static ChartType2 GetChartType(GemBox.Spreadsheet.Charts.ExcelChart chart)
    {
        switch (chart.ChartType)
        {
            case GemBox.Spreadsheet.Charts.ChartType.Column:
                switch (chart.__na0594b241ff1bd665e843c51())
                {
                    case null:
                    case GemBox.Spreadsheet.Charts.ChartGrouping.Standard:
                    case GemBox.Spreadsheet.Charts.ChartGrouping.Clustered:
                        return ChartType2.Column2D;
                    case GemBox.Spreadsheet.Charts.ChartGrouping.Stacked:
                        return ChartType2.ColumnStacked2D;
                    case GemBox.Spreadsheet.Charts.ChartGrouping.PercentStacked:
                        return ChartType2.ColumnPercentStacked2D;
                }

                throw new System.NotSupportedException();
            case GemBox.Spreadsheet.Charts.ChartType.Bar:
                switch (chart.__na0594b241ff1bd665e843c51())
                {
                    case null:
                    case GemBox.Spreadsheet.Charts.ChartGrouping.Standard:
                    case GemBox.Spreadsheet.Charts.ChartGrouping.Clustered:
                        return ChartType2.Bar2D;
                    case GemBox.Spreadsheet.Charts.ChartGrouping.Stacked:
                        return ChartType2.BarStacked2D;
                    case GemBox.Spreadsheet.Charts.ChartGrouping.PercentStacked:
                        return ChartType2.BarPercentStacked2D;
                }

                throw new System.NotSupportedException();
            case GemBox.Spreadsheet.Charts.ChartType.Line:
                return ChartType2.Line;
            case GemBox.Spreadsheet.Charts.ChartType.Area:
                return ChartType2.Area2D;
            case GemBox.Spreadsheet.Charts.ChartType.Pie:
                return ChartType2.Pie2D;
            case GemBox.Spreadsheet.Charts.ChartType.Scatter:
                return ChartType2.Scatter;
            case GemBox.Spreadsheet.Charts.ChartType.Combo:
                return ChartType2.Combo;
            case GemBox.Spreadsheet.Charts.ChartType.Doughnut:
                return ChartType2.Doughnut;
            case GemBox.Spreadsheet.Charts.ChartType.Radar:
                GemBox.Spreadsheet.Charts.RadarChart radarChart = chart as GemBox.Spreadsheet.Charts.RadarChart;
                // Any radar style other than Filled, or a radar chart that is not a RadarChart
                // instance, maps to plain Radar.
                if (radarChart == null || radarChart.RadarStyleType != GemBox.Spreadsheet.Charts.RadarStyleType.Filled) return ChartType2.Radar;
                return ChartType2.RadarFilled;
        }

        throw new System.NotSupportedException();
    }

    /// <summary>
    /// TopRight shares the Right edge; ConvertLegend records the corner separately. Any other value
    /// throws.
    /// </summary>
    private static Edge2 ConvertLegendPosition(GemBox.Spreadsheet.Charts.ChartLegendPosition position)
    {
        switch (position)
        {
            case GemBox.Spreadsheet.Charts.ChartLegendPosition.Left:
                return Edge2.Left;
            case GemBox.Spreadsheet.Charts.ChartLegendPosition.Top:
                return Edge2.Top;
            case GemBox.Spreadsheet.Charts.ChartLegendPosition.Right:
            case GemBox.Spreadsheet.Charts.ChartLegendPosition.TopRight:
                return Edge2.Right;
            case GemBox.Spreadsheet.Charts.ChartLegendPosition.Bottom:
                return Edge2.Bottom;
        }

        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Bottom shares InsideEnd, and every position not listed falls back to OutsideEnd instead of
    /// throwing.
    /// </summary>
    private static LabelPosition ConvertLabelPosition(GemBox.Spreadsheet.Charts.DataLabelPosition position)
    {
        switch (position)
        {
            case GemBox.Spreadsheet.Charts.DataLabelPosition.Center:
                return LabelPosition.Center;
            case GemBox.Spreadsheet.Charts.DataLabelPosition.InsideBase:
                return LabelPosition.InsideBase;
            case GemBox.Spreadsheet.Charts.DataLabelPosition.Bottom:
            case GemBox.Spreadsheet.Charts.DataLabelPosition.InsideEnd:
                return LabelPosition.InsideEnd;
            case GemBox.Spreadsheet.Charts.DataLabelPosition.Left:
                return LabelPosition.Left;
            case GemBox.Spreadsheet.Charts.DataLabelPosition.Right:
                return LabelPosition.Right;
            default:
                return LabelPosition.OutsideEnd;
        }
    }

    /// <summary>
    /// Rotate270 maps to 90 degrees and Rotate90 to 270. Stacked returns 0 because ConvertTitle
    /// passes stacking through bgnp.
    /// </summary>
    private static double GetTitleRotation(GemBox.Spreadsheet.Charts.ChartTitleDirection direction)
    {
        switch (direction)
        {
            case GemBox.Spreadsheet.Charts.ChartTitleDirection.Horizontal:
                return 0d;
            case GemBox.Spreadsheet.Charts.ChartTitleDirection.Rotate270:
                return 90d;
            case GemBox.Spreadsheet.Charts.ChartTitleDirection.Rotate90:
                return 270d;
            case GemBox.Spreadsheet.Charts.ChartTitleDirection.Stacked:
                return 0d;
        }

        throw new System.NotSupportedException();
    }

    private static OverlapMode ConvertTickMark(GemBox.Spreadsheet.Charts.TickMarkType tickMarkType)
    {
        switch (tickMarkType)
        {
            case GemBox.Spreadsheet.Charts.TickMarkType.Cross:
                return OverlapMode.Cross;
            case GemBox.Spreadsheet.Charts.TickMarkType.Inside:
                return OverlapMode.Inside;
            case GemBox.Spreadsheet.Charts.TickMarkType.None:
                return OverlapMode.None;
            case GemBox.Spreadsheet.Charts.TickMarkType.Outside:
                return OverlapMode.Outside;
        }

        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Auto returns null, leaving the symbol to the caller's default. Picture has no own symbol and
    /// maps to Square. Unlisted values throw.
    /// </summary>
    internal static MarkerSymbol? ConvertMarkerType(GemBox.Spreadsheet.Charts.MarkerType markerType)
    {
        switch (markerType)
        {
            case GemBox.Spreadsheet.Charts.MarkerType.Auto:
                return default(MarkerSymbol?);
            case GemBox.Spreadsheet.Charts.MarkerType.Circle:
                return new MarkerSymbol?(MarkerSymbol.Circle);
            case GemBox.Spreadsheet.Charts.MarkerType.Dash:
                return new MarkerSymbol?(MarkerSymbol.Dash);
            case GemBox.Spreadsheet.Charts.MarkerType.Diamond:
                return new MarkerSymbol?(MarkerSymbol.Diamond);
            case GemBox.Spreadsheet.Charts.MarkerType.Dot:
                return new MarkerSymbol?(MarkerSymbol.Dot);
            case GemBox.Spreadsheet.Charts.MarkerType.None:
                return new MarkerSymbol?(MarkerSymbol.None);
            case GemBox.Spreadsheet.Charts.MarkerType.Picture:
                return new MarkerSymbol?(MarkerSymbol.Square);
            case GemBox.Spreadsheet.Charts.MarkerType.Plus:
                return new MarkerSymbol?(MarkerSymbol.Plus);
            case GemBox.Spreadsheet.Charts.MarkerType.Square:
                return new MarkerSymbol?(MarkerSymbol.Square);
            case GemBox.Spreadsheet.Charts.MarkerType.Star:
                return new MarkerSymbol?(MarkerSymbol.Star);
            case GemBox.Spreadsheet.Charts.MarkerType.Triangle:
                return new MarkerSymbol?(MarkerSymbol.Triangle);
            case GemBox.Spreadsheet.Charts.MarkerType.X:
                return new MarkerSymbol?(MarkerSymbol.X);
        }

        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Gaps and ConnectDataPointsWithLine have explicit mappings; every other mode becomes Zero.
    /// </summary>
    private static EmptyValueMode ConvertEmptyCellMode(GemBox.Spreadsheet.Charts.EmptyCellDisplayMode mode)
    {
        switch (mode)
        {
            case GemBox.Spreadsheet.Charts.EmptyCellDisplayMode.Gaps:
                return EmptyValueMode.Gap;
            case GemBox.Spreadsheet.Charts.EmptyCellDisplayMode.ConnectDataPointsWithLine:
                return EmptyValueMode.Span;
            default:
                return EmptyValueMode.Zero;
        }
    }

    /// <summary>
    /// Specific and Maximum map directly; any other cross type becomes Automatic.
    /// </summary>
    private static AxisBoundKind ConvertCrossType(GemBox.Spreadsheet.Charts.AxisCrossType crossType)
    {
        switch (crossType)
        {
            case GemBox.Spreadsheet.Charts.AxisCrossType.Specific:
                return AxisBoundKind.Specific;
            case GemBox.Spreadsheet.Charts.AxisCrossType.Maximum:
                return AxisBoundKind.Maximum;
            default:
                return AxisBoundKind.Automatic;
        }
    }

    /// <summary>
    /// Formats chart numbers through one NumberFormatFactory per chart. It is created with the
    /// workbook's 1904 flag and false for the second constructor argument.
    /// </summary>
    private sealed class NumberFormatAdapter : ILabelFormatter
    {
        private readonly GemBox.Spreadsheet.NumberFormatParser.NumberFormatFactory numberFormatFactory;

        public NumberFormatAdapter(bool use1904DateSystem)
        {
            this.numberFormatFactory = new GemBox.Spreadsheet.NumberFormatParser.NumberFormatFactory(use1904DateSystem, false);
        }

        /// <summary>
        /// Alignment and color from the factory are discarded; only the text is returned.
        /// </summary>
        public string FormatValue(double value, string numberFormat, bool isDateValue)
        {
            TextAlignment3 alignment;
            System.Nullable<GemBox.Spreadsheet.SpreadsheetColor> color;
            return this.numberFormatFactory.GetOrCreateFormattedValue((object) value, numberFormat, isDateValue, out alignment, out color);
        }

        /// <summary>
        /// Same text as FormatValue. A color from the format, for example a colored section,
        /// becomes a brush; no color gives Brush3.EmptyColor.
        /// </summary>
        public string FormatValueWithColor(double value, string numberFormat, bool isDateValue, out Brush3 brush)
        {
            System.Nullable<GemBox.Spreadsheet.SpreadsheetColor> color;
            TextAlignment3 alignment;
            string text = this.numberFormatFactory.GetOrCreateFormattedValue((object) value, numberFormat, isDateValue, out alignment, out color);
            brush = color.HasValue ? SpreadsheetDrawingMappings.ToBrush(color.Value) : Brush3.EmptyColor;
            return text;
        }
    }
}
