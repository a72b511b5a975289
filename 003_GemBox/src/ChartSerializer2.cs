/*
 * Writes an ExcelChart's chart-part XML through an XmlWriter2, one chart per call of the static
 * Write method. The constructor fixes the current chart, its worksheet and its ChartDefaults, and
 * builds two maps from series to index; the instance then hands control to apsd.
 * WriteChartTypeElement picks one writer per chart type. Each of these writes the grouping or
 * style, then the series through apsv using the element-name arrays built in the static
 * constructor, then data labels and axis ids, and then, when needed, an extension block. Combo
 * charts reuse the same instance by swapping the current chart with SetChart for each sub-chart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.DrawingML;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;

internal sealed partial class ChartSerializer2
{
	/// <summary>
	/// Maps each series of the chart given to the constructor to the index passed to apsv.
	/// WriteSeries reads it with the indexer, so every series it visits must be a key here or the
	/// lookup throws KeyNotFoundException.
	/// </summary>
	private readonly IDictionary<ChartSeries, int> seriesIndexes;

	/// <summary>
	/// Built from chart.cpmr() in the constructor. If it has any entry, the area, line, pie, bar,
	/// scatter and radar writers emit their extension block. WriteExtensionSeries looks up each
	/// series' index here.
	/// </summary>
	private readonly IDictionary<ChartSeries, int> extensionSeriesIndexes;

	private readonly string partName;

	private readonly string partId;

	/// <summary>
	/// Passed with the current worksheet to ChartXmlConverter.WriteSingleLabel when a label has
	/// plain text.
	/// </summary>
	private readonly WorkbookWriter workbookWriter;

	/// <summary>
	/// Passed on to ChartXmlConverter.tdi and DrawingMlWriter.WriteShapeFormat.
	/// </summary>
	private readonly ChartOptionsProvider optionsProvider;

	/// <summary>
	/// The chart currently being written. WriteComboChart points it at each sub-chart in turn and
	/// then restores the combo chart, so every instance method reads whichever chart is current.
	/// </summary>
	private ExcelChart chart;

	/// <summary>
	/// Set together with chart in SetChart so the pair always refers to the same chart.
	/// </summary>
	private ExcelWorksheet worksheet;

	/// <summary>
	/// The chart's own ChartDefaults when deqr holds one, otherwise the shared FallbackDefaults.
	/// The property-bag fragments read by the type writers come from here.
	/// </summary>
	private ChartDefaults defaults;

	/// <summary>
	/// One tracker per serializer. Every WriteAxisIds call, including those for combo sub-charts,
	/// asks this same instance for its two ids.
	/// </summary>
	private readonly SeriesBoundsTracker boundsTracker = new SeriesBoundsTracker();

	/// <summary>
	/// Element-name lists passed to apsv for ordinary and extension series. The static constructor
	/// gives several of these fields the same array instance, so changing one array in place would
	/// change every chart type that shares it.
	/// </summary>
	private static readonly string[] AreaSeriesElements;

	private static readonly string[] AreaExtensionSeriesElements;

	private static readonly string[] AreaExtensionTrailingElements;

	private static readonly string[] LineSeriesElements;

	private static readonly string[] LineTrailingElements;

	private static readonly string[] LineExtensionSeriesElements;

	private static readonly string[] LineExtensionTrailingElements;

	private static readonly string[] PieSeriesElements;

	private static readonly string[] PieExtensionSeriesElements;

	private static readonly string[] PieExtensionTrailingElements;

	private static readonly string[] BarSeriesElements;

	private static readonly string[] BarTrailingElements;

	private static readonly string[] BarExtensionSeriesElements;

	private static readonly string[] BarExtensionTrailingElements;

	private static readonly string[] ScatterSeriesElements;

	private static readonly string[] ScatterExtensionSeriesElements;

	private static readonly string[] ScatterExtensionTrailingElements;

	private static readonly string[] RadarSeriesElements;

	private static readonly string[] RadarExtensionSeriesElements;

	private static readonly string[] RadarExtensionTrailingElements;

	/// <summary>
	/// Shared by all serializers whose chart carries no ChartDefaults in deqr.
	/// </summary>
	public static readonly ChartDefaults FallbackDefaults;

	/// <summary>
	/// Empty bag used when a label or text format has no PropertyBag in its tag, so WriteLabelText
	/// and WriteTextProperties always receive a non-null bag.
	/// </summary>
	public static readonly PropertyBag DefaultStrings;

	/// <summary>
	/// SetChart must run before the two index maps are built, because both read this.chart.
	/// </summary>
	private ChartSerializer2(ExcelChart chart, string partName, string partId, WorkbookWriter workbookWriter, ChartOptionsProvider optionsProvider)
	{
		this.partName = partName;
		this.partId = partId;
		this.workbookWriter = workbookWriter;
		this.optionsProvider = optionsProvider;
		SetChart(chart);
		seriesIndexes = this.chart.Series.cpbs();
		extensionSeriesIndexes = this.chart.cpmr().cpbs();
	}

	/// <summary>
	/// Creates a new instance for each chart, so the mutable chart, worksheet and defaults fields
	/// are never shared between two Write calls.
	/// </summary>
	public static void Write(ExcelChart chart, string partName, string partId, WorkbookWriter workbookWriter, XmlWriter2 writer, ChartOptionsProvider optionsProvider)
	{
		new ChartSerializer2(chart, partName, partId, workbookWriter, optionsProvider).apsd(writer);
	}

	/// <summary>
	/// Resets chart, worksheet and defaults together. Callers that swap charts must call it again
	/// to restore the previous chart.
	/// </summary>
	private void SetChart(ExcelChart target)
	{
		chart = target;
		worksheet = target.deoy.__n328ee05da089093b8a63e34a();
		defaults = (target.deqr as ChartDefaults ?? FallbackDefaults);
	}

	/// <summary>
	/// Writes the outer chart element. It writes the title through apsg, a flag from
	/// chart.Title.cpdf(), five fragments from the rvm() bag, the apsi and aptj output, the
	/// hidden-cell and empty-cell settings, one more fragment and the extension list. The calls are
	/// in a fixed order, so moving one changes the order of the children in the output.
	/// </summary>
	private void WriteChartElement(XmlWriter2 writer)
	{
		writer.bnna(StringTable.GetLabel(-535082687));
		PropertyBag dictionary = defaults.rvm();
		apsg(writer, chart.Title);
		writer.bnne<bool>(StringTable.GetLabel(-535082625), StringTable.GetLabel(-535384733), chart.Title.cpdf());
		writer.bnni(dictionary[StringTable.GetLabel(-535082856)]);
		writer.bnni(dictionary[StringTable.GetLabel(-535082872)]);
		writer.bnni(dictionary[StringTable.GetLabel(-535082875)]);
		writer.bnni(dictionary[StringTable.GetLabel(-535082831)]);
		writer.bnni(dictionary[StringTable.GetLabel(-535082848)]);
		apsi(writer);
		aptj(writer);
		// The written value is the negation of ShowDataInHiddenCells, so a chart that shows hidden
		// cells writes false.
		writer.bnne<bool>(StringTable.GetLabel(-535082785), StringTable.GetLabel(-535384733), !chart.ShowDataInHiddenCells);
		// Gap is left out of the output. Only the other empty-cell modes are written.
		if (chart.ShowEmptyCellsAs != EmptyCellDisplayMode.Gap)
		{
			writer.bnne<string>(StringTable.GetLabel(-535082813), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatEmptyCellMode(chart.ShowEmptyCellsAs));
		}
		writer.bnni(dictionary[StringTable.GetLabel(-535082776)]);
		WriteChartExtensions(writer, dictionary);
		writer.bnnb();
	}

	/// <summary>
	/// If properties is null, or its dbkm() has no entry under the key, objectData stays null.
	/// ChartDrawingHelper.baws then gets null data and no callback.
	/// </summary>
	private static void WriteChartExtensions(XmlWriter2 writer, PropertyBag properties)
	{
		ItemCollection3 objectData = null;
		properties?.dbkm().TryGetValue(StringTable.GetLabel(-535626196), out objectData);
		ChartDrawingHelper.baws(writer, objectData, (Action)null, StringTable.GetLabel(-535599662));
	}

	/// <summary>
	/// Rich text (GetFlag true) goes through ChartXmlConverter.tdi with the given property bag.
	/// Otherwise the builder's plain string is written as a single label resolved against the
	/// current worksheet.
	/// </summary>
	private void WriteLabelText(XmlWriter2 writer, StyleTextBuilder text, PropertyBag properties)
	{
		writer.bnna(StringTable.GetLabel(-535085582));
		if (text.GetFlag())
		{
			ChartXmlConverter.tdi(writer, optionsProvider, text, false, properties);
		}
		else
		{
			ChartXmlConverter.WriteSingleLabel(writer, text.GetTextBuilder().ToString(), null, workbookWriter, worksheet);
		}
		writer.bnnb();
	}

	/// <summary>
	/// Column and Bar share one writer, which tells them apart by ChartType. Any type not listed
	/// writes nothing.
	/// </summary>
	private void WriteChartTypeElement(XmlWriter2 writer)
	{
		switch (chart.ChartType)
		{
		case ChartType.Area:
			WriteAreaChart(writer);
			break;
		case ChartType.Line:
			WriteLineChart(writer);
			break;
		case ChartType.Pie:
			WritePieChart(writer);
			break;
		case ChartType.Column:
		case ChartType.Bar:
			WriteBarChart(writer);
			break;
		case ChartType.Scatter:
			WriteScatterChart(writer);
			break;
		case ChartType.Doughnut:
			WriteDoughnutChart(writer);
			break;
		case ChartType.Radar:
			WriteRadarChart(writer);
			break;
		case ChartType.Combo:
			WriteComboChart(writer);
			break;
		}
	}

	/// <summary>
	/// byzm returns the two ids for the current chart, and both are written under the same element
	/// name, first num and then num2.
	/// </summary>
	private void WriteAxisIds(XmlWriter2 writer)
	{
		long num;
		long num2;
		boundsTracker.byzm(chart, out num, out num2);
		writer.bnne<long>(StringTable.GetLabel(-535082917), StringTable.GetLabel(-535384733), num);
		writer.bnne<long>(StringTable.GetLabel(-535082917), StringTable.GetLabel(-535384733), num2);
	}

	/// <summary>
	/// Area chart: the grouping is written only when it is not Standard, followed by the series,
	/// the data labels, a fragment and the axis ids.
	/// </summary>
	private void WriteAreaChart(XmlWriter2 writer)
	{
		writer.bnna(StringTable.GetLabel(-535082936));
		AreaChart areaChart = (AreaChart)chart;
		PropertyBag dictionary = defaults.rvo();
		if (areaChart.Grouping != ChartGrouping.Standard)
		{
			writer.bnne<string>(StringTable.GetLabel(-535082886), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatGrouping(areaChart.Grouping));
		}
		writer.bnni(dictionary[StringTable.GetLabel(-535084199)]);
		WriteSeries(writer, AreaSeriesElements, null);
		WriteDataLabels(writer, chart.cpls, true);
		writer.bnni(dictionary[StringTable.GetLabel(-535082901)]);
		WriteAxisIds(writer);
		// The extension block is written when the defaults hold a non-empty fragment for it or
		// when at least one extension series exists. Either one is enough; with neither, the block
		// is left out.
		if (!string.IsNullOrEmpty(dictionary[StringTable.GetLabel(-535091187)]) || System.Linq.Enumerable.Any<KeyValuePair<ChartSeries, int>>(extensionSeriesIndexes))
		{
			writer.bnna(StringTable.GetLabel(-535082085));
			WriteExtensionSeries(writer, AreaExtensionSeriesElements, AreaExtensionTrailingElements);
			writer.bnni(dictionary[StringTable.GetLabel(-535091187)]);
			writer.bnnb();
		}
		writer.bnnb();
	}

	/// <summary>
	/// Line chart: unlike area, the grouping is always written, and a boolean element with the
	/// value true is always written after two more fragments.
	/// </summary>
	private void WriteLineChart(XmlWriter2 writer)
	{
		writer.bnna(StringTable.GetLabel(-535082102));
		LineChart lineChart = (LineChart)chart;
		PropertyBag dictionary = defaults.rvo();
		writer.bnne<string>(StringTable.GetLabel(-535082886), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatGrouping(lineChart.Grouping));
		// The fallback label is used only when the fragment is null. An empty string is still
		// passed to bnni as it is.
		writer.bnni((dictionary[StringTable.GetLabel(-535084199)] != null) ? dictionary[StringTable.GetLabel(-535084199)] : StringTable.GetLabel(-535082052));
		WriteSeries(writer, LineSeriesElements, LineTrailingElements);
		WriteDataLabels(writer, chart.cpls, true);
		writer.bnni(dictionary[StringTable.GetLabel(-535082901)]);
		writer.bnni(dictionary[StringTable.GetLabel(-535082022)]);
		writer.bnni(dictionary[StringTable.GetLabel(-535082037)]);
		writer.bnne<bool>(StringTable.GetLabel(-535081988), StringTable.GetLabel(-535384733), true);
		writer.bnni(dictionary[StringTable.GetLabel(-535086317)]);
		WriteAxisIds(writer);
		if (!string.IsNullOrEmpty(dictionary[StringTable.GetLabel(-535091187)]) || System.Linq.Enumerable.Any<KeyValuePair<ChartSeries, int>>(extensionSeriesIndexes))
		{
			writer.bnna(StringTable.GetLabel(-535082085));
			WriteExtensionSeries(writer, LineExtensionSeriesElements, LineExtensionTrailingElements);
			writer.bnni(dictionary[StringTable.GetLabel(-535091187)]);
			writer.bnnb();
		}
		writer.bnnb();
	}

	/// <summary>
	/// Pie chart: no axis ids are written. The first slice angle is written exactly as stored, with
	/// no scaling.
	/// </summary>
	private void WritePieChart(XmlWriter2 writer)
	{
		PieChart pieChart = (PieChart)chart;
		writer.bnna(StringTable.GetLabel(-535082005));
		PropertyBag dictionary = defaults.rvo();
		// Here an empty fragment counts as missing. In that case a boolean element set to true is
		// written in its place.
		if (!string.IsNullOrEmpty(dictionary[StringTable.GetLabel(-535084199)]))
		{
			writer.bnni(dictionary[StringTable.GetLabel(-535084199)]);
		}
		else
		{
			writer.bnne<bool>(StringTable.GetLabel(-535082212), StringTable.GetLabel(-535384733), true);
		}
		WriteSeries(writer, PieSeriesElements, null);
		WriteDataLabels(writer, chart.cpls, true);
		writer.bnne<int>(StringTable.GetLabel(-535082225), StringTable.GetLabel(-535384733), pieChart.FirstSliceAngle);
		if (!string.IsNullOrEmpty(dictionary[StringTable.GetLabel(-535091187)]) || System.Linq.Enumerable.Any<KeyValuePair<ChartSeries, int>>(extensionSeriesIndexes))
		{
			writer.bnna(StringTable.GetLabel(-535082085));
			WriteExtensionSeries(writer, PieExtensionSeriesElements, PieExtensionTrailingElements);
			writer.bnni(dictionary[StringTable.GetLabel(-535091187)]);
			writer.bnnb();
		}
		writer.bnnb();
	}

	/// <summary>
	/// Doughnut chart: it shares the pie series list and the fallback rule, and also writes
	/// HoleSize. Unlike pie, it writes its trailing fragment with no condition and never writes an
	/// extension-series block.
	/// </summary>
	private void WriteDoughnutChart(XmlWriter2 writer)
	{
		DoughnutChart doughnutChart = (DoughnutChart)chart;
		writer.bnna(StringTable.GetLabel(-535082187));
		PropertyBag dictionary = defaults.rvo();
		if (!string.IsNullOrEmpty(dictionary[StringTable.GetLabel(-535084199)]))
		{
			writer.bnni(dictionary[StringTable.GetLabel(-535084199)]);
		}
		else
		{
			writer.bnne<bool>(StringTable.GetLabel(-535082212), StringTable.GetLabel(-535384733), true);
		}
		WriteSeries(writer, PieSeriesElements, null);
		WriteDataLabels(writer, chart.cpls, true);
		writer.bnne<int>(StringTable.GetLabel(-535082225), StringTable.GetLabel(-535384733), doughnutChart.FirstSliceAngle);
		writer.bnne<int>(StringTable.GetLabel(-535082149), StringTable.GetLabel(-535384733), doughnutChart.HoleSize);
		writer.bnni(dictionary[StringTable.GetLabel(-535091187)]);
		writer.bnnb();
	}

	/// <summary>
	/// Only one of columnChart and barChart is non-null, chosen by ChartType. The other is never
	/// read, because the branch below tests barChart first.
	/// </summary>
	private void WriteBarChart(XmlWriter2 writer)
	{
		writer.bnna(StringTable.GetLabel(-535082164));
		ColumnChart columnChart = ((chart.ChartType == ChartType.Column) ? ((ColumnChart)chart) : null);
		BarChart barChart = ((chart.ChartType == ChartType.Bar) ? ((BarChart)chart) : null);
		PropertyBag dictionary = defaults.rvo();
		// The direction value is one fixed label for Column and another for Bar.
		writer.bnne<string>(StringTable.GetLabel(-535082115), StringTable.GetLabel(-535384733), (chart.ChartType == ChartType.Column) ? StringTable.GetLabel(-535732557) : StringTable.GetLabel(-535599774));
		ChartGrouping chartGrouping;
		double num;
		double num2;
		if (barChart != null)
		{
			chartGrouping = barChart.Grouping;
			num = barChart.SeriesGapWidth;
			num2 = barChart.SeriesOverlap;
		}
		else
		{
			chartGrouping = columnChart.Grouping;
			num = columnChart.SeriesGapWidth;
			num2 = columnChart.SeriesOverlap;
		}
		// Clustered grouping is left implicit. Only the other groupings are written.
		if (chartGrouping != ChartGrouping.Clustered)
		{
			writer.bnne<string>(StringTable.GetLabel(-535082886), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatGrouping(chartGrouping));
		}
		writer.bnni((dictionary[StringTable.GetLabel(-535084199)] != null) ? dictionary[StringTable.GetLabel(-535084199)] : StringTable.GetLabel(-535082052));
		WriteSeries(writer, BarSeriesElements, BarTrailingElements);
		WriteDataLabels(writer, chart.cpls, true);
		// Gap width is stored as a fraction and written as a truncated percentage. For example,
		// 1.5 is not written at all, while 2.25 becomes 225.
		if (num != 1.5)
		{
			writer.bnne<int>(StringTable.GetLabel(-535082132), StringTable.GetLabel(-535384733), (int)(num * 100.0));
		}
		// Overlap follows the same rule. Zero is left out, and -0.5 is written as -50; the int
		// cast truncates toward zero.
		if (num2 != 0.0)
		{
			writer.bnne<int>(StringTable.GetLabel(-535082339), StringTable.GetLabel(-535384733), (int)(num2 * 100.0));
		}
		writer.bnni(dictionary[StringTable.GetLabel(-535082355)]);
		WriteAxisIds(writer);
		if (!string.IsNullOrEmpty(dictionary[StringTable.GetLabel(-535091187)]) || System.Linq.Enumerable.Any<KeyValuePair<ChartSeries, int>>(extensionSeriesIndexes))
		{
			writer.bnna(StringTable.GetLabel(-535082085));
			WriteExtensionSeries(writer, BarExtensionSeriesElements, BarExtensionTrailingElements);
			writer.bnni(dictionary[StringTable.GetLabel(-535091187)]);
			writer.bnnb();
		}
		writer.bnnb();
	}

	/// <summary>
	/// Scatter chart: the style comes from ChartXmlConverter.GetScatterStyleName. The fragment
	/// falls back to a fixed label only when it is null.
	/// </summary>
	private void WriteScatterChart(XmlWriter2 writer)
	{
		writer.bnna(StringTable.GetLabel(-535082308));
		ScatterChart scatterChart = (ScatterChart)chart;
		PropertyBag dictionary = defaults.rvo();
		writer.bnne<string>(StringTable.GetLabel(-535082335), StringTable.GetLabel(-535384733), ChartXmlConverter.GetScatterStyleName(scatterChart));
		writer.bnni((dictionary[StringTable.GetLabel(-535084199)] != null) ? dictionary[StringTable.GetLabel(-535084199)] : StringTable.GetLabel(-535082052));
		WriteSeries(writer, ScatterSeriesElements, null);
		WriteDataLabels(writer, chart.cpls, true);
		WriteAxisIds(writer);
		if (!string.IsNullOrEmpty(dictionary[StringTable.GetLabel(-535091187)]) || System.Linq.Enumerable.Any<KeyValuePair<ChartSeries, int>>(extensionSeriesIndexes))
		{
			writer.bnna(StringTable.GetLabel(-535082085));
			WriteExtensionSeries(writer, ScatterExtensionSeriesElements, ScatterExtensionTrailingElements);
			writer.bnni(dictionary[StringTable.GetLabel(-535091187)]);
			writer.bnnb();
		}
		writer.bnnb();
	}

	/// <summary>
	/// Radar chart: the style comes from radarChart.cpty, and the ?? fallback behaves like the !=
	/// null checks in the line and bar writers.
	/// </summary>
	private void WriteRadarChart(XmlWriter2 writer)
	{
		writer.bnna(StringTable.GetLabel(-535082282));
		RadarChart radarChart = (RadarChart)chart;
		PropertyBag dictionary = defaults.rvo();
		writer.bnne<string>(StringTable.GetLabel(-535082247), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatRadarStyle(radarChart.cpty));
		writer.bnni(dictionary[StringTable.GetLabel(-535084199)] ?? StringTable.GetLabel(-535082052));
		WriteSeries(writer, RadarSeriesElements, null);
		WriteDataLabels(writer, chart.cpls, true);
		WriteAxisIds(writer);
		if (!string.IsNullOrEmpty(dictionary[StringTable.GetLabel(-535091187)]) || System.Linq.Enumerable.Any<KeyValuePair<ChartSeries, int>>(extensionSeriesIndexes))
		{
			writer.bnna(StringTable.GetLabel(-535082085));
			WriteExtensionSeries(writer, RadarExtensionSeriesElements, RadarExtensionTrailingElements);
			writer.bnni(dictionary[StringTable.GetLabel(-535091187)]);
			writer.bnnb();
		}
		writer.bnnb();
	}

	/// <summary>
	/// Writes each sub-chart as a separate chart-type element inside the same output.
	/// </summary>
	private void WriteComboChart(XmlWriter2 writer)
	{
		ComboChart comboChart = (ComboChart)chart;
		// The sort key is 0 when the corj() chain gives false or null and 1 when it gives true.
		// OrderBy is stable, so the key-0 sub-charts come first in their original order, followed
		// by the key-1 ones.
		IOrderedEnumerable<ExcelChart> orderedEnumerable = System.Linq.Enumerable.OrderBy<ExcelChart, int>(comboChart, subChart => (subChart.__n1543f921398572c5a5d449f5().copo()?.corj() ?? false) ? 1 : 0);
		foreach (ExcelChart subChart in orderedEnumerable)
		{
			// Switching the current chart makes the sub-chart's worksheet, defaults and series the
			// ones used while it is written.
			SetChart(subChart);
			WriteChartTypeElement(writer);
		}
		// Restores the combo chart so code that runs after this method sees the same chart as
		// before.
		SetChart(comboChart);
	}

	/// <summary>
	/// Each series of the current chart is written in collection order, with the false flag that
	/// marks it as an ordinary series.
	/// </summary>
	private void WriteSeries(XmlWriter2 writer, IEnumerable<string> elements, IEnumerable<string> trailingElements)
	{
		foreach (ChartSeries chartSeries in chart.Series)
		{
			apsv(writer, chartSeries, seriesIndexes[chartSeries], elements, trailingElements, false);
		}
	}

	/// <summary>
	/// Wraps all extension series in one element with two fixed attributes. Each series gets its
	/// own wrapper, named by a fixed prefix plus the current chart's type name, and is written with
	/// the true flag.
	/// </summary>
	private void WriteExtensionSeries(XmlWriter2 writer, IEnumerable<string> elements, IEnumerable<string> trailingElements)
	{
		writer.bnna(StringTable.GetLabel(-535083013));
		writer.bnnf<string>(StringTable.GetLabel(-535522299), StringTable.GetLabel(-535083017));
		writer.bnnf<string>(StringTable.GetLabel(-535522228), StringTable.GetLabel(-535522180));
		foreach (ChartSeries chartSeries in chart.cpmr())
		{
			writer.bnna(StringTable.GetLabel(-535082260) + ChartXmlConverter.GetChartTypeName(chart));
			apsv(writer, chartSeries, extensionSeriesIndexes[chartSeries], elements, trailingElements, true);
			writer.bnnb();
		}
		writer.bnnb();
	}

	/// <summary>
	/// The callback exists only when LabelContainsValueFromCells is set. Without it, baws receives
	/// null and writes only what objectData holds.
	/// </summary>
	private static void WriteSeriesExtensions(XmlWriter2 writer, PropertyBag properties, ChartSeries series)
	{
		ItemCollection3 objectData = null;
		properties?.dbkm().TryGetValue(StringTable.GetLabel(-535084492), out objectData);
		ChartDrawingHelper.baws(writer, objectData, (series.DataLabels.LabelContainsValueFromCells == null) ? null : new Action(() =>
		{
			writer.bnna(StringTable.GetLabel(-535083013));
			writer.bnnf<string>(StringTable.GetLabel(-535522299), StringTable.GetLabel(-535083017));
			writer.bnnf<string>(StringTable.GetLabel(-535522228), StringTable.GetLabel(-535522180));
			writer.bnna(StringTable.GetLabel(-535083260));
			writer.bnne<string>(StringTable.GetLabel(-535083218), series.DataLabels.LabelContainsValueFromCells);
			// A stored label cache wins. Otherwise the formatted values of the referenced cells
			// are read from the series' source worksheet.
			if (series.DataLabels.CachedLabelValues != null)
			{
				WriteStringCache(writer, series.DataLabels.CachedLabelValues);
			}
			else
			{
				ExcelWorksheet sourceWorksheet = series.deok?.cpbq()?.Worksheet;
				// With no source worksheet, no cache is written, but both wrappers opened above
				// are still closed.
				if (sourceWorksheet != null)
				{
					List<string> collection = System.Linq.Enumerable.ToList<string>(System.Linq.Enumerable.Select<ExcelCell, string>(sourceWorksheet.cseb(series.DataLabels.LabelContainsValueFromCells), cell => cell.GetFormattedValue()));
					WriteStringCache(writer, collection);
				}
			}
			writer.bnnb();
			writer.bnnb();
		}), StringTable.GetLabel(-535599662));
	}

	/// <summary>
	/// An empty collection writes nothing. Otherwise the count is written first, then each value
	/// with a zero-based index; for example, ["a","b"] writes count 2 with points 0 and 1.
	/// </summary>
	private static void WriteStringCache(XmlWriter2 writer, ICollection<string> values)
	{
		if (values.Count <= 0)
		{
			return;
		}
		writer.bnna(StringTable.GetLabel(-535081544));
		writer.bnne<int>(StringTable.GetLabel(-535086521), StringTable.GetLabel(-535384733), values.Count);
		int num = 0;
		foreach (string s in values)
		{
			writer.bnna(StringTable.GetLabel(-535086495));
			writer.bnnf<int>(StringTable.GetLabel(-535086377), num++);
			writer.bnne<string>(StringTable.GetLabel(-535085668), UnicodeEscaper.Capitalize(s, false));
			writer.bnnb();
		}
		writer.bnnb();
	}

	/// <summary>
	/// A null node writes nothing. Otherwise the index passed in is written first. When the node
	/// has no body, a boolean element set to true replaces the layout, text and settings.
	/// </summary>
	private void WriteDataLabel(XmlWriter2 writer, SeriesNode node, int index)
	{
		if (node == null)
		{
			return;
		}
		writer.bnna(StringTable.GetLabel(-535081483));
		writer.bnne<int>(StringTable.GetLabel(-535082495), StringTable.GetLabel(-535384733), index);
		if (node.body() == null)
		{
			writer.bnne<bool>(StringTable.GetLabel(-535081502), StringTable.GetLabel(-535384733), true);
		}
		else
		{
			// Per-point labels pass writeTarget false, and WriteDataLabelSettings gets forceFormat
			// false, so the shape and text formats appear only when they are set.
			WriteLayout(writer, node.body().dels, false);
			if (node.body().cgki() != null)
			{
				WriteLabelText(writer, node.body().cgki(), (node.boec() as PropertyBag) ?? DefaultStrings);
			}
			WriteDataLabelSettings(writer, node.body(), false);
		}
		if (node.boea() != null)
		{
			writer.bnni(node.boea());
		}
		writer.bnnb();
	}

	/// <summary>
	/// A null holder writes nothing. Per-point labels from cgrk() are written with their list
	/// position as the index, and the shared settings from cgrm() follow.
	/// </summary>
	private void WriteDataLabels(XmlWriter2 writer, DataLabelsHolder labels, bool forceFormat)
	{
		if (labels == null)
		{
			return;
		}
		writer.bnna(StringTable.GetLabel(-535081711));
		if (labels.cgrk() != null)
		{
			for (int i = 0; i < labels.cgrk().Count; i++)
			{
				WriteDataLabel(writer, labels.cgrk()[i], i);
			}
		}
		// With no shared settings, a single boolean element set to true is written in their place.
		if (labels.cgrm() == null)
		{
			writer.bnne<bool>(StringTable.GetLabel(-535081502), StringTable.GetLabel(-535384733), true);
		}
		else
		{
			WriteDataLabelSettings(writer, labels.cgrm(), forceFormat);
			writer.bnng<bool>(StringTable.GetLabel(-535081713), labels.cgrm().bayr());
			if (labels.cgrm().bayt() != null)
			{
				writer.bnni(labels.cgrm().bayt());
			}
		}
		WriteDataLabelsExtensions(writer, labels.cgri() as PropertyBag, labels);
		writer.bnnb();
	}

	/// <summary>
	/// The callback is created only when the shared settings exist and have a ReferenceTitle. It
	/// writes one extension entry whose integer value is always 1.
	/// </summary>
	private static void WriteDataLabelsExtensions(XmlWriter2 writer, PropertyBag properties, DataLabelsHolder labels)
	{
		ItemCollection3 objectData = null;
		properties?.dbkm().TryGetValue(StringTable.GetLabel(-535522284), out objectData);
		ChartDrawingHelper.baws(writer, objectData, (labels.cgrm()?.ReferenceTitle == null) ? null : new Action(() =>
		{
			writer.bnna(StringTable.GetLabel(-535083013));
			writer.bnnf<string>(StringTable.GetLabel(-535522299), StringTable.GetLabel(-535522241));
			writer.bnnf<string>(StringTable.GetLabel(-535522228), StringTable.GetLabel(-535522180));
			writer.bnne<int>(StringTable.GetLabel(-535083174), StringTable.GetLabel(-535384733), 1);
			writer.bnnb();
		}), StringTable.GetLabel(-535599662));
	}

	/// <summary>
	/// When forceFormat is true, the shape and text properties are written even when their formats
	/// are null. The null format is then passed straight to DrawingMlWriter.WriteShapeFormat and
	/// WriteTextProperties.
	/// </summary>
	private void WriteDataLabelSettings(XmlWriter2 writer, DataLabelSettings settings, bool forceFormat)
	{
		ChartXmlConverter.WriteTextWithFlag(writer, settings.GetDescription(), settings.GetVisible());
		if (forceFormat || settings.GetShapeFormat() != null)
		{
			DrawingMlWriter.WriteShapeFormat(writer, optionsProvider, settings.GetShapeFormat());
		}
		if (forceFormat || settings.GetTextFormat() != null)
		{
			WriteTextProperties(writer, settings.GetTextFormat(), null, settings.GetParagraphFormat(), (settings.GetTextFormat()?.Tag as PropertyBag) ?? DefaultStrings);
		}
		if (settings.GetLabelPosition().HasValue)
		{
			writer.bnne<string>(StringTable.GetLabel(-535081673), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatDataLabelPosition(settings.GetLabelPosition().Value));
		}
		// The six show flags are always written, in this fixed order.
		writer.bnng<bool>(StringTable.GetLabel(-535081689), settings.GetShowValue());
		writer.bnng<bool>(StringTable.GetLabel(-535081651), settings.GetShowCategory());
		writer.bnng<bool>(StringTable.GetLabel(-535081603), settings.GetShowSeriesName());
		writer.bnng<bool>(StringTable.GetLabel(-535081631), settings.GetShowPercent());
		writer.bnng<bool>(StringTable.GetLabel(-535081835), settings.GetShowBubbleSize());
		writer.bnng<bool>(StringTable.GetLabel(-535081799), settings.GetShowLegendKey());
		// A reference name is written as the content of its own element, after the flags.
		if (settings.ReferenceName != null)
		{
			writer.bnna(StringTable.GetLabel(-535081824));
			writer.bnnd<string>(settings.ReferenceName);
			writer.bnnb();
		}
	}

	/// <summary>
	/// Null options write nothing. The three apply flags and the format name go through bnng, and
	/// the format name is null when PictureFormat has no value.
	/// </summary>
	private void WritePictureOptions(XmlWriter2 writer, PictureOptionsData options)
	{
		if (options == null)
		{
			return;
		}
		writer.bnna(StringTable.GetLabel(-535081774));
		writer.bnng(StringTable.GetLabel(-535081735), options.ApplyToFront);
		writer.bnng(StringTable.GetLabel(-535081746), options.ApplyToSides);
		writer.bnng(StringTable.GetLabel(-535081965), options.ApplyToEnd);
		writer.bnng<string>(StringTable.GetLabel(-535081978), options.PictureFormat.HasValue ? LookupCache.GetName<PictureTileMode>(options.PictureFormat.GetValueOrDefault()) : null);
		// The stack unit is written only for the StackAndScale tile mode.
		if (options.PictureFormat.GetValueOrDefault() == PictureTileMode.StackAndScale)
		{
			writer.bnng<double>(StringTable.GetLabel(-535081940), options.PictureStackUnit);
		}
		writer.bnnb();
	}

	/// <summary>
	/// A null axis writes nothing, and an axis type not listed here is skipped. The cast matches
	/// AxisType, so the type must agree with the axis' runtime class.
	/// </summary>
	private void WriteAxis(XmlWriter2 writer, ChartAxis axis, long axisId)
	{
		if (axis == null)
		{
			return;
		}
		switch (axis.AxisType)
		{
		case AxisType.Value:
			WriteValueAxis(writer, (ValueAxis)axis, axisId);
			break;
		case AxisType.Category:
			WriteCategoryAxis(writer, (CategoryAxis)axis, axisId);
			break;
		case AxisType.Date:
			WriteDateAxis(writer, (DateAxis)axis, axisId);
			break;
		}
	}

	private void WriteValueAxis(XmlWriter2 writer, ValueAxis axis, long axisId)
	{
		// apte gets the maximum, minimum and log base directly, together with a callback that adds
		// the value-axis children from the defaults bag.
		apte(writer, axis, axisId, axis.Maximum, axis.Minimum, axis.LogBase, delegate(PropertyBag dictionary)
		{
			if (axis.__nc035b4c04b045993c896d22f().HasValue)
			{
				writer.bnng<string>(StringTable.GetLabel(-535083144), axis.__nc035b4c04b045993c896d22f().Value ? StringTable.GetLabel(-535085475) : StringTable.GetLabel(-535517188));
			}
			if (axis.MajorUnit.HasValue)
			{
				writer.bnne<double>(StringTable.GetLabel(-535083155), StringTable.GetLabel(-535384733), axis.MajorUnit.Value);
			}
			if (axis.MinorUnit.HasValue)
			{
				writer.bnne<double>(StringTable.GetLabel(-535083361), StringTable.GetLabel(-535384733), axis.MinorUnit.Value);
			}
			writer.bnni(dictionary[StringTable.GetLabel(-535083391)]);
			writer.bnni(dictionary[StringTable.GetLabel(-535091187)]);
		});
	}

	/// <summary>
	/// A category axis passes no scaling bounds or log base.
	/// </summary>
	private void WriteCategoryAxis(XmlWriter2 writer, CategoryAxis axis, long axisId)
	{
		apte(writer, axis, axisId, null, null, null, delegate(PropertyBag dictionary)
		{
			writer.bnni(dictionary[StringTable.GetLabel(-535804490)]);
			writer.bnni(dictionary[StringTable.GetLabel(-535083343)]);
			writer.bnni(dictionary[StringTable.GetLabel(-535083345)]);
			if (axis.LabelsInterval.HasValue)
			{
				writer.bnne<int>(StringTable.GetLabel(-535083297), StringTable.GetLabel(-535384733), axis.LabelsInterval.Value);
			}
			// A tick-mark interval of 1 or less is left out.
			if (axis.TickMarksInterval > 1)
			{
				writer.bnne<int>(StringTable.GetLabel(-535083325), StringTable.GetLabel(-535384733), axis.TickMarksInterval);
			}
			// The written value is the negation of MultiLevelLabels.
			writer.bnne<bool>(StringTable.GetLabel(-535083288), StringTable.GetLabel(-535384733), !axis.MultiLevelLabels);
			writer.bnni(dictionary[StringTable.GetLabel(-535091187)]);
		});
	}

	private void WriteDateAxis(XmlWriter2 writer, DateAxis axis, long axisId)
	{
		// The date bounds are turned into serial numbers before apte sees them, and a missing
		// bound stays null.
		apte(writer, axis, axisId, ToSerialDate(axis.Maximum), ToSerialDate(axis.Minimum), null, delegate(PropertyBag dictionary)
		{
			if (axis.cplb.HasValue)
			{
				writer.bnne<bool>(StringTable.GetLabel(-535083490), StringTable.GetLabel(-535384733), axis.cplb.Value);
			}
			writer.bnni(dictionary[StringTable.GetLabel(-535083345)]);
			if (axis.BaseUnit.HasValue)
			{
				writer.bnne<string>(StringTable.GetLabel(-535083509), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatTimeUnit(axis.BaseUnit.Value));
			}
			// Each unit is written together with its time unit, so a major or minor unit never
			// appears without one.
			if (axis.MajorUnit.HasValue)
			{
				writer.bnne<double>(StringTable.GetLabel(-535083155), StringTable.GetLabel(-535384733), axis.MajorUnit.Value);
				writer.bnne<string>(StringTable.GetLabel(-535083472), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatTimeUnit(axis.MajorTimeUnit));
			}
			if (axis.MinorUnit.HasValue)
			{
				writer.bnne<double>(StringTable.GetLabel(-535083361), StringTable.GetLabel(-535384733), axis.MinorUnit.Value);
				writer.bnne<string>(StringTable.GetLabel(-535083482), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatTimeUnit(axis.MinorTimeUnit));
			}
			writer.bnni(dictionary[StringTable.GetLabel(-535091187)]);
		});
	}

	/// <summary>
	/// Nothing is written for a visible series with no stored fragment. Otherwise the series index,
	/// the inverted visibility and the fragment are written; a hidden series with index 2 writes 2
	/// and true.
	/// </summary>
	private static void WriteSeriesLegendEntry(XmlWriter2 writer, ChartSeries series)
	{
		string value = (series.deol as PropertyBag)?[StringTable.GetLabel(-535084578)];
		if (series.IsLegendEntryVisible && value == null)
		{
			return;
		}
		writer.bnna(StringTable.GetLabel(-535081283));
		writer.bnne<int>(StringTable.GetLabel(-535082495), StringTable.GetLabel(-535384733), series.Index);
		writer.bnne<bool>(StringTable.GetLabel(-535081502), StringTable.GetLabel(-535384733), !series.IsLegendEntryVisible);
		writer.bnni(value);
		writer.bnnb();
	}

	/// <summary>
	/// Uses the same rule as WriteSeriesLegendEntry, applied to one data point and its own index.
	/// </summary>
	private static void WritePointLegendEntry(XmlWriter2 writer, DataPoint point)
	{
		string value = (point.deov as PropertyBag)?[StringTable.GetLabel(-535084578)];
		if (point.IsLegendEntryVisible && value == null)
		{
			return;
		}
		writer.bnna(StringTable.GetLabel(-535081283));
		writer.bnne<int>(StringTable.GetLabel(-535082495), StringTable.GetLabel(-535384733), point.Index);
		writer.bnne<bool>(StringTable.GetLabel(-535081502), StringTable.GetLabel(-535384733), !point.IsLegendEntryVisible);
		writer.bnni(value);
		writer.bnnb();
	}

	/// <summary>
	/// A null layout writes nothing. Inside two nested elements, each mode is written only when it
	/// differs from the enum's default value, and each coordinate only when it has a value.
	/// </summary>
	private static void WriteLayout(XmlWriter2 writer, ChartElementLayout layout, bool writeTarget)
	{
		if (layout == null)
		{
			return;
		}
		writer.bnna(StringTable.GetLabel(-535081267));
		writer.bnna(StringTable.GetLabel(-535081220));
		if (layout.XMode != default(ChartElementLayoutMode))
		{
			writer.bnne<string>(StringTable.GetLabel(-535081247), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatLayoutMode(layout.XMode));
		}
		if (layout.YMode != default(ChartElementLayoutMode))
		{
			writer.bnne<string>(StringTable.GetLabel(-535081441), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatLayoutMode(layout.YMode));
		}
		if (layout.HeightMode != default(ChartElementLayoutMode))
		{
			writer.bnne<string>(StringTable.GetLabel(-535081459), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatLayoutMode(layout.HeightMode));
		}
		if (layout.WidthMode != default(ChartElementLayoutMode))
		{
			writer.bnne<string>(StringTable.GetLabel(-535081413), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatLayoutMode(layout.WidthMode));
		}
		if (layout.X.HasValue)
		{
			writer.bnne<double?>(StringTable.GetLabel(-535081431), StringTable.GetLabel(-535384733), layout.X);
		}
		if (layout.Y.HasValue)
		{
			writer.bnne<double?>(StringTable.GetLabel(-535081437), StringTable.GetLabel(-535384733), layout.Y);
		}
		if (layout.Height.HasValue)
		{
			writer.bnne<double?>(StringTable.GetLabel(-535081379), StringTable.GetLabel(-535384733), layout.Height);
		}
		if (layout.Width.HasValue)
		{
			writer.bnne<double?>(StringTable.GetLabel(-535081385), StringTable.GetLabel(-535384733), layout.Width);
		}
		// The layout target is written only when the caller asks for it and it has a value. The
		// data-label path always passes false.
		if (writeTarget)
		{
			if (layout.LayoutTarget.HasValue)
			{
				writer.bnne<string>(StringTable.GetLabel(-535081407), StringTable.GetLabel(-535384733), ChartXmlConverter.FormatLayoutTarget(layout.LayoutTarget));
			}
		}
		writer.bnnb();
		writer.bnnb();
	}

	/// <summary>
	/// Null stays null. Otherwise the date goes through Utilities.GetEncodedDateTime together with
	/// the current chart's cpmd() value.
	/// </summary>
	private double? ToSerialDate(DateTime? date)
	{
		if (!date.HasValue)
		{
			return null;
		}
		return Utilities.GetEncodedDateTime(date.Value, chart.cpmd());
	}

	/// <summary>
	/// A text box format takes priority over the bag's fragment, which falls back to a fixed label
	/// when null. The paragraph is written with the text format inside its own element, followed by
	/// one more fragment.
	/// </summary>
	private static void WriteTextProperties(XmlWriter2 writer, TextFormatData textFormat, TextBoxFormatData textBox, TextParagraphFormatData paragraph, PropertyBag properties)
	{
		writer.bnna(StringTable.GetLabel(-535085940));
		if (textBox != null)
		{
			DrawingMlWriter.WriteTextBox(writer, textBox);
		}
		else
		{
			writer.bnni(properties[StringTable.GetLabel(-535521784)] ?? StringTable.GetLabel(-535085858));
		}
		writer.bnni(properties[StringTable.GetLabel(-535085736)] ?? StringTable.GetLabel(-535085887));
		writer.bnna(StringTable.GetLabel(-535085895));
		DrawingMlWriter.WriteParagraph(writer, paragraph, null, null, textFormat, true);
		writer.bnni(properties[StringTable.GetLabel(-535081354)]);
		writer.bnnb();
		writer.bnnb();
	}

	/// <summary>
	/// AreaExtensionSeriesElements holds the last four names of AreaSeriesElements.
	/// BarSeriesElements is AreaSeriesElements with one extra name in front. Pie and radar use
	/// shorter lists. Most other series and extension fields point to the same area-extension
	/// arrays.
	/// </summary>
	static ChartSerializer2()
	{
		string[] array = new string[5];
		array[0] = StringTable.GetLabel(-535084529);
		array[1] = StringTable.GetLabel(-535084289);
		array[2] = StringTable.GetLabel(-535084238);
		array[3] = StringTable.GetLabel(-535083444);
		array[4] = StringTable.GetLabel(-535083396);
		AreaSeriesElements = array;
		AreaExtensionSeriesElements = new string[] { StringTable.GetLabel(-535084289), StringTable.GetLabel(-535084238), StringTable.GetLabel(-535083444), StringTable.GetLabel(-535083396) };
		AreaExtensionTrailingElements = new string[] { StringTable.GetLabel(-535086317) };
		LineSeriesElements = AreaExtensionSeriesElements;
		LineTrailingElements = AreaExtensionTrailingElements;
		LineExtensionSeriesElements = AreaExtensionSeriesElements;
		LineExtensionTrailingElements = AreaExtensionTrailingElements;
		string[] array2 = new string[3];
		array2[0] = StringTable.GetLabel(-535084311);
		array2[1] = StringTable.GetLabel(-535084289);
		array2[2] = StringTable.GetLabel(-535084238);
		PieSeriesElements = array2;
		PieExtensionSeriesElements = AreaExtensionSeriesElements;
		PieExtensionTrailingElements = AreaExtensionTrailingElements;
		string[] array3 = new string[6];
		array3[0] = StringTable.GetLabel(-535083592);
		array3[1] = StringTable.GetLabel(-535084529);
		array3[2] = StringTable.GetLabel(-535084289);
		array3[3] = StringTable.GetLabel(-535084238);
		array3[4] = StringTable.GetLabel(-535083444);
		array3[5] = StringTable.GetLabel(-535083396);
		BarSeriesElements = array3;
		BarTrailingElements = new string[] { StringTable.GetLabel(-535083414) };
		BarExtensionSeriesElements = AreaExtensionSeriesElements;
		BarExtensionTrailingElements = AreaExtensionTrailingElements;
		ScatterSeriesElements = AreaExtensionSeriesElements;
		ScatterExtensionSeriesElements = AreaExtensionSeriesElements;
		ScatterExtensionTrailingElements = AreaExtensionTrailingElements;
		RadarSeriesElements = new string[] { StringTable.GetLabel(-535084289), StringTable.GetLabel(-535084238) };
		RadarExtensionSeriesElements = AreaExtensionSeriesElements;
		RadarExtensionTrailingElements = AreaExtensionTrailingElements;
		FallbackDefaults = new ChartDefaults();
		DefaultStrings = new PropertyBag();
	}
}
