/*
 * Builds, lays out and paints a chart whose series are split into groups by end index, each group
 * handled by stages chosen from its first series' style. GetLayoutInfo creates the shared layout,
 * registers it with the host and fills its item arrays, so it must run before LayoutElements and
 * Render, which fetch that layout back from the host and cast it. Each phase points CurrentItems
 * at one group while that group's stages run, and back at AllItems for the chart-wide axis, area
 * and parent stages.
 */
using System;
using System.Globalization;
using System.Linq;

internal sealed class ChartBuilder : SeriesLayoutBase
{
	/// <summary>
	/// Fixed at construction, so the value-axis renderer and the label positioners get the same
	/// mode in every phase.
	/// </summary>
	private readonly bool useCanvas;

	internal ChartBuilder(ChartContext2 context, bool useCanvas) : base(context)
	{
		this.useCanvas = useCanvas;
	}

	/// <summary>
	/// Picks AxisLayout when useCanvas is false and CanvasRenderer when it is true; all three
	/// phases call this, so they agree on the axis type.
	/// </summary>
	private AxisRenderer4 CreateValueAxisRenderer()
	{
		if (!useCanvas)
		{
			return new AxisLayout(ResolveHost());
		}

		return new CanvasRenderer(ResolveHost());
	}

	internal override ChartElement GetLayoutInfo()
	{
		// Registering the layout before any stage is created lets later code, including
		// LayoutElements and Render, fetch this same object from the host.
		DjdCollection layout = new DjdCollection(ResolveHost()) { Model = ResolveHost().GetChartModel() };
		ResolveHost().SetLayout(layout);

		SeriesCollection series = layout.Model.GetSeries();
		// Series are grouped by GetEndIndex, groups are ordered by that key, and series keep their
		// original order inside a group. For end indices 3, 1, 3 this gives two groups, the
		// index-1 series and then both index-3 series, and AllItems is filled in that same order.
		SeriesState[][] seriesGroups = layout.Model.GetSeries()
			.GroupBy(s => s.GetEndIndex())
			.OrderBy(g => g.Key)
			.Select(g => g.ToArray())
			.ToArray();

		// AllItems is sized from GetCount while the loop below writes one item per grouped series,
		// so the two counts must match, or the writes throw or leave null slots.
		layout.AllItems = new SolverContext[series.GetCount()];
		layout.CurrentItems = layout.AllItems;
		layout.groups = new SolverContext[seriesGroups.Length][];

		int index = 0;
		for (int groupIndex = 0; groupIndex < seriesGroups.Length; groupIndex++)
		{
			SeriesState[] group = seriesGroups[groupIndex];
			SolverContext[] items = new SolverContext[group.Length];
			layout.groups[groupIndex] = items;

			for (int i = 0; i < group.Length; i++, index++)
			{
				SolverContext item = new SolverContext();
				items[i] = item;
				item.Config = group[i];
				// Each item goes both into its group array and at the running index of the flat
				// array, so both views share the same SolverContext objects.
				layout.CurrentItems[index] = item;
			}
		}

		foreach (SolverContext[] items in layout.groups)
		{
			// GroupBy never yields an empty group, so items[0] exists; the whole group is
			// dispatched on this first series' style.
			SolverContext first = items[0];
			layout.CurrentItems = items;

			// Area, column and bar stages receive the plot area's category flag, Line passes that
			// flag plus true, and Scatter always passes true then false; an unlisted style throws
			// InvalidOperationException carrying the style.
			switch (first.Config.GetStyle())
			{
				case ChartType2.Area2D:
					new ChartPipelineStage(ResolveHost(), layout.Model.GetPlotArea().IsCategoryBased()).LayoutItems2();
					new AreaDecorator(ResolveHost()).GetLayoutInfo();
					break;
				case ChartType2.Column2D:
				case ChartType2.ColumnStacked2D:
					new ColumnChartBuilder(ResolveHost(), layout.Model.GetPlotArea().IsCategoryBased()).ComputeSeriesGeometry();
					new SeriesLabelPositioner(ResolveHost()).GetLayoutInfo();
					break;
				case ChartType2.Bar2D:
				case ChartType2.BarStacked2D:
					new BarChartBuilder(ResolveHost(), layout.Model.GetPlotArea().IsCategoryBased()).BuildPointGeometry();
					new DataLabelLayout(ResolveHost()).GetLayoutInfo();
					break;
				case ChartType2.Line:
					new ScatterLayerBuilder(ResolveHost(), layout.Model.GetPlotArea().IsCategoryBased(), true).ComputeMarkers();
					new LabelPositioner(ResolveHost(), useCanvas).GetLayoutInfo();
					break;
				case ChartType2.Scatter:
					new ScatterLayerBuilder(ResolveHost(), true, false).ComputeMarkers();
					new LabelPositioner(ResolveHost(), useCanvas).GetLayoutInfo();
					break;
				case ChartType2.Radar:
				case ChartType2.RadarFilled:
					new RadarLayout(ResolveHost()).ComputeLayout();
					new RadarDecorator(ResolveHost()).GetLayoutInfo();
					break;
				default:
					throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535806075), first.Config.GetStyle()));
			}
		}

		// Reset so that the label, area and axis stages below see every item rather than only the
		// last group.
		layout.CurrentItems = layout.AllItems;
		layout.Label = CreateLabel(layout);
		layout.AreaLayout = (ChartAreaLayout)new SeriesLayoutBuilder(ResolveHost()).GetLayoutInfo();
		layout.ValueAxis = (AxisContext)CreateValueAxisRenderer().GetLayoutInfo();
		layout.CategoryAxis = (AxisContext)new AxisRenderer(ResolveHost()).CreateLabelLayout();

		// The category axis is built twice, once normally and once with SetReversed(true), and the
		// two results go into separate fields that Render checks independently.
		AxisRenderer reversedAxis = new AxisRenderer(ResolveHost());
		reversedAxis.SetReversed(true);
		layout.ReversedCategoryAxis = (AxisContext)reversedAxis.CreateLabelLayout();

		layout.LineLayout = (ChartAxes2)new SeriesLineRenderer(ResolveHost(), layout.Model.GetPlotArea().IsCategoryBased()).GetLayoutInfo();
		return layout;
	}

	internal override void LayoutElements()
	{
		DjdCollection layout = (DjdCollection)ResolveHost().GetLayout();
		layout.CurrentItems = layout.AllItems;

		ClipRegion clip = ResolveHost().GetClipRegion();
		// ClipRegion is a value type, as its use in ClipRegion? shows, so halving the height, for
		// example from 300 to 150, changes only this copy handed to ParentLayout.
		clip.SetHeight(clip.GetHeight() / 2d);

		new ParentLayout(ResolveHost(), null, clip).LayoutElements();
		new SeriesLayoutBuilder(ResolveHost()).LayoutElements();
		new AxisRenderer(ResolveHost()).DrawLabels();

		AxisRenderer reversedAxis = new AxisRenderer(ResolveHost());
		reversedAxis.SetReversed(true);
		reversedAxis.DrawLabels();

		CreateValueAxisRenderer().LayoutElements();
		LayoutItems();

		// Unlike GetLayoutInfo, this switch gives plain and stacked column and bar styles
		// different stages.
		foreach (SolverContext[] items in layout.groups)
		{
			SolverContext first = items[0];
			layout.CurrentItems = items;

			switch (first.Config.GetStyle())
			{
				case ChartType2.Area2D:
					new SeriesLineRenderer(ResolveHost(), layout.Model.GetPlotArea().IsCategoryBased()).LayoutElements();
					new AreaDecorator(ResolveHost()).LayoutElements();
					break;
				case ChartType2.Column2D:
					new BarLayout(ResolveHost()).LayoutElements();
					new SeriesLabelPositioner(ResolveHost()).LayoutElements();
					break;
				case ChartType2.ColumnStacked2D:
					new StackedColumnRenderer(ResolveHost()).LayoutElements();
					new SeriesLabelPositioner(ResolveHost()).LayoutElements();
					break;
				case ChartType2.Bar2D:
					new BarRenderer(ResolveHost()).LayoutElements();
					new DataLabelLayout(ResolveHost()).LayoutElements();
					break;
				case ChartType2.BarStacked2D:
					new BarChartLayout(ResolveHost()).LayoutElements();
					new DataLabelLayout(ResolveHost()).LayoutElements();
					break;
				case ChartType2.Line:
					new LineRenderer(ResolveHost(), layout.Model.GetPlotArea().IsCategoryBased(), true).LayoutElements();
					new LabelPositioner(ResolveHost(), useCanvas).LayoutElements();
					break;
				case ChartType2.Scatter:
					new LineRenderer(ResolveHost(), true, false).LayoutElements();
					new LabelPositioner(ResolveHost(), useCanvas).LayoutElements();
					break;
				case ChartType2.Radar:
				case ChartType2.RadarFilled:
					new RadarRenderer(ResolveHost()).LayoutElements();
					new RadarDecorator(ResolveHost()).LayoutElements();
					break;
				default:
					throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535806075), first.Config.GetStyle()));
			}
		}
	}

	internal override void Render(DrawingContext2 context)
	{
		DjdCollection layout = (DjdCollection)ResolveHost().GetLayout();
		layout.CurrentItems = layout.AllItems;

		// Axis lines, grid and border are drawn before any series.
		new AxisRenderer3(ResolveHost()).Render(context);
		new GridOverlayRenderer(ResolveHost()).Render(context);
		new BorderRenderer(ResolveHost()).Render(context);

		// This first pass draws each group's series shapes; the second pass below adds labels and
		// decorations, so every group's labels come after the shapes of all groups.
		foreach (SolverContext[] items in layout.groups)
		{
			SolverContext first = items[0];
			layout.CurrentItems = items;

			switch (first.Config.GetStyle())
			{
				case ChartType2.Area2D:
					new SeriesLineRenderer(ResolveHost(), layout.Model.GetPlotArea().IsCategoryBased()).Draw(context);
					break;
				case ChartType2.Column2D:
					new BarLayout(ResolveHost()).Render(context);
					break;
				case ChartType2.ColumnStacked2D:
					new StackedColumnRenderer(ResolveHost()).Render(context);
					break;
				case ChartType2.Bar2D:
					new BarRenderer(ResolveHost()).Render(context);
					break;
				case ChartType2.BarStacked2D:
					new BarChartLayout(ResolveHost()).Render(context);
					break;
				case ChartType2.Line:
					new LineRenderer(ResolveHost(), layout.Model.GetPlotArea().IsCategoryBased(), true).RenderSeries(context);
					break;
				case ChartType2.Scatter:
					new LineRenderer(ResolveHost(), true, false).RenderSeries(context);
					break;
				case ChartType2.Radar:
				case ChartType2.RadarFilled:
					new RadarRenderer(ResolveHost()).Render(context);
					break;
				default:
					throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535806075), first.Config.GetStyle()));
			}
		}

		foreach (SolverContext[] items in layout.groups)
		{
			SolverContext first = items[0];
			layout.CurrentItems = items;

			switch (first.Config.GetStyle())
			{
				case ChartType2.Area2D:
					new AreaDecorator(ResolveHost()).Render(context);
					break;
				case ChartType2.Column2D:
				case ChartType2.ColumnStacked2D:
					new SeriesLabelPositioner(ResolveHost()).Render(context);
					break;
				case ChartType2.Bar2D:
				case ChartType2.BarStacked2D:
					new DataLabelLayout(ResolveHost()).Render(context);
					break;
				case ChartType2.Line:
				case ChartType2.Scatter:
					new LabelPositioner(ResolveHost(), useCanvas).Render(context);
					break;
				case ChartType2.Radar:
				case ChartType2.RadarFilled:
					new RadarDecorator(ResolveHost()).Render(context);
					break;
				default:
					throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535806075), first.Config.GetStyle()));
			}
		}

		// With CurrentItems back at AllItems, each axis is drawn only when its layout has a
		// Definition, and only after all series and labels.
		layout.CurrentItems = layout.AllItems;

		if (layout.ValueAxis.Definition != null)
		{
			CreateValueAxisRenderer().Render(context);
		}

		if (layout.CategoryAxis.Definition != null)
		{
			new AxisRenderer(ResolveHost()).DrawAxis(context);
		}

		if (layout.ReversedCategoryAxis.Definition != null)
		{
			AxisRenderer reversedAxis = new AxisRenderer(ResolveHost());
			reversedAxis.SetReversed(true);
			reversedAxis.DrawAxis(context);
		}

		// Here ParentLayout gets a null clip, whereas LayoutElements passed it the halved region.
		new ParentLayout(ResolveHost(), null, default(ClipRegion?)).Render(context);
		new SeriesLayoutBuilder(ResolveHost()).Render(context);
	}
}
