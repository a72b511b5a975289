/*
 * Builds, positions and draws a two-dimensional bar chart by handing each part of the work to
 * helper objects chosen from the host's chart type. GetLayoutInfo creates a ChartModel2, gives it
 * to the host through agvw, and fills its slots from the series data, a label, a series layout, a
 * category renderer, a bar plotter and a stroke builder. LayoutElements and Render later read that
 * same model back through agvv(), so GetLayoutInfo has to run first. Every helper is created anew
 * from ResolveHost() on each call, so anything carried between phases is held by the host, such as
 * the model. LayoutAxes places the two axes and, when crossing settings apply, moves one axis to
 * where it meets the other.
 */
using System;
using System.Numerics;

internal sealed class BarChartBuilder : LabelLayoutBase {
	/// <summary>
	/// Chooses which category renderer CreateCategoryRenderer builds: AreaChartRenderer when true,
	/// CartesianSeriesView when false.
	/// </summary>
	private readonly bool useAreaRenderer;

	internal BarChartBuilder(ChartContext2 context, bool useAreaRenderer) : base(context) {
		this.useAreaRenderer = useAreaRenderer;
	}

	private AxisRenderer4 CreateCategoryRenderer() {
		AxisRenderer4 renderer = !useAreaRenderer ? new CartesianSeriesView(ResolveHost()) : new AreaChartRenderer(ResolveHost());
		return renderer;
	}

	/// <summary>
	/// Picks the plotter from the host's chart type: AxisRenderer2 for plain bars,
	/// ChartRangeCalculator for stacked bars and PercentStackedBarPlotter for percent-stacked bars;
	/// any other chart type yields null.
	/// </summary>
	private BarPlotter CreateBarPlotter() {
		BarPlotter result;
		switch (ResolveHost().agvu().ptm()) {
			case ChartType2.Bar2D:
				BarPlotter plotter = new AxisRenderer2(ResolveHost());
				result = plotter;
				break;
			case ChartType2.BarStacked2D:
				BarPlotter stackedPlotter = new ChartRangeCalculator(ResolveHost());
				result = stackedPlotter;
				break;
			case ChartType2.BarPercentStacked2D:
				BarPlotter percentPlotter = new PercentStackedBarPlotter(ResolveHost());
				result = percentPlotter;
				break;
			default:
				result = null;
				break;
		}
		return result;
	}

	/// <summary>
	/// Makes the same three-way choice as CreateBarPlotter, giving BarRenderer, BarChartLayout or
	/// BarChartLayout2; any other chart type yields null.
	/// </summary>
	private StrokeBuilderBase CreateStrokeBuilder() {
		StrokeBuilderBase builder;
		switch (ResolveHost().agvu().ptm()) {
			case ChartType2.Bar2D:
				var barBuilder = new BarRenderer(ResolveHost());
				builder = barBuilder;
				break;
			case ChartType2.BarStacked2D:
				var stackedBuilder = new BarChartLayout(ResolveHost());
				builder = stackedBuilder;
				break;
			case ChartType2.BarPercentStacked2D:
				var percentBuilder = new BarChartLayout2(ResolveHost());
				builder = percentBuilder;
				break;
			default: {
				builder = null;
				break;
			}
		}
		return builder;
	}

	internal override ChartElement GetLayoutInfo() {
		var model = new ChartModel2(ResolveHost()) { bvue = ResolveHost().agvu() };
		// The model is handed to the host before InitializeSeries runs, because InitializeSeries
		// and BuildPointGeometry read it back through agvv().
		ResolveHost().agvw(model);
		InitializeSeries();
		// LayoutAxes later passes bvul to LayoutLabel, which takes the label's space off the plot
		// area.
		model.bvul = CreateLabel(model);
		model.bvuj = (ChartAreaLayout)new SeriesLayoutBuilder(ResolveHost()).GetLayoutInfo();
		// The casts fix what each helper's GetLayoutInfo must return; LayoutAxes and Render later
		// read bvuf as the category axis and bvug as the value axis.
		model.bvuf = (AxisContext)CreateCategoryRenderer().GetLayoutInfo();
		model.bvug = (AxisContext)CreateBarPlotter().GetLayoutInfo();
		model.bvui = (ChartAxes2)CreateStrokeBuilder().GetLayoutInfo();
		// The result is not stored; only the call's effect through the host matters.
		new DataLabelLayout(ResolveHost()).GetLayoutInfo();
		return model;
	}

