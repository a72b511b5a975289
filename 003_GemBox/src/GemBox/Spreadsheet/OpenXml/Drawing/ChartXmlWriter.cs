/*
 * Serializes an ExcelChart into the chart part's c:chartSpace XML. It walks the chart, title, plot
 * area, per-type chart groups, series, data labels, axes and legend, writing each in the order the
 * chart schema expects. Elements the object model does not carry are replayed verbatim at their
 * schema positions from preserved fragments kept in the objects' Tag properties. Each chart group
 * registers its two axis ids while it is written, and WritePlotArea then enumerates that registry
 * to emit the axis elements, so axes can only follow the chart groups. Combo charts temporarily
 * make each child chart current and restore the combo afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GemBox.Caching;
using GemBox.DrawingML;
using GemBox.OpenXml;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;
using GemBox.Spreadsheet.OpenXml.Preservation;

namespace GemBox.Spreadsheet.OpenXml.Drawing;

internal sealed class ChartXmlWriter
{
    /// <summary>
    /// Maps each series to the value written as its c:idx and legend entry index. It is built once
    /// from the top-level chart, so the children of a combo chart share one numbering and
    /// WriteSeries filters it by owning chart.
    /// </summary>
    private readonly IDictionary<ChartSeries, int> indexes;
    /// <summary>
    /// Relationship id for the chart's external data; when it is non-null the chart space gets a
    /// c:externalData element with autoUpdate set to 0.
    /// </summary>
    private readonly string? externalDataId;

    /// <summary>
    /// Relationship id of the user shapes part; c:userShapes is written only when this is neither
    /// null nor empty.
    /// </summary>
    private readonly string? userShapesRelationshipId;

    /// <summary>
    /// Passed through to ChartConvert's reference writers for series names, categories and values.
    /// </summary>
    private readonly WriteContext packageContext;

    /// <summary>
    /// Filled by WriteChartAxisIds as each chart group is written, then enumerated by WritePlotArea
    /// and indexed by cross-axis id in WriteChartAxis, so every id looked up there must have been
    /// registered first.
    /// </summary>
    private readonly ChartWriterAxisRegistry axes = new();

    /// <summary>
    /// Current chart, not just the root: SetChart swaps it while combo children are written, so
    /// everything reading it during WriteComboChart sees the child.
    /// </summary>
    private ExcelChart chart = null!;

    /// <summary>
    /// Worksheet of the current chart's parent, passed to reference writers to resolve cell ranges.
    /// </summary>
    private ExcelWorksheet worksheet = null!;

    /// <summary>
    /// Preserved XML of the current chart, or the shared empty part when the chart's Tag holds
    /// none.
    /// </summary>
    private PreservedChartPart preservedPart = null!;

    /// <summary>
    /// Shared fallback so preserved-part lookups never need a null check on the part itself.
    /// </summary>
    public static readonly PreservedChartPart EmptyPreservedChartPart = new();

    /// <summary>
    /// Shared fallback for titles, series, axes, legends and data points whose Tag holds no
    /// preserved fragment.
    /// </summary>
    public static readonly PreservedOpenXmlFragment EmptyPreservedFragment = new();

    /// <summary>
    /// SetChart must run before the index dictionary is built, because ToIndexDictionary reads
    /// this.chart.Series.
    /// </summary>
    private ChartXmlWriter(ExcelChart chart, string? externalDataId, string? userShapesRelationshipId,
        WriteContext packageContext)
    {
        axes = new ChartWriterAxisRegistry();
        this.externalDataId = externalDataId;
        this.userShapesRelationshipId = userShapesRelationshipId;
        this.packageContext = packageContext;

        SetChart(chart);
        // Taken from the root chart before any combo swapping, so every series of a combo chart
        // has an index slot.
        indexes = this.chart.Series.ToIndexDictionary();
    }

    /// <summary>
    /// Each call builds a fresh writer, so the axis registry and the current-chart state start
    /// clean for every chart.
    /// </summary>
    public static void Write(ExcelChart chart, string? externalDataId, string? userShapesRelationshipId,
        WriteContext packageContext, XWriter writer)
    {
        new ChartXmlWriter(chart, externalDataId, userShapesRelationshipId, packageContext).WriteChartSpace(writer);
    }

    /// <summary>
    /// Keeps the current chart, its worksheet and its preserved part consistent; used by the
    /// constructor and around each combo child.
    /// </summary>
    private void SetChart(ExcelChart chart)
    {
        this.chart = chart;
        this.worksheet = chart.Parent.Worksheet;
        this.preservedPart = chart.Tag as PreservedChartPart ?? EmptyPreservedChartPart;
    }

    /// <summary>
    /// Declares the chart, theme and office-relationships namespaces on the root, then writes
    /// children in schema sequence, interleaving model values with preserved fragments.
    /// </summary>
    private void WriteChartSpace(XWriter writer)
    {
        writer.WriteStartElement(OpenXmlTransitionalPartTypes.Chart.CommonPrefixedRootElement);
        writer.WriteNamespace(OpenXmlTransitionalPartTypes.Chart.CommonRootNamespacePrefix,
            OpenXmlTransitionalPartTypes.Chart.RootNamespace);
        writer.WriteNamespace(OpenXmlTransitionalPartTypes.Theme.CommonRootNamespacePrefix,
            OpenXmlTransitionalPartTypes.Theme.RootNamespace);
        writer.WriteNamespace(OpenXmlTransitionalPartTypes.RelationshipsOffice.CommonRootNamespacePrefix,
            OpenXmlTransitionalPartTypes.RelationshipsOffice.RootNamespace);

        var chartSpacePreservedData = this.preservedPart.ChartSpace;

        writer.WriteElement<bool>("c:date1904", "val", chart.Use1904Date);
        // The preserved language element sits between date1904 and roundedCorners to keep the
        // sequence valid.
        writer.WriteRaw(chartSpacePreservedData["lang"]);

        writer.WriteElement<bool>("c:roundedCorners", "val", chart.RoundedCorners);
        // The AlternateContent fragment is used only when no plain style fragment was preserved,
        // so at most one of the two is written.
        writer.WriteRaw(chartSpacePreservedData["style"] ?? chartSpacePreservedData["AlternateContent"]);
        writer.WriteRaw(chartSpacePreservedData["clrMapOvr"]);
        writer.WriteRaw(chartSpacePreservedData["pivotSource"]);
        writer.WriteRaw(chartSpacePreservedData["protection"]);

        // Chart is in "c" namespace.
        this.WriteChart(writer);

        // Chart-space shape properties are written unconditionally, while text properties below
        // are written only when a text format exists.
        ShapeWriterUtility.WriteShapeFormat(writer, this.chart.ShapeFormatProvider.GetField());
        if (this.chart.TextFormatProvider.GetField() != null)
        {
            // A null text box format makes WriteTextProperties take body properties from the
            // preserved fragment or an empty default.
            this.WriteTextProperties(writer, this.chart.TextFormatProvider.GetField(), null, chartSpacePreservedData);
        }

        if (this.externalDataId != null)
        {
            writer.WriteRaw("<c:externalData r:id=\"" + externalDataId + "\"><c:autoUpdate val=\"0\"/></c:externalData>");
        }

        // Print settings are replayed after externalData and before userShapes, matching their
        // schema order.
        writer.WriteRaw(chartSpacePreservedData["printSettings"]);

        if (!string.IsNullOrEmpty(userShapesRelationshipId))
        {
            writer.WriteElement<string>("c:userShapes", "r:id", userShapesRelationshipId);
        }

        // The preserved extension list is always the last child of the chart space.
        writer.WriteRaw(chartSpacePreservedData["extLst"]);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes c:chart: title, autoTitleDeleted, preserved 3D view elements, the plot area, the
    /// legend and the display options, in that order.
    /// </summary>
    private void WriteChart(XWriter writer)
    {
        writer.WriteStartElement("c:chart");

        var chartPreservedData = this.preservedPart.Chart;

        this.WriteTitle(writer, chart.Title);

        // Written even when WriteTitle emitted nothing, so a disabled automatic title is still
        // recorded.
        writer.WriteElement<bool>("c:autoTitleDeleted", "val", chart.Title.IsAutoDisabled);

        writer.WriteRaw(chartPreservedData["pivotFmts"]);
        writer.WriteRaw(chartPreservedData["view3D"]);
        writer.WriteRaw(chartPreservedData["floor"]);
        writer.WriteRaw(chartPreservedData["sideWall"]);
        writer.WriteRaw(chartPreservedData["backWall"]);

        this.WritePlotArea(writer);
        this.WriteLegend(writer);

        // Inverted flag: ShowDataInHiddenCells = true writes plotVisOnly val=0.
        writer.WriteElement<bool>("c:plotVisOnly", "val", !chart.ShowDataInHiddenCells);

        // GapWithZero is treated as the default and omitted; any other display mode is written
        // explicitly.
        if (chart.ShowEmptyCellsAs != EmptyCellDisplayMode.GapWithZero)
        {
            writer.WriteElement<string>("c:dispBlanksAs", "val", ChartConvert.FromEmptyCellDisplayMode(this.chart.ShowEmptyCellsAs));
        }

        writer.WriteRaw(chartPreservedData["showDLblsOverMax"]);
        writer.WriteRaw(chartPreservedData["extLst"]);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Shared by the chart title and every axis title. Only a non-auto title gets a c:tx element;
    /// formatting goes into a text body unless the rich text already carried it.
    /// </summary>
    private void WriteTitle(XWriter writer, ChartTitle title)
    {
        // Skips a null or hidden title, and an automatic title that is disabled and has no text;
        // for example IsAutoDisabled = true with Text = null writes nothing.
        if (title is not { IsVisible: true } ||
            (title.IsAutoDisabled && title.Text == null))
        {
            return;
        }

        writer.WriteStartElement("c:title");

        var preservedObject = title.Tag as PreservedOpenXmlFragment ?? EmptyPreservedFragment;

        // Splits Text into either literal text or a cell reference; ChartText receives the literal
        // when there is one, else the reference.
        Utilities.GetValueOrReference(title.Text, out var titleText, out var titleReference);

        // A reference-only title is not rich, so WriteChartText writes it as a string reference
        // instead of a text body.
        var chartText = new ChartText(titleText ?? titleReference,
            title.ParagraphFormatProvider,
            title.RunFormatProvider, title.RichText)
        {
            // If RTf is defined, then title is rendered as rich text, even if just one text run is used.
            IsRich = title.RichText != null || titleText != null
        };
        ChartConvert.FromChartTitleDirection(title.Direction, chartText);

        // Trace: a non-auto rich title writes its body inside c:tx and skips the later text body;
        // a reference title writes c:tx, then the text body; an auto title writes no c:tx and,
        // with IsRich forced false, only the text body flagged as automatic.
        if (!title.IsAuto)
        {
            this.WriteChartText(writer, chartText, preservedObject);
        }
        else
        {
            chartText.IsRich = false;
        }

        // The preserved layout goes between c:tx and c:overlay, as the title schema orders them.
        writer.WriteRaw(preservedObject["layout"]);

        writer.WriteElement<bool>("c:overlay", "val", title.AllowOverlap);

        ShapeWriterUtility.WriteShapeFormat(writer, title.ShapeFormatProvider.GetField());

        if (!chartText.IsRich)
        {
            ChartConvert.WriteTextBody(writer, chartText, title.IsAuto, preservedObject);
        }

        writer.WriteRaw(preservedObject["extLst"]);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Wraps the title text in c:tx, as a rich text body (never flagged automatic) or as a string
    /// reference built from the text.
    /// </summary>
    private void WriteChartText(XWriter writer, ChartText chartText, PreservedOpenXmlFragment preservedObject)
    {
        writer.WriteStartElement("c:tx");

        if (chartText.IsRich)
        {
            ChartConvert.WriteTextBody(writer, chartText, false, preservedObject);
        }
        else
        {
            // In the non-rich case Text holds the reference taken from the title, so its string
            // form is the formula written into the reference.
            ChartConvert.WriteStringReference
                (writer, chartText.Text.ToString(), null, this.packageContext, this.worksheet);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// The chart groups must be written before the axis loop, because WriteChartAxisIds registers
    /// axes as each group is written; with the order reversed the registry would still be empty.
    /// </summary>
    private void WritePlotArea(XWriter writer)
    {
        writer.WriteStartElement("c:plotArea");

        var preservedData = this.preservedPart.PlotArea;

        writer.WriteRaw(preservedData["layout"]);
        this.WritePlotAreaChart(writer);

        // Each registered axis is written with the id of the axis it crosses, which WriteChartAxis
        // uses to look up crossing settings.
        foreach (var axisInfo in this.axes)
        {
            this.WriteChartAxis(writer, axisInfo.Axis, axisInfo.CrossAxisId);
        }

        writer.WriteRaw(preservedData["dTable"]);
        // Plot area shape properties follow the preserved data table and precede the extension
        // list.
        ShapeWriterUtility.WriteShapeFormat(writer, chart.PlotArea.ShapeFormatProvider.GetField());
        writer.WriteRaw(preservedData["extLst"]);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Chart types not listed write no group and register no axes; combo charts call back into this
    /// method once per child chart.
    /// </summary>
    private void WritePlotAreaChart(XWriter writer)
    {
        switch (chart.ChartType)
        {
            case ChartType.Area:
                this.WriteAreaChart(writer);
                break;

            case ChartType.Line:
                this.WriteLineChart(writer);
                break;

            case ChartType.Pie:
                this.WritePieChart(writer);
                break;

            case ChartType.Column:
            case ChartType.Bar:
                this.WriteColumnOrBarChart(writer);
                break;

            case ChartType.Scatter:
                this.WriteScatterChart(writer);
                break;

            case ChartType.Combo:
                this.WriteComboChart(writer);
                break;
        }
    }

    /// <summary>
    /// Registers the current chart's axis pair and writes both ids. Every group writer except the
    /// pie one calls this, so pie charts contribute no axes.
    /// </summary>
    private void WriteChartAxisIds(XWriter writer)
    {
        this.axes.Register(this.chart, out var axisId1, out var axisId2);

        writer.WriteElement<long>("c:axId", "val", axisId1);
        writer.WriteElement<long>("c:axId", "val", axisId2);
    }

    private void WriteAreaChart(XWriter writer)
    {
        writer.WriteStartElement("c:areaChart");

        // The cast is valid because WritePlotAreaChart dispatches here only for ChartType.Area.
        var areaChart = (AreaChart) chart;

        var preservedData = this.preservedPart.PlotAreaChart;

        // Standard grouping is the default for area groups and is omitted.
        if (areaChart.Grouping != ChartGrouping.Standard)
        {
            writer.WriteElement<string>("c:grouping", "val", ChartConvert.FromChartGrouping(areaChart.Grouping));
        }

        writer.WriteRaw(preservedData["varyColors"]);
        // The "before" tags name preserved series children written after the marker and before the
        // series data labels, in schema order; "dPt" also triggers writing the model's data
        // points.
        this.WriteSeries(writer, new[]{ "pictureOptions", "dPt", "dLbls", "trendline", "errBars" }, null);
        // Group-level data labels come after all series of the group.
        this.WriteChartDataLabels(writer, this.chart.dataLabelsData);
        writer.WriteRaw(preservedData["dropLines"]);
        this.WriteChartAxisIds(writer);
        writer.WriteRaw(preservedData["extLst"]);
        writer.WriteEndElement();
    }

    private void WriteLineChart(XWriter writer)
    {
        writer.WriteStartElement("c:lineChart");

        var lineChart = (LineChart) chart;

        var preservedData = this.preservedPart.PlotAreaChart;

        // Line groups always write grouping, and fall back to varyColors val=0 when none was
        // preserved.
        writer.WriteElement<string>("c:grouping", "val", ChartConvert.FromChartGrouping(lineChart.Grouping));
        writer.WriteRaw(preservedData["varyColors"] ?? "<c:varyColors val=\"0\"/>");
        // The "smooth" after-tag makes each series end with its preserved smooth element, or val=0
        // when none exists.
        this.WriteSeries(writer, new[]{ "dPt", "dLbls", "trendline", "errBars" }, new[] { "smooth" });
        this.WriteChartDataLabels(writer, this.chart.dataLabelsData);
        writer.WriteRaw(preservedData["dropLines"]);
        writer.WriteRaw(preservedData["hiLowLines"]);
        writer.WriteRaw(preservedData["upDownBars"]);
        // The group-level marker flag is always written as true.
        writer.WriteElement<bool>("c:marker", "val", true);
        writer.WriteRaw(preservedData["smooth"]);
        this.WriteChartAxisIds(writer);
        writer.WriteRaw(preservedData["extLst"]);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Pie groups default varyColors to true and register no axes, so a pie chart's plot area gets
    /// no axis elements.
    /// </summary>
    private void WritePieChart(XWriter writer)
    {
        writer.WriteStartElement("c:pieChart");

        var preservedData = this.preservedPart.PlotAreaChart;

        // IsNullOrEmpty here means an empty preserved string also falls back to the default,
        // unlike the null-only ?? fallbacks in the other groups.
        if (!string.IsNullOrEmpty(preservedData["varyColors"]))
        {
            writer.WriteRaw(preservedData["varyColors"]);
        }
        else
        {
            writer.WriteElement<bool>("c:varyColors", "val", true);
        }

        this.WriteSeries(writer, new[]{ "explosion", "dPt", "dLbls" }, null);
        this.WriteChartDataLabels(writer, this.chart.dataLabelsData);
        // The preserved first slice angle follows the group data labels.
        writer.WriteRaw(preservedData["firstSliceAng"]);
        writer.WriteRaw(preservedData["extLst"]);
        writer.WriteEndElement();
    }

    private void WriteColumnOrBarChart(XWriter writer)
    {
        // Column and bar charts share one c:barChart element; barDir tells them apart.
        writer.WriteStartElement("c:barChart");

        // The cast matches ChartType, so for a dispatched chart exactly one of columnChart and
        // barChart is non-null.
        var columnChart = chart.ChartType == ChartType.Column ? (ColumnChart) chart : null;
        var barChart = chart.ChartType == ChartType.Bar ? (BarChart) chart : null;

        var preservedData = this.preservedPart.PlotAreaChart;

        writer.WriteElement<string>("c:barDir", "val", (this.chart.ChartType == ChartType.Column) ? "col" : "bar");

        var chartGrouping = columnChart != null ? columnChart.Grouping : barChart.Grouping;

        // Clustered is the default bar grouping and is omitted.
        if (chartGrouping != ChartGrouping.Clustered)
        {
            writer.WriteElement<string>("c:grouping", "val", ChartConvert.FromChartGrouping(chartGrouping));
        }

        writer.WriteRaw(preservedData["varyColors"] ?? "<c:varyColors val=\"0\"/>");

        // The "shape" after-tag replays each series' preserved shape element after its values.
        this.WriteSeries(writer, new[]{ "invertIfNegative", "pictureOptions", "dPt", "dLbls", "trendline", "errBars" }, new[] { "shape" });
        this.WriteChartDataLabels(writer, this.chart.dataLabelsData);

        double seriesGapWidth;
        double seriesOverlap;

        if (barChart != null)
        {
            seriesGapWidth = barChart.SeriesGapWidth;
            seriesOverlap = barChart.SeriesOverlap;
        }
        else
        {
            seriesGapWidth = columnChart!.SeriesGapWidth;
            seriesOverlap = columnChart.SeriesOverlap;
        }

        // Gap width is a fraction written as a whole percent: 0.75 writes 75, and 0.333 writes 33
        // because the cast truncates. The default 1.5 (150) is omitted.
        if (seriesGapWidth != 1.5)
        {
            writer.WriteElement<int>("c:gapWidth", "val", (int)(seriesGapWidth * 100));
        }

        // Overlap uses the same scaling: -0.25 writes -25, and -0.255 writes -25 because
        // truncation goes toward zero. Zero is omitted.
        if (seriesOverlap != 0)
        {
            writer.WriteElement<int>("c:overlap", "val", (int)(seriesOverlap * 100));
        }

        writer.WriteRaw(preservedData["serLines"]);
        this.WriteChartAxisIds(writer);
        writer.WriteRaw(preservedData["extLst"]);
        writer.WriteEndElement();
    }

    private void WriteScatterChart(XWriter writer)
    {
        writer.WriteStartElement("c:scatterChart");

        var scatterChart = (ScatterChart) chart;

        var preservedData = this.preservedPart.PlotAreaChart;

        // ChartConvert derives the scatter style value from the chart's own settings.
        writer.WriteElement<string>("c:scatterStyle", "val", ChartConvert.ToScatterStyle(scatterChart));
        writer.WriteRaw(preservedData["varyColors"] ?? "<c:varyColors val=\"0\"/>");

        // Scatter groups pass no after-tags; the series smooth flag is written inside
        // WriteChartSeries instead.
        this.WriteSeries(writer, new[]{ "dPt", "trendline", "dLbls", "errBars" }, null);
        this.WriteChartDataLabels(writer, this.chart.dataLabelsData);

        this.WriteChartAxisIds(writer);
        writer.WriteRaw(preservedData["extLst"]);
        writer.WriteEndElement();
    }

    private void WriteComboChart(XWriter writer)
    {
        var comboChart = (ComboChart) chart;

        // Primary-axis children come first and secondary ones last; OrderBy is stable, so original
        // order is kept within each group. Children without axes count as primary.
        var orderedCharts = comboChart.OrderBy(item => item.AxesCore.Value?.IsSecondary == true ? 1 : 0);

        foreach (var plotChart in orderedCharts)
        {
            // Makes the child current, so the group writers, series filter and axis registration
            // all work on the child.
            this.SetChart(plotChart);
            this.WritePlotAreaChart(writer);
        }

        // Restores the combo chart so the legend and remaining chart-level output read the root
        // chart again.
        this.SetChart(comboChart);
    }

    /// <summary>
    /// Writes only the series owned by the current chart, keeping the indexes built for the root
    /// chart; null tag lists skip the preserved slots.
    /// </summary>
    private void WriteSeries(XWriter writer, IEnumerable<string>? preservedTagsBefore, IEnumerable<string>? preservedTagsAfter)
    {
        foreach (var item in this.indexes.Where(e => e.Key.Parent.Parent == this.chart))
        {
            this.WriteChartSeries(writer, item.Key, item.Value, preservedTagsBefore, preservedTagsAfter);
        }
    }

    /// <summary>
    /// Element order: idx, order, tx, spPr, marker, the "before" tags, dLbls, then either cat/val
    /// or xVal/yVal, the "after" tags and extLst. c:idx is the index from the dictionary, while
    /// c:order is the series' own Index.
    /// </summary>
    private void WriteChartSeries(XWriter writer, ChartSeries series, int index, IEnumerable<string>? preservedTagsBefore, IEnumerable<string>? preservedTagsAfter)
    {
        writer.WriteStartElement("c:ser");

        var preservedData = series.Tag as PreservedOpenXmlFragment ?? EmptyPreservedFragment;

        writer.WriteElement<int>("c:idx", "val", index);
        writer.WriteElement<int>("c:order", "val", series.Index);

        ChartConvert.WriteSeriesText(writer, series.Name, series.DisplayName, this.packageContext, this.worksheet);

        var shapeFormatData = series.ShapeFormatProvider.GetField();

        // Series shape properties are written only when the series has its own shape format.
        if (shapeFormatData != null)
        {
            ShapeWriterUtility.WriteShapeFormat(writer, shapeFormatData);
        }

        // Only marker series write a marker, and WriteMarker still skips the default marker type.
        if (series is MarkerChartSeries markerChartSeries)
        {
            WriteMarker(writer, markerChartSeries.Marker);
        }

        if (preservedTagsBefore != null)
        {
            foreach (var tag in preservedTagsBefore)
            {
                // At the "dPt" slot the model's data points are written first, then any preserved
                // fragment under the same tag.
                if (tag == "dPt" && series.HasDataPoints)
                {
                    foreach (var dataPoint in series.DataPoints)
                    {
                        WriteDataPoint(writer, dataPoint);
                    }
                }

                // Absent or empty preserved tags write nothing.
                if (!string.IsNullOrEmpty(preservedData[tag]))
                {
                    writer.WriteRaw(preservedData[tag]);
                }
            }
        }

        this.WriteChartDataLabels(writer, series.dataLabelsData);

        // Taken from the series itself, and it shadows the field for the rest of the method.
        var chart = series.GetChart();

        // Scatter series write x and y value sets; all other types write categories and values.
        if (chart.ChartType == ChartType.Scatter)
        {
            var scatterSeries = (ScatterChartSeries) series;

            if (scatterSeries.HasXValues)
            {
                writer.WriteStartElement("c:xVal");
                ChartConvert.WriteNumberReferenceOrLiteral
                    (writer, scatterSeries.XValuesReference, scatterSeries.NumericXValues, this.packageContext, this.worksheet, null);
                writer.WriteEndElement();
            }

            if (scatterSeries.HasValues)
            {
                writer.WriteStartElement("c:yVal");
                ChartConvert.WriteNumberReferenceOrLiteral
                    (writer, scatterSeries.ValuesReference, scatterSeries.NumericValues, this.packageContext, this.worksheet, null);
                writer.WriteEndElement();
            }

            var prevScatterChart = (ScatterChart) chart;

            // An explicit smooth val=0 is written only when smoothing is off; when it is on, no
            // smooth element is written here.
            if (!prevScatterChart.SmoothLines)
            {
                writer.WriteElement<string>("c:smooth", "val", "0");
            }
        }
        else
        {
            if (chart.HasCategoryLabels)
            {
                writer.WriteStartElement("c:cat");

                // A multi-level reference is written only when there is a category reference and
                // the category axis uses multi-level labels.
                if (chart.CategoryLabelsReference != null &&
                    chart.AxesCore?.Category?.MultiLevelLabels == true)
                {
                    ChartConvert.WriteMultiLevelStringReference
                        (writer, chart.CategoryLabelsReference, chart.MultiLevelCategoryLabels, this.packageContext, this.worksheet);
                }
                else if (chart.CategoryLabelsReference != null && chart.AllCategoryValuesDates)
                {
                    // Dates become serial day numbers in the chart's own date system, either the
                    // 1900 or the 1904 one.
                    var values = chart.GetCategoryCellsFromReference().Select(cell => (double?) Utilities.GetEncodedDateTime(cell.DateTimeValue, chart.Use1904Date));

                    // Date categories are written as numbers using the date axis number format, if
                    // that axis exists.
                    ChartConvert.WriteNumberReferenceOrLiteral
                        (writer, chart.CategoryLabelsReference, values, this.packageContext, this.worksheet, chart.AxesCore?.Date?.NumberFormat);
                }
                else
                {
                    // Otherwise the categories go out as a string reference or as literal labels.
                    ChartConvert.WriteStringReferenceOrLiteral
                        (writer, chart.CategoryLabelsReference, chart.CategoryLabels, this.packageContext, this.worksheet);
                }

                writer.WriteEndElement();
            }

            if (series.HasValues)
            {
                writer.WriteStartElement("c:val");
                // Values use the number format of the series data labels.
                ChartConvert.WriteNumberReferenceOrLiteral(writer, series.ValuesReference, series.NumericValues, this.packageContext, this.worksheet, series.DataLabels.NumberFormat);
                writer.WriteEndElement();
            }
        }

        if (preservedTagsAfter != null)
        {
            foreach (var tag in preservedTagsAfter)
            {
                // A missing smooth fragment becomes smooth val=0; other after-tags are replayed as
                // preserved.
                if (tag == "smooth" && preservedData["smooth"] == null)
                {
                    writer.WriteRaw("<c:smooth val=\"0\"/>");
                }
                else
                {
                    writer.WriteRaw(preservedData[tag]);
                }
            }
        }

        // The extension list closes the series, after every after-tag.
        WriteChartSeriesExtensibility(writer, series.Tag as PreservedOpenXmlFragment, series);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Passes the preserved chartSeries extensions to WriteExtLst, plus a callback only when
    /// LabelContainsValueFromCells is set; that callback writes the c15 extension holding the label
    /// range formula.
    /// </summary>
    private void WriteChartSeriesExtensibility(XWriter writer, PreservedOpenXmlFragment? fragment, ChartSeries series)
    {
        PreservedExtList? extensions = null;

        if (fragment != null && fragment.PreservedExtensions.ContainsKey("chartSeries"))
        {
            extensions = fragment.PreservedExtensions["chartSeries"];
        }

        OpenXmlHelper.WriteExtLst(writer, extensions, series.DataLabels.LabelContainsValueFromCells == null
            ? null
            : () =>
            {
                writer.WriteStartElement("c:ext");
                writer.WriteAttribute<string>("uri", "{02D57815-91ED-43cb-92C2-25804820EDAC}");
                writer.WriteAttribute<string>("xmlns:c15", "http://schemas.microsoft.com/office/drawing/2012/chart");
                writer.WriteStartElement("c15:datalabelsRange");

                // The formula is the element's text content, not a val attribute.
                writer.WriteElement<string>("c15:f", series.DataLabels.LabelContainsValueFromCells);

                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            , "c");
    }

    /// <summary>
    /// Writes one data point override in dPt schema order: idx, invertIfNegative, marker, bubble3D,
    /// explosion, spPr, pictureOptions, extLst.
    /// </summary>
    private static void WriteDataPoint(XWriter writer, DataPoint dataPoint)
    {
        var fragment = dataPoint.Tag as PreservedOpenXmlFragment ?? EmptyPreservedFragment;

        writer.WriteStartElement("c:dPt");
        writer.WriteElement<int>("c:idx", "val", dataPoint.Index);

        // Only a false invertIfNegative is written; true is left implicit.
        if (!dataPoint.InvertIfNegative)
        {
            writer.WriteElement<bool>("c:invertIfNegative", "val", false);
        }

        if (dataPoint.Marker != null)
        {
            WriteMarker(writer, dataPoint.Marker);
        }

        fragment.WriteRaw(writer, "bubble3D");
        fragment.WriteRaw(writer, "explosion");

        ShapeWriterUtility.WriteShapeFormat(writer, dataPoint.ShapeFormatProvider.GetField());
        fragment.WriteRaw(writer, "pictureOptions");

        fragment.WriteRaw(writer, "extLst");
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one per-point label. A null entry writes nothing, but its list position is still used
    /// as the index by the caller.
    /// </summary>
    private void WriteChartDataLabel(XWriter writer, ChartDataLabelData? dataLabel, int index)
    {
        if (dataLabel == null)
        {
            return;
        }

        writer.WriteStartElement("c:dLbl");

        writer.WriteElement<int>("c:idx", "val", index);
        // A label whose Data is null is written as deleted, for example to hide one point's label
        // inside a visible collection.
        if (dataLabel.Data == null)
        {
            writer.WriteElement<bool>("c:delete", "val", true);
        }
        else
        {
            var data = dataLabel.Data;

            // Layout and text were kept as raw XML and are replayed before the shared label
            // properties.
            if (data.OpenXmlLayout != null)
            {
                writer.WriteRaw(data.OpenXmlLayout);
            }

            if (data.OpenXmlChartText != null)
            {
                writer.WriteRaw(data.OpenXmlChartText);
            }

            // writeEmptyFormats is false here, so spPr and txPr appear only when this label has
            // its own formats.
            WriteDataLabelShared(writer, data, false);
        }

        if (dataLabel.OpenXmlChartExtensibility != null)
        {
            writer.WriteRaw(dataLabel.OpenXmlChartExtensibility);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a c:dLbls collection at group or series level: per-point labels first, then either a
    /// delete marker or the shared properties, leader lines and extensions.
    /// </summary>
    private void WriteChartDataLabels(XWriter writer, ChartDataLabelsData? dataLabels)
    {
        if (dataLabels == null)
        {
            return;
        }

        writer.WriteStartElement("c:dLbls");

        if (dataLabels.DataLabel != null)
        {
            // The list position is the idx, so [A, null, B] writes dLbl elements with idx 0 and 2.
            for (var i = 0; i < dataLabels.DataLabel.Count; i++)
            {
                this.WriteChartDataLabel(writer, dataLabels.DataLabel[i], i);
            }
        }

        // A null Data deletes the whole collection's labels, while the per-point labels above are
        // still written.
        if (dataLabels.Data == null)
        {
            writer.WriteElement<bool>("c:delete", "val", true);
        }
        else
        {
            // At collection level writeEmptyFormats is true, so spPr and txPr are written even
            // when no format is set.
            this.WriteDataLabelShared(writer, dataLabels.Data, true);
            // Leader line settings follow the shared properties, with the preserved leader lines
            // fragment after them.
            writer.WriteElementValueAttribute("c:showLeaderLines", dataLabels.Data.ShowLeaderLines);
            if (dataLabels.Data.OpenXmlLeaderLines != null)
            {
                writer.WriteRaw(dataLabels.Data.OpenXmlLeaderLines);
            }
        }

        this.WriteDataLabelsExtensibility(
            writer, dataLabels.Tag as PreservedOpenXmlFragment, dataLabels);
        writer.WriteEndElement();
    }

    private void WriteDataLabelsExtensibility(XWriter writer, PreservedOpenXmlFragment? fragment, ChartDataLabelsData dataLabels)
    {
        PreservedExtList? extensions = null;

        if (fragment != null && fragment.PreservedExtensions.ContainsKey("dataLabels"))
        {
            extensions = fragment.PreservedExtensions["dataLabels"];
        }

        // The callback is supplied only when ShowValueFromCells has a value, and it then always
        // writes showDataLabelsRange with 1.
        OpenXmlHelper.WriteExtLst(writer, extensions, dataLabels.Data?.ShowValueFromCells == null
            ? null
            : () =>
            {
                writer.WriteStartElement("c:ext");
                writer.WriteAttribute<string>("uri", "{CE6537A1-D6FC-4f65-9D91-7224C49458BB}");
                writer.WriteAttribute<string>("xmlns:c15", "http://schemas.microsoft.com/office/drawing/2012/chart");

                // Show the references in the label. 
                writer.WriteElement<int>("c15:showDataLabelsRange", "val", 1);

                writer.WriteEndElement();
            }
            , "c");
    }

    /// <summary>
    /// Writes the properties shared by single labels and collections: numFmt, spPr, txPr, dLblPos,
    /// the six show flags and separator. writeEmptyFormats forces spPr and txPr even when their
    /// data is null.
    /// </summary>
    private void WriteDataLabelShared(XWriter writer, ChartDataLabelSharedData dataLabel, bool writeEmptyFormats)
    {
        ChartConvert.WriteNumberFormat(writer, dataLabel.NumberFormatCode, dataLabel.NumberFormatLinkedToSource);

        if (writeEmptyFormats || dataLabel.ShapeFormatData != null)
        {
            ShapeWriterUtility.WriteShapeFormat(writer, dataLabel.ShapeFormatData);
        }

        if (writeEmptyFormats || dataLabel.TextFormatData != null)
        {
            // Preserved body, list-style and end-paragraph pieces come from the text format's own
            // Tag.
            var textPreservedData = dataLabel.TextFormatData?.Tag as PreservedOpenXmlFragment ?? EmptyPreservedFragment;

            this.WriteTextProperties(writer, dataLabel.TextFormatData, null, textPreservedData);
        }

        // The label position is written only when one is set.
        if (dataLabel.DataLabelPosition != null)
        {
            writer.WriteElement<string>("c:dLblPos", "val", ChartConvert.FromDataLabelPosition(dataLabel.DataLabelPosition.Value));
        }

        writer.WriteElementValueAttribute<bool>("c:showLegendKey", dataLabel.ShowLegendKey);
        writer.WriteElementValueAttribute<bool>("c:showVal", dataLabel.ShowValue);
        writer.WriteElementValueAttribute<bool>("c:showCatName", dataLabel.ShowCategoryName);
        writer.WriteElementValueAttribute<bool>("c:showSerName", dataLabel.ShowSeriesName);
        writer.WriteElementValueAttribute<bool>("c:showPercent", dataLabel.ShowPercent);
        writer.WriteElementValueAttribute<bool>("c:showBubbleSize", dataLabel.ShowBubbleSize);

        // The separator is written as element text, not as a val attribute.
        if (dataLabel.Separator != null)
        {
            writer.WriteStartElement("c:separator");
            writer.WriteContent<string>(dataLabel.Separator);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Dispatches on AxisType; axes of any other type write nothing.
    /// </summary>
    private void WriteChartAxis(XWriter writer, ChartAxis? axis, long crossId)
    {
        if (axis == null)
        {
            return;
        }

        // Need to cover only ChartAxis classes, which have the axis type defined with an enum value.
        switch (axis.AxisType)
        {
            case AxisType.Value:
                this.WriteValueAxis(writer, (ValueAxis) axis, crossId);
                break;

            case AxisType.Category:
                this.WriteCategoryAxis(writer, (CategoryAxis) axis, crossId);
                break;

            case AxisType.Date:
                this.WriteDateAxis(writer, (DateAxis) axis, crossId);
                break;
        }
    }

    private void WriteValueAxis(XWriter writer, ValueAxis axis, long crossId)
    {
        // The value axis passes its model maximum and minimum, which override preserved scaling
        // values; the callback writes the elements that follow crosses.
        WriteChartAxis(writer, axis, crossId, axis.Maximum, axis.Minimum, delegate(PreservedOpenXmlFragment preservedAxis)
        {
            // crossBetween is written here only when set on the axis; when it is unset and the
            // crossing axis uses a specific cross point, WriteChartAxis has already written
            // "between".
            if (axis.AxisPositionOnTickMarksCore != null)
            {
                // Excel and PowerPoint write "midCat", but have an option to alter the setting.
                writer.WriteElementValueAttribute<string>("c:crossBetween", axis.AxisPositionOnTickMarksCore.Value ? "midCat" : "between");
            }

            if (axis.MajorUnit != null)
            {
                writer.WriteElement<double>("c:majorUnit", "val", axis.MajorUnit.Value);
            }

            if (axis.MinorUnit != null)
            {
                writer.WriteElement<double>("c:minorUnit", "val", axis.MinorUnit.Value);
            }

            writer.WriteRaw(preservedAxis["dispUnits"]);
            writer.WriteRaw(preservedAxis["extLst"]);
        });
    }

    private void WriteCategoryAxis(XWriter writer, CategoryAxis axis, long crossId)
    {
        // Category axes pass no bounds, so any preserved scaling max and min are replayed instead.
        WriteChartAxis(writer, axis, crossId, null, null, delegate(PreservedOpenXmlFragment preservedAxis)
        {
            writer.WriteRaw(preservedAxis["auto"]);
            writer.WriteRaw(preservedAxis["lblAlgn"]);
            writer.WriteRaw(preservedAxis["lblOffset"]);

            if (axis.LabelsInterval != null)
            {
                writer.WriteElement<int>("c:tickLblSkip", "val", axis.LabelsInterval.Value);
            }

            // Intervals of 1 or less are omitted.
            if (axis.TickMarksInterval > 1)
            {
                writer.WriteElement<int>("c:tickMarkSkip", "val", axis.TickMarksInterval);
            }
            // Inverted flag: MultiLevelLabels = true writes noMultiLvlLbl val=0.
            writer.WriteElement<bool>("c:noMultiLvlLbl", "val",!axis.MultiLevelLabels);

            writer.WriteRaw(preservedAxis["extLst"]);
        });
    }

    private void WriteDateAxis(XWriter writer, DateAxis axis, long crossId)
    {
        // Date bounds are converted to serial numbers in the current chart's 1900 or 1904 date
        // system before they reach the scaling element.
        WriteChartAxis(writer, axis, crossId, FromDateTime(axis.Maximum), FromDateTime(axis.Minimum), delegate(PreservedOpenXmlFragment preservedAxis)
        {
            if (axis.automaticCategoryAxis != null)
            {
                writer.WriteElement<bool>("c:auto", "val", axis.automaticCategoryAxis.Value);
            }
            writer.WriteRaw(preservedAxis["lblOffset"]);
            if (axis.BaseUnit != null)
            {
                writer.WriteElement<string>("c:baseTimeUnit", "val", ChartConvert.FromTimeUnit(axis.BaseUnit.Value));
            }
            // Each time unit is written only together with its numeric unit.
            if (axis.MajorUnit != null)
            {
                writer.WriteElement<double>("c:majorUnit", "val", axis.MajorUnit.Value);
                writer.WriteElement<string>("c:majorTimeUnit", "val", ChartConvert.FromTimeUnit(axis.MajorTimeUnit));
            }
            if (axis.MinorUnit != null)
            {
                writer.WriteElement<double>("c:minorUnit", "val", axis.MinorUnit.Value);
                writer.WriteElement<string>("c:minorTimeUnit", "val", ChartConvert.FromTimeUnit(axis.MinorTimeUnit));
            }
            writer.WriteRaw(preservedAxis["extLst"]);
        });
    }

    /// <summary>
    /// Writes the parts every axis shares: id, scaling, delete, position, gridlines, title, number
    /// format, tick marks, labels, formats and crossing. It then hands the preserved fragment to
    /// the type-specific callback for the trailing elements.
    /// </summary>
    private void WriteChartAxis(XWriter writer, ChartAxis axis, long crossId, double? maximum, double? minimum, Action<PreservedOpenXmlFragment> axisWriter)
    {
        var typeString = ChartConvert.FromAxisType(axis.AxisType);
        writer.WriteStartElement("c:" + typeString);

        var preservedAxis = axis.Tag as PreservedOpenXmlFragment ?? EmptyPreservedFragment;

        writer.WriteElement<long>("c:axId", "val", axis.Id);

        writer.WriteStartElement("c:scaling");
        writer.WriteRaw(preservedAxis["scaling/logBase"]);
        // ReverseOrder = true writes orientation maxMin.
        writer.WriteElement<string>("c:orientation", "val", axis.ReverseOrder ? "maxMin" : "minMax");

        // A model bound takes precedence over the preserved one, so the two are never both
        // written.
        if (maximum != null)
        {
            writer.WriteElement<double>("c:max", "val", maximum.Value);
        }
        else
        {
            writer.WriteRaw(preservedAxis["scaling/max"]);
        }

        if (minimum != null)
        {
            writer.WriteElement<double>("c:min", "val", minimum.Value);
        }
        else
        {
            writer.WriteRaw(preservedAxis["scaling/min"]);
        }

        writer.WriteRaw(preservedAxis["scaling/extLst"]);
        writer.WriteEndElement();

        // Inverted flag: a hidden axis writes delete val=1.
        writer.WriteElement<bool>("c:delete", "val", !axis.IsVisible);

        writer.WriteElement<string>("c:axPos", "val", ChartConvert.FromAxisPosition(axis.Position));

        WriteGridlines(writer, axis.MajorGridlines, true);
        WriteGridlines(writer, axis.MinorGridlines, false);

        // Axis titles use the same title writer as the chart title.
        WriteTitle(writer, axis.Title);

        ChartConvert.WriteNumberFormat(writer, axis.NumberFormatDirect, axis.NumberFormatLinkedToSource);

        writer.WriteElement<string>("c:majorTickMark", "val", ChartConvert.FromTickMarkType(axis.MajorTickMarkType));
        writer.WriteElement<string>("c:minorTickMark", "val", ChartConvert.FromTickMarkType(axis.MinorTickMarkType));
        writer.WriteElement<string>("c:tickLblPos", "val", ChartConvert.FromAxisLabelsPosition(axis.LabelsPosition));

        var shapeFormatData = axis.ShapeFormatProvider.GetField();

        if (shapeFormatData != null)
        {
            ShapeWriterUtility.WriteShapeFormat(writer, shapeFormatData);
        }

        if (axis.TextFormatProvider.GetField() != null)
        {
            // Axis text properties take their body properties from the text box format when it
            // exists.
            this.WriteTextProperties(writer, axis.TextFormatProvider.GetField(),
                axis.TextBoxFormatProvider.GetField(), preservedAxis);
        }

        // this.axes[crossId] is the registered crossing axis; its cross settings decide how this
        // axis is positioned.
        writer.WriteElement<long>("c:crossAx", "val", crossId);

        // A specific cross point writes crossesAt from the crossing axis; a value axis without its
        // own crossBetween also gets "between".
        if (this.axes[crossId].Axis.CrossType == AxisCrossType.Specific)
        {
            writer.WriteElement<double?>("c:crossesAt", "val", this.axes[crossId].Axis.CrossesAt);

            if (axis.AxisType == AxisType.Value && axis.AxisPositionOnTickMarksCore == null)
            {
                writer.WriteElement<string>("c:crossBetween", "val", "between");
            }
        }
        else
        {
            // True when exactly one of two holds: the crossing axis is reversed, or it crosses at
            // its maximum. For example, a non-reversed crossing axis at Maximum gives true, so a
            // bottom axis writes "max"; a reversed one at Maximum gives false, so it writes
            // "autoZero".
            var reverseOrder = this.axes[crossId].Axis.ReverseOrder != (this.axes[crossId].Axis.CrossType == AxisCrossType.Maximum);
            
            if (axis.Position.IsHorizontal())
            {
                writer.WriteElement<string>("c:crosses", "val",
                    axis.Position == AxisPosition.Bottom ^ reverseOrder ? "autoZero" : "max");
            }
            else
            {
                writer.WriteElement<string>("c:crosses", "val",
                    axis.Position == AxisPosition.Left ^ reverseOrder ? "autoZero" : "max");
            }
        }

        // The type-specific tail must come after crosses to follow the axis schema order.
        axisWriter(preservedAxis);

        writer.WriteEndElement();
    }

    private static void WriteGridlines(XWriter writer, AxisGridlines gridlines, bool isMajor)
    {
        // Hidden gridlines are omitted entirely; otherwise the element name is majorGridlines or
        // minorGridlines.
        if (!gridlines.IsVisible)
        {
            return;
        }

        writer.WriteStartElement("c:" + (isMajor ? "major" : "minor") + "Gridlines");
        ShapeWriterUtility.WriteShapeFormat(writer, gridlines.ShapeFormatProvider.GetField());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the legend in schema order: position, entries, preserved entries, layout, overlay,
    /// spPr, txPr and extLst. A null or hidden legend writes nothing.
    /// </summary>
    private void WriteLegend(XWriter writer)
    {
        var legend = chart.Legend;

        if (legend is not { IsVisible: true })
        {
            return;
        }

        writer.WriteStartElement("c:legend");

        var preservedData =
            legend.Tag as PreservedOpenXmlFragment ??
            EmptyPreservedFragment;

        writer.WriteElement<string>("c:legendPos", "val", ChartConvert.FromChartLegendPosition(legend.Position));

        // Iterates every indexed series, including those of combo children, without filtering by
        // chart.
        foreach (var item in this.indexes)
        {
            WriteLegendEntry(writer, item.Key, item.Value);
        }

        writer.WriteRaw(preservedData["legendEntry"]);

        writer.WriteRaw(preservedData["layout"]);

        writer.WriteElement<bool>("c:overlay", "val", legend.AllowOverlap);

        var shapeFormatData = legend.ShapeFormatProvider.GetField();

        if (shapeFormatData != null)
        {
            ShapeWriterUtility.WriteShapeFormat(writer, shapeFormatData);
        }

        if (legend.TextFormatProvider.GetField() != null)
        {
            this.WriteTextProperties(writer, legend.TextFormatProvider.GetField(), null, preservedData);
        }

        writer.WriteRaw(preservedData["extLst"]);
        writer.WriteEndElement();
    }

    /// <summary>
    /// An entry is written only for a hidden series or one with a preserved legend entry; a visible
    /// series without preserved data writes nothing.
    /// </summary>
    private static void WriteLegendEntry(XWriter writer, ChartSeries series, int index)
    {
        var legendEntry = series.Tag is PreservedOpenXmlFragment fragment
            ? fragment["legendEntry"]
            : null;

        if (series.IsLegendEntryVisible && legendEntry == null)
        {
            return;
        }
        writer.WriteStartElement("c:legendEntry");

        writer.WriteElement<int>("c:idx", "val", index);
        // The model's visibility decides delete, and the preserved entry content follows it.
        writer.WriteElement<bool>("c:delete", "val", !series.IsLegendEntryVisible);

        writer.WriteRaw(legendEntry);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Default marker type writes nothing. None writes only the symbol. Other types add a size,
    /// omitted when 0 and rounded to even at midpoints (7.5 gives 8, 6.5 gives 6), and shape
    /// format.
    /// </summary>
    private static void WriteMarker(XWriter writer, Marker marker)
    {
        if (marker.MarkerType == MarkerType.Default)
        {
            return;
        }

        writer.WriteStartElement("c:marker");

        writer.WriteElement<string>("c:symbol", "val", ChartConvert.FromMarkerType(marker.MarkerType));

        if (marker.MarkerType != MarkerType.None)
        {
            if (marker.Size != 0)
            {
                writer.WriteElement<int>("c:size", "val", (int)Math.Round(marker.Size));
            }

            ShapeWriterUtility.WriteShapeFormat(writer, marker.ShapeFormatProvider.GetField());
        }

        writer.WriteEndElement();
    }

    #region Utility Functions

    /// <summary>
    /// Null stays null; otherwise the date becomes a serial number in the current chart's date
    /// system.
    /// </summary>
    private double? FromDateTime(DateTime? value)
        => value == null ? null : Utilities.GetEncodedDateTime(value.Value, this.chart.Use1904Date);

    /// <summary>
    /// Writes c:txPr. Body properties come from the text box format, else the preserved bodyPr or
    /// an empty default, and list style from the preserved fragment or an empty default. The single
    /// paragraph carries the default run properties built from data, then any preserved
    /// end-paragraph properties.
    /// </summary>
    private void WriteTextProperties(XWriter writer, TextFormatData data, TextBoxFormatData? textBoxFormatData, PreservedOpenXmlFragment preserved)
    {
        writer.WriteStartElement("c:txPr");

        if (textBoxFormatData != null)
        {
            ShapeWriterUtility.WriteBodyProperties(writer, textBoxFormatData);
        }
        else
        {
            writer.WriteRaw(preserved["txPr/bodyPr"] ?? "<a:bodyPr />");
        }

        writer.WriteRaw(preserved["txPr/lstStyle"] ?? "<a:lstStyle />");
        writer.WriteStartElement("a:p");
        writer.WriteStartElement("a:pPr");

        ShapeWriterUtility.WriteTextFormat(writer, "a:defRPr", data);
        // This closes a:pPr; the two closes at the end close a:p and c:txPr.
        writer.WriteEndElement();

        writer.WriteRaw(preserved["txPr/p/endParaRPr"]);

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    #endregion
}