	internal override void LayoutElements() {
		_ = (ChartModel2)ResolveHost().agvv();
		var region = ResolveHost().agvt();
		region.zou(region.zot() / 2.0);
		new ParentLayout(ResolveHost(), null, region).LayoutElements();
		new SeriesLayoutBuilder(ResolveHost()).LayoutElements();
		// The bar plotter and category renderer lay out before LayoutAxes, which then positions
		// the axes stored in bvuf and bvug; the stroke builder and data labels follow once the
		// axes are placed.
		CreateBarPlotter().LayoutElements();
		CreateCategoryRenderer().LayoutElements();
		LayoutAxes();
		CreateStrokeBuilder().LayoutElements();
		new DataLabelLayout(ResolveHost()).LayoutElements();
	}

	/// <summary>
	/// Places the category axis (bvuf) and the value axis (bvug). Label space is taken off the plot
	/// area first, then each axis may be moved to the point where the other axis crosses it.
	/// </summary>
	private void LayoutAxes() {
		var model = (ChartModel2)ResolveHost().agvv();
		var categoryAxis = model.bvuf;
		var valueAxis = model.bvug;
		var plotArea = ResolveHost().agvt();
		// Both offset updates run on fresh instances built from the host, before any axis position
		// is read.
		new AxisRenderer2(ResolveHost()).UpdateOffset();
		new CartesianSeriesView(ResolveHost()).UpdateExtentOffset();
		plotArea = LayoutLabel(model.bvul, plotArea);
		plotArea = LayoutAxisLabel(model.bvuj, plotArea);
		model.bvui.__nd9d7e0d23f59e4ec0abe3542(model.bvui.anzu.denh, ResolveHost().agvt(), null, null);
		var innerArea = model.bvui.bbae();
		// The category axis definition's ceib() is clamped into the value axis range: with start
		// 0, end 100 and ceib() 150 the result is 100, and with ceib() -5 it is 0. A crossing is
		// used only when the clamped value lies above the start and the bound kind is Specific.
		var crossValue = Math.Max(valueAxis.GetStartValue(), Math.Min(categoryAxis.Definition.ceib(), valueAxis.GetEndValue()));
		var hasCrossValue = crossValue > valueAxis.GetStartValue() && categoryAxis.Definition.cehz() == AxisBoundKind.Specific;
		double categoryCount;
		// Without draw state entries, the category count falls back to the end value divided by
		// the major step; for example, end 12 and step 3 give 4.
		if (categoryAxis.DrawState is not null && categoryAxis.DrawState.capy() > 0) {
			categoryCount = categoryAxis.DrawState[0].abfg();
		} else {
			categoryCount = categoryAxis.GetEndValue() / ((double)categoryAxis.GetMajorStep().__ne79eb74d6b68de42c9fb056a());
		}
		// Capped at one past the category count: with 4 categories and ceib() 7 the crossing is
		// category 5. A value of 1 or less, or a bound kind other than Specific, means no
		// crossing.
		var crossCategory = Math.Min(valueAxis.Definition.ceib(), categoryCount + 1.0);
		var hasCrossCategory = valueAxis.Definition.cehz() == AxisBoundKind.Specific && crossCategory > 1.0;
		var format = model.bvui.anzu.denh;
		// The format's alignment picks the layout. Inner uses only the inner area from bbae(). Any
		// other alignment, or a null format, uses LayoutSecondaryAxisPair with both the
		// label-reduced plot area and the inner area.
		var isInner = format is not null && format.GetAlignment() == ClipKind.Inner;
		if (isInner) {
			double? categoryCross;
			if (!hasCrossCategory) {
				categoryCross = null;
			} else {
				categoryCross = crossCategory;
			}
			double? valueCross;
			if (!hasCrossValue) {
				valueCross = null;
			} else {
				valueCross = crossValue;
			}
			LayoutPrimaryAxisPair(innerArea, categoryAxis, valueAxis, categoryCross, valueCross);
		} else {
			double? categoryCross;
			if (!hasCrossCategory) {
				categoryCross = null;
			} else {
				categoryCross = crossCategory;
			}
			double? valueCross;
			if (!hasCrossValue) {
				valueCross = null;
			} else {
				valueCross = crossValue;
			}
			LayoutSecondaryAxisPair(plotArea, innerArea, categoryAxis, valueAxis, categoryCross, valueCross, model.bvui.anzu.denh, model.bvui);
		}
	}

	/// <summary>
	/// Sets both axis origins and extents from area. It then shifts the value axis vertically for a
	/// category crossing and the category axis horizontally for a value crossing. A null crossing
	/// falls back to the Maximum bound test, which can move the axes to the far edges instead.
	/// </summary>
	internal static void LayoutPrimaryAxisPair(ClipRegion area, AxisContext categoryAxis, AxisContext valueAxis, double? crossCategory, double? crossValue) {
		categoryAxis.SetOriginX(area.zon() - categoryAxis.__n8f46ca9a91c880aa6d72f76f());
		categoryAxis.SetOriginY(area.zop());
		categoryAxis.__n00beed2b3d19a252e868c05d(area.zot() + (categoryAxis.Shape.zop() - categoryAxis.__n3e0d2b46ee5544d0a1c75fee()));
		valueAxis.SetOriginX(area.zpb());
		valueAxis.SetOriginY(area.zpe());
		valueAxis.SetExtentY(area.zor() + valueAxis.LabelSize.anzn() / 2.0);
		if (crossCategory is not null) {
			// Size per category: the category axis extent divided by its end value, or the whole
			// extent when the end value is 0, which avoids dividing by zero. With extent 200 and
			// end 4 the step is 50, so crossing category 3 lifts the value axis by 100.
			var step = categoryAxis.GetEndValue() == 0.0 ? categoryAxis.__nc0b8d37c6f2aec5ff772d7c5() : categoryAxis.__nc0b8d37c6f2aec5ff772d7c5() / categoryAxis.GetEndValue();
			valueAxis.SetOriginY(area.zpe() - valueAxis.__nc0b8d37c6f2aec5ff772d7c5() - step * (crossCategory.Value - 1.0));
		} else if (categoryAxis.Definition.ceid() ^ valueAxis.Definition.cehz() == AxisBoundKind.Maximum) {
			valueAxis.SetOriginY(area.zpc());
			categoryAxis.SetOriginY(categoryAxis.__n3e0d2b46ee5544d0a1c75fee() + valueAxis.__nc0b8d37c6f2aec5ff772d7c5());
		}
		if (crossValue is not null) {
			// The point (crossValue, 0) is mapped through a matrix built from the value axis
			// start, the ratio of its width to its value range, a (1, -1) factor and its origin;
			// only the X of the result is used. With start 0, end 100 and width 400 the ratio is
			// 4.
			var matrix = Matrix3x2.Identity;
			MatrixOps.vgw(ref matrix, -valueAxis.GetStartValue(), -valueAxis.__n3e0d2b46ee5544d0a1c75fee());
			MatrixOps.vgr(ref matrix, valueAxis.Shape.zor() / (valueAxis.GetEndValue() - valueAxis.GetStartValue()), 1.0);
			MatrixOps.vgs(ref matrix, 1f, -1f);
			MatrixOps.vgv(ref matrix, valueAxis.__n7fde14e6bc13069f581f134e(), valueAxis.__n3e0d2b46ee5544d0a1c75fee());
			var point = PointFactory.bpiv(crossValue.Value, 0f);
			categoryAxis.SetOriginX(MatrixOps.vgu(in matrix, in point).X - categoryAxis.__n8f46ca9a91c880aa6d72f76f());
		} else if (valueAxis.Definition.ceid() ^ categoryAxis.Definition.cehz() == AxisBoundKind.Maximum) {
			categoryAxis.SetOriginX(categoryAxis.__n7fde14e6bc13069f581f134e() + (area.zor() - categoryAxis.__n8f46ca9a91c880aa6d72f76f()));
			valueAxis.SetOriginX(valueAxis.__n7fde14e6bc13069f581f134e() - categoryAxis.__n8f46ca9a91c880aa6d72f76f());
		}
	}

	/// <summary>
	/// Works like LayoutPrimaryAxisPair, but first narrows area using the format and finally copies
	/// the axis positions into axes.
	/// </summary>
	internal static void LayoutSecondaryAxisPair(ClipRegion area, ClipRegion innerArea, AxisContext categoryAxis, AxisContext valueAxis, double? crossCategory, double? crossValue, CellFormat2 format, ChartAxes2 axes) {
		// Each format setting that is set swaps in one coordinate of the inner area: the width
		// setting chooses x, height chooses y, offset X chooses the width and offset Y chooses the
		// height. Where a setting is unset, x and y stay on the outer area, and the width and
		// height stretch to area.zpd() and area.zpe().
		if (format is not null) {
			var setting = format.GetWidth();
			var x = setting is null ? area.zon() : innerArea.zon();
			setting = format.GetHeight();
			var y = setting is null ? area.zop() : innerArea.zop();
			setting = format.GetOffsetX();
			var width = setting is null ? area.zpd() - x : innerArea.zor();
			setting = format.GetOffsetY();
			var height = setting is null ? area.zpe() - y : innerArea.zot();
			area = new ClipRegion(x, y, width, height);
		}
		categoryAxis.SetOriginX(area.zon());
		categoryAxis.SetOriginY(area.zop());
		categoryAxis.__n00beed2b3d19a252e868c05d(area.zot() - valueAxis.__nc0b8d37c6f2aec5ff772d7c5());
		valueAxis.SetOriginX(area.zon() + categoryAxis.__n8f46ca9a91c880aa6d72f76f());
		valueAxis.SetOriginY(area.zpe() - valueAxis.__nc0b8d37c6f2aec5ff772d7c5());
		valueAxis.SetExtentY(area.zor() - categoryAxis.__n8f46ca9a91c880aa6d72f76f());
		if (crossCategory is not null) {
			// For a category crossing, the category axis extent grows by the value axis amount.
			// The value axis moves to top plus end times step minus step times (crossing - 1):
			// with top 10, end 4, step 50 and crossing 2 that is 10 + 200 - 50 = 160.
			categoryAxis.__n00beed2b3d19a252e868c05d(categoryAxis.__nc0b8d37c6f2aec5ff772d7c5() + valueAxis.__nc0b8d37c6f2aec5ff772d7c5());
			var step = categoryAxis.GetEndValue() == 0.0 ? categoryAxis.__nc0b8d37c6f2aec5ff772d7c5() : categoryAxis.__nc0b8d37c6f2aec5ff772d7c5() / categoryAxis.GetEndValue();
			valueAxis.SetOriginY(area.zop() + categoryAxis.GetEndValue() * step - step * (crossCategory.Value - 1.0));
		} else if (categoryAxis.Definition.ceid() ^ valueAxis.Definition.cehz() == AxisBoundKind.Maximum) {
			valueAxis.SetOriginY(area.zpc());
			categoryAxis.SetOriginY(categoryAxis.__n3e0d2b46ee5544d0a1c75fee() + valueAxis.__nc0b8d37c6f2aec5ff772d7c5());
		}
		if (crossValue is not null) {
			valueAxis.SetOriginX(valueAxis.__n7fde14e6bc13069f581f134e() - categoryAxis.__n8f46ca9a91c880aa6d72f76f());
			valueAxis.SetExtentY(valueAxis.__n8f46ca9a91c880aa6d72f76f() + categoryAxis.__n8f46ca9a91c880aa6d72f76f());
			var matrix = Matrix3x2.Identity;
			MatrixOps.vgw(ref matrix, -valueAxis.GetStartValue(), -valueAxis.__n3e0d2b46ee5544d0a1c75fee());
			MatrixOps.vgr(ref matrix, valueAxis.Shape.zor() / (valueAxis.GetEndValue() - valueAxis.GetStartValue()), 1.0);
			MatrixOps.vgs(ref matrix, 1f, -1f);
			MatrixOps.vgv(ref matrix, valueAxis.__n7fde14e6bc13069f581f134e(), valueAxis.__n3e0d2b46ee5544d0a1c75fee());
			var point = PointFactory.bpiv(crossValue.Value, 0f);
			categoryAxis.SetOriginX(MatrixOps.vgu(in matrix, in point).X - categoryAxis.__n8f46ca9a91c880aa6d72f76f());
		} else if (valueAxis.Definition.ceid() ^ categoryAxis.Definition.cehz() == AxisBoundKind.Maximum) {
			categoryAxis.SetOriginX(categoryAxis.__n7fde14e6bc13069f581f134e() + (area.zor() - categoryAxis.__n8f46ca9a91c880aa6d72f76f()));
			valueAxis.SetOriginX(valueAxis.__n7fde14e6bc13069f581f134e() - categoryAxis.__n8f46ca9a91c880aa6d72f76f());
		}
		// The axes box takes its origin from the value axis X and the category axis Y, and its
		// size from the value axis width and the category axis extent, so it follows any crossing
		// moves made above.
		axes.SetOriginX(valueAxis.__n7fde14e6bc13069f581f134e());
		axes.SetOriginY(categoryAxis.__n3e0d2b46ee5544d0a1c75fee());
		axes.SetExtentY(valueAxis.Shape.zor());
		axes.__n00beed2b3d19a252e868c05d(categoryAxis.__nc0b8d37c6f2aec5ff772d7c5());
	}

	/// <summary>
	/// The order of these calls is the order of drawing, from the host's AxisRenderer3 through to
	/// the series layout.
	/// </summary>
	internal override void Render(DrawingContext2 context) {
		var model = (ChartModel2)ResolveHost().agvv();
		new AxisRenderer3(ResolveHost()).Render(context);
		new dek(ResolveHost()).Render(context);
		new BorderRenderer(ResolveHost()).Render(context);
		CreateStrokeBuilder().Render(context);
		new DataLabelLayout(ResolveHost()).Render(context);
		// Each axis renderer is skipped when its axis in the model has no definition.
		if (model.bvuf.Definition is not null) {
			CreateCategoryRenderer().Render(context);
		}
		if (model.bvug.Definition != null) {
			CreateBarPlotter().Render(context);
		}
		new ParentLayout(ResolveHost(), null, default(ClipRegion?)).Render(context);
		new SeriesLayoutBuilder(ResolveHost()).Render(context);
	}

	/// <summary>
	/// Wraps each series from the model's bvue in a SolverContext stored at the same index in bvuk,
	/// then builds the point geometry. bvuk is replaced on every call, and an empty series list
	/// leaves it as an empty array.
	/// </summary>
	private void InitializeSeries() {
		var model = (ChartModel2)ResolveHost().agvv();
		var series = model.bvue.pua();
		model.bvuk = new SolverContext[series.capy()];
		for (var i = 0; i < series.capy(); i++) {
			var solver = new SolverContext();
			solver.Config = series[i];
			model.bvuk[i] = solver;
		}
		BuildPointGeometry();
	}

	/// <summary>
	/// Needs bvuk filled by InitializeSeries. For each series it resolves a series-level Tolerances
	/// and Dimensions, then one DataPoint3 per source point. The series results are passed in when
	/// each point is resolved, so point settings are combined with the series ones.
	/// </summary>
	internal void BuildPointGeometry() {
		foreach (var solver in ((ChartModel2)ResolveHost().agvv()).bvuk) {
			solver.Tolerances = AxisScaleMapper.awqn(solver.Config.amat(), default(Brush3), 0.0, default(DashPattern), LineCap3.Flat, LineJoin.Miter);
			solver.Dimensions = AxisScaleMapper.awqo(solver.Config.amau(), default(Brush3), false);
			solver.aood = new DataPoint3[solver.Config.amaq().capy()];
			for (var i = 0; i < solver.aood.Length; i++) {
				var source = solver.Config.amaq()[i];
				DataPoint3 point;
				if (source != null) {
					point = new DataPoint3(source.anoc());
					point.alka = AxisScaleMapper.awqo(source.anob(), solver.Dimensions, false);
					point.BorderPen = AxisScaleMapper.awqn(source.anoa(), solver.Tolerances);
				} else {
					// A null source point becomes a NaN-valued placeholder, which keeps aood
					// aligned index for index with the source list.
					point = new DataPoint3(double.NaN);
				}
				solver.aood[i] = point;
			}
		}
	}
}
