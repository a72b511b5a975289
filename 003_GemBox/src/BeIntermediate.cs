/*
 * Lays out chart axes and the plot area, defers clipped drawing until a level is popped, and
 * handles small conversion and palette-masking steps for rendering. LayoutItems reads the model's
 * axes, lays out the titles and the plot area, and picks crossing values. It then hands off to one
 * of two arrangement methods that set origins and extents on the shared AxisContext objects; later
 * steps read values that earlier steps wrote, so the order of the setters matters.
 * ClipRecordingContext wraps a drawing context and queues drawing per pushed level, replaying it
 * on Pop and adding a clip only when the recorded bounds overflow it. PaletteFilter turns one-byte
 * palette indices into a one-bit transparency mask, and ContainerElement routes untyped core
 * members to typed ones.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal abstract class SeriesLayoutBase : LabelLayoutBase {
	protected SeriesLayoutBase(ChartContext2 context) : base(context) {
	}

	/// <summary>
	/// Clamps the crossing axis's cross value into the value axis range; with start 0 and end 100,
	/// a cross of 150 gives 100 and -5 gives 0. If start exceeds end, Math.Max makes start win.
	/// </summary>
	private double GetValueCrossValue(AxisContext crossingAxis, AxisContext valueAxis) {
		return Math.Max(valueAxis.GetStartValue(), Math.Min(crossingAxis.Definition.GetCrossValue(), valueAxis.GetEndValue()));
	}

	/// <summary>
	/// Turns the crossing axis's cross value into a position on the category axis. When the
	/// category axis is really a value axis, it subtracts half a minor step, so cross 5 with minor
	/// step 2 gives 4.
	/// </summary>
	private double GetCategoryCrossValue(AxisContext crossingAxis, AxisContext categoryAxis) {
		if (categoryAxis.Definition.IsValueAxis()) {
			return crossingAxis.Definition.GetCrossValue() - categoryAxis.GetMinorStep().GetValue() / 2d;
		}
		// The last category is the first draw-state item's index plus one when draw state has
		// items, otherwise end divided by major step. The cross is capped at that category and
		// made zero-based: with no draw state, end 12, step 1 and cross 20, the result is 11.
		double lastCategory = (categoryAxis.DrawState?.GetCount() ?? 0) > 0
			? categoryAxis.DrawState[0].GetIndex() + 1
			: categoryAxis.GetEndValue() / categoryAxis.GetMajorStep().GetValue();
		return Math.Min(lastCategory, crossingAxis.Definition.GetCrossValue()) - 1d;
	}

	/// <summary>
	/// Returns the primary and secondary vertical axes in that order, swapped when the primary
	/// crosses the horizontal axis at its maximum; the secondary may be null and is passed through
	/// as is.
	/// </summary>
	private ValueTuple<AxisContext, AxisContext> OrderVerticalAxes(AxisContext primaryAxis, AxisContext horizontalAxis, AxisContext secondaryAxis) {
		AxisContext first = primaryAxis;
		AxisContext second = secondaryAxis;
		if (primaryAxis.Definition.CrossesAtMaximum(horizontalAxis.Definition)) {
			first = secondaryAxis;
			second = primaryAxis;
		}
		return new ValueTuple<AxisContext, AxisContext>(first, second);
	}

	protected void LayoutItems() {
		// The host model must be a ChartModel2; any other model type makes this cast throw.
		ChartModel2 model = (ChartModel2)ResolveHost().GetModel();
		AxisContext horizontalAxis = model.CategoryAxis;
		AxisContext verticalAxis = model.ValueAxis;
		// The secondary value axis is used only when its definition reports visible; otherwise
		// every later step gets null and skips it.
		bool secondaryVisible = model.SecondaryValueAxis?.Definition?.IsVisible() == true;
		AxisContext secondaryAxis = secondaryVisible ? model.SecondaryValueAxis : null;

		ClipRegion bounds = ResolveHost().GetBounds();
		bounds = LayoutLabel(model.ChartTitle, bounds);
		bounds = LayoutAxisLabel(model.AxisTitle, bounds);

		ValueTuple<AxisContext, AxisContext> orderedAxes = OrderVerticalAxes(verticalAxis, horizontalAxis, secondaryAxis);
		// The plot area is arranged against the host's full bounds, not the bounds left after the
		// titles; its inner bounds are read only after this call.
		model.PlotArea.Arrange(model.PlotArea.Layout.ManualFormat, ResolveHost().GetBounds(), orderedAxes.Item1, orderedAxes.Item2);
		ClipRegion plotBounds = model.PlotArea.GetInnerBounds();

		double verticalCross = GetCategoryCrossValue(verticalAxis, horizontalAxis);
		double horizontalCross = GetValueCrossValue(horizontalAxis, verticalAxis);
		// A crossing value is kept only for a Specific crossing kind and only when it lies past
		// the start of the other axis; otherwise null is passed, and the arrangement methods fall
		// back to edge placement.
		bool useVerticalCross = verticalAxis.Definition.GetCrossesKind() == AxisBoundKind.Specific && verticalCross > horizontalAxis.GetStartValue();
		bool useHorizontalCross = horizontalAxis.Definition.GetCrossesKind() == AxisBoundKind.Specific && horizontalCross > verticalAxis.GetStartValue();

		CellFormat2 format = model.PlotArea.Layout.ManualFormat;
		bool isInner = format != null && format.GetAlignment() == ClipKind.Inner;

		double? horizontalCrossValue = useHorizontalCross ? (double?)horizontalCross : null;
		double? verticalCrossValue = useVerticalCross ? (double?)verticalCross : null;

		// With inner alignment, axes are placed around the plot area's inner bounds; otherwise
		// ArrangeInsideLabels sizes everything from the bounds left after the titles.
		if (isInner) {
			ArrangeOutsideLabels(plotBounds, horizontalAxis, verticalAxis, secondaryAxis, horizontalCrossValue, verticalCrossValue);
			return;
		}
		ArrangeInsideLabels(bounds, plotBounds, horizontalAxis, verticalAxis, secondaryAxis, horizontalCrossValue, verticalCrossValue, format, model.PlotArea);
	}

	/// <summary>
	/// Places the axes relative to already fixed plot bounds. The horizontal axis sits at the
	/// bottom-left, the vertical axis hangs off the left edge by its ExtentY, and the secondary
	/// axis starts at the right edge. The crossing values then move these placements.
	/// </summary>
	protected void ArrangeOutsideLabels(ClipRegion bounds, AxisContext horizontalAxis, AxisContext verticalAxis, AxisContext secondaryAxis, double? horizontalCross, double? verticalCross) {
		horizontalAxis.SetOriginX(bounds.GetLeft());
		horizontalAxis.SetOriginY(bounds.GetBottom());
		horizontalAxis.SetExtentY(bounds.GetWidth() + horizontalAxis.LayoutY);

		// The shift by the gap between the axis shape's top and its origin makes the shape's top
		// line up with the bounds' top. The height grows by the same gap, so the bottom stays on
		// the bounds.
		verticalAxis.SetOriginY(bounds.GetTop() - (verticalAxis.Shape.GetTop() - verticalAxis.GetOriginY()));
		verticalAxis.SetOriginX(bounds.GetLeft() - verticalAxis.GetExtentY());
		verticalAxis.SetExtentX(bounds.GetHeight() + (verticalAxis.Shape.GetTop() - verticalAxis.GetOriginY()));

		if (secondaryAxis != null) {
			secondaryAxis.SetOriginY(bounds.GetTop() - (secondaryAxis.Shape.GetTop() - secondaryAxis.GetOriginY()));
			secondaryAxis.SetExtentX(bounds.GetHeight() + (secondaryAxis.Shape.GetTop() - secondaryAxis.GetOriginY()));
			secondaryAxis.SetOriginX(bounds.GetRight());
		}

		// Horizontal room reserved for the vertical axis labels; it is zero when the vertical axis
		// crosses inside the plot, so nothing is reserved at the edge.
		double verticalOffset = verticalCross.HasValue ? 0d : Math.Max(verticalAxis.GetExtentY(), horizontalAxis.LayoutY);

		if (verticalCross.HasValue) {
			// For a value-type horizontal axis, the matrix maps the cross value from the
			// start-to-end range onto the axis length minus LayoutWidth. The vertical axis is then
			// placed so its right side ends at that x.
			if (horizontalAxis.Definition.IsValueAxis()) {
				double start = horizontalAxis.GetStartValue();
				double end = horizontalAxis.GetEndValue();
				Matrix3x2 transform = Matrix3x2.Identity;
				MatrixOps.Translate(ref transform, -start, -horizontalAxis.GetOriginY());
				MatrixOps.Scale(ref transform, (horizontalAxis.GetExtentY() - horizontalAxis.LayoutWidth) / (end - start), 1d);
				MatrixOps.TranslateAfter(ref transform, horizontalAxis.GetOriginX(), horizontalAxis.GetOriginY());
				Vector2 crossPoint = PointFactory.Create(verticalCross.Value, 0f);
				verticalAxis.SetOriginX(MatrixOps.Transform(in transform, in crossPoint).X - verticalAxis.GetExtentY());
			} else {
				// Category axes use a flat width per unit: ExtentY 400 and end 8 give 50, so a
				// cross of 3 puts the vertical axis 150 right of its left-edge position. An end of
				// 0 makes the unit the whole ExtentY, which avoids a division by zero.
				double unit = horizontalAxis.GetEndValue() != 0d
					? horizontalAxis.GetExtentY() / horizontalAxis.GetEndValue()
					: horizontalAxis.GetExtentY();
				verticalAxis.SetOriginX(bounds.GetLeft() - verticalAxis.GetExtentY() + unit * verticalCross.Value);
			}
		} else if (verticalAxis.Definition.CrossesAtMaximum(horizontalAxis.Definition)) {
			verticalAxis.SetOriginX(bounds.GetRight());
			if (secondaryAxis == null) {
				horizontalAxis.SetOriginX(horizontalAxis.GetOriginX() - verticalOffset);
			} else {
				secondaryAxis.SetOriginX(bounds.GetX() - secondaryAxis.GetExtentY());
			}
		}

		// The matrix maps the value range onto the vertical axis shape's height. The -1 Y scale
		// makes larger values sit higher. The method returns early, so a specific crossing skips
		// the maximum-crossing handling below.
		if (horizontalCross.HasValue) {
			Matrix3x2 transform = Matrix3x2.Identity;
			MatrixOps.Translate(ref transform, -verticalAxis.Shape.GetLeft(), verticalAxis.GetEndValue());
			MatrixOps.Scale(ref transform, 1d, verticalAxis.Shape.GetHeight() / (verticalAxis.GetEndValue() - verticalAxis.GetStartValue()));
			MatrixOps.ScaleSingle(ref transform, 1f, -1f);
			MatrixOps.TranslateAfter(ref transform, verticalAxis.Shape.GetLeft(), verticalAxis.Shape.GetTop());
			Vector2 crossPoint = PointFactory.Create(0f, horizontalCross.Value);
			horizontalAxis.SetOriginY(MatrixOps.Transform(in transform, in crossPoint).Y);
			return;
		}

		// Crossing at the maximum puts the horizontal axis at the top. The vertical axes move down
		// by its label height, and unless the vertical labels are placed at the bottom edge, they
		// also lose the horizontal axis's right margin in height.
		if (horizontalAxis.Definition.CrossesAtMaximum(verticalAxis.Definition)) {
			horizontalAxis.SetOriginY(bounds.GetTop());
			verticalAxis.SetOriginY(verticalAxis.GetOriginY() + horizontalAxis.GetExtentX());
			if (secondaryAxis != null) {
				secondaryAxis.SetOriginY(secondaryAxis.GetOriginY() + horizontalAxis.GetExtentX());
			}
			if (!verticalAxis.Definition.GetLabels().GetLabelPosition().IsSpecified() || verticalAxis.Definition.GetLabels().GetLabelPosition().GetEdge() != Edge2.Bottom) {
				verticalAxis.SetExtentX(verticalAxis.GetExtentX() - horizontalAxis.MarginRight);
				if (secondaryAxis != null) {
					secondaryAxis.SetExtentX(secondaryAxis.GetExtentX() - horizontalAxis.MarginRight);
				}
			}
		}
	}

	/// <summary>
	/// Sizes the axes and plot area from the space left after the titles; a manual format narrows
	/// that space first. The horizontal axis width is set twice around
	/// AxisLayout.ArrangeAxisLabels, and everything after reads the values set here.
	/// </summary>
	protected void ArrangeInsideLabels(ClipRegion bounds, ClipRegion plotBounds, AxisContext horizontalAxis, AxisContext verticalAxis, AxisContext secondaryAxis, double? horizontalCross, double? verticalCross, CellFormat2 format, ChartAxes2 plotArea) {
		if (format != null) {
			// Left and top come from the plot's inner bounds when the manual width or height is
			// set. Width and height come from them when the manual offsets are set; otherwise each
			// runs to the far edge of the available bounds.
			double left = format.GetWidth().HasValue ? plotBounds.GetLeft() : bounds.GetLeft();
			double top = format.GetHeight().HasValue ? plotBounds.GetTop() : bounds.GetTop();
			double width = format.GetOffsetX().HasValue ? plotBounds.GetWidth() : bounds.GetRight() - left;
			double height = format.GetOffsetY().HasValue ? plotBounds.GetHeight() : bounds.GetBottom() - top;
			bounds = new ClipRegion(left, top, width, height);
		}

		double verticalOffset = verticalCross.HasValue ? 0d : Math.Max(verticalAxis.GetExtentY(), horizontalAxis.LayoutY);
		// The right-hand reserve for the secondary axis labels is at least LayoutY, or zero with
		// no secondary axis.
		double secondaryWidth = secondaryAxis != null ? Math.Max(secondaryAxis.GetExtentY(), horizontalAxis.LayoutY) : 0d;

		// A provisional width is set before label layout runs. With width 500, vertical ExtentY
		// 40, LayoutY 30, no secondary axis and LayoutWidth 20, it is 440; the final width set
		// after is 500 - 40 = 460, with LayoutWidth left in.
		horizontalAxis.SetExtentY(bounds.GetWidth() - Math.Max(verticalAxis.GetExtentY(), horizontalAxis.LayoutY) - secondaryWidth - horizontalAxis.LayoutWidth);
		new AxisLayout(ResolveHost()).ArrangeAxisLabels(bounds);

		horizontalAxis.SetOriginX(bounds.GetLeft() + verticalOffset);
		// The horizontal axis sits its own label height (ExtentX) above the bottom, and the
		// vertical axes get the height above it.
		horizontalAxis.SetOriginY(bounds.GetBottom() - horizontalAxis.GetExtentX());
		horizontalAxis.SetExtentY(bounds.GetWidth() - verticalOffset - secondaryWidth);

		verticalAxis.SetOriginY(bounds.GetTop());
		verticalAxis.SetOriginX(horizontalAxis.GetOriginX() - verticalAxis.GetExtentY());
		verticalAxis.SetExtentX(bounds.GetHeight() - horizontalAxis.GetExtentX());

		if (secondaryAxis != null) {
			secondaryAxis.SetOriginY(bounds.GetTop());
			secondaryAxis.SetOriginX(horizontalAxis.GetOriginX() + horizontalAxis.GetExtentY());
			secondaryAxis.SetExtentX(bounds.GetHeight() - horizontalAxis.GetExtentX());
		}

		if (verticalCross.HasValue) {
			if (horizontalAxis.Definition.IsValueAxis()) {
				double start = horizontalAxis.GetStartValue();
				double end = horizontalAxis.GetEndValue();
				Matrix3x2 transform = Matrix3x2.Identity;
				MatrixOps.Translate(ref transform, -start, -horizontalAxis.GetOriginY());
				MatrixOps.Scale(ref transform, (horizontalAxis.GetExtentY() - horizontalAxis.LayoutWidth) / (end - start), 1d);
				MatrixOps.TranslateAfter(ref transform, horizontalAxis.GetOriginX(), horizontalAxis.GetOriginY());
				Vector2 crossPoint = PointFactory.Create(verticalCross.Value, 0f);
				verticalAxis.SetOriginX(MatrixOps.Transform(in transform, in crossPoint).X - verticalAxis.GetExtentY());
			} else {
				double unit = horizontalAxis.GetEndValue() != 0d
					? horizontalAxis.GetExtentY() / horizontalAxis.GetEndValue()
					: horizontalAxis.GetExtentY();
				verticalAxis.SetOriginX(bounds.GetX() - verticalAxis.GetExtentY() + unit * verticalCross.Value);
			}
		} else if (horizontalAxis.Definition.IsReversed() ^ verticalAxis.Definition.GetCrossesKind() == AxisBoundKind.Maximum) {
			verticalAxis.SetOriginX(bounds.GetRight() - verticalAxis.GetExtentY());
			if (secondaryAxis == null) {
				horizontalAxis.SetOriginX(horizontalAxis.GetOriginX() - verticalOffset);
			} else {
				secondaryAxis.SetOriginX(bounds.GetX() + verticalOffset - secondaryAxis.GetExtentY());
			}
		}

		if (horizontalCross.HasValue) {
			// A specific horizontal crossing lies inside the plot, so the label band kept at the
			// bottom is given back to the vertical axis height before the value is mapped.
			verticalAxis.SetExtentX(verticalAxis.GetExtentX() + horizontalAxis.GetExtentX());
			Matrix3x2 transform = Matrix3x2.Identity;
			MatrixOps.Translate(ref transform, -verticalAxis.Shape.GetLeft(), verticalAxis.GetEndValue());
			MatrixOps.Scale(ref transform, 1d, verticalAxis.Shape.GetHeight() / (verticalAxis.GetEndValue() - verticalAxis.GetStartValue()));
			MatrixOps.ScaleSingle(ref transform, 1f, -1f);
			MatrixOps.TranslateAfter(ref transform, verticalAxis.Shape.GetLeft(), verticalAxis.Shape.GetTop());
			Vector2 crossPoint = PointFactory.Create(0f, horizontalCross.Value);
			horizontalAxis.SetOriginY(MatrixOps.Transform(in transform, in crossPoint).Y);
		} else if (verticalAxis.Definition.IsReversed() ^ horizontalAxis.Definition.GetCrossesKind() == AxisBoundKind.Maximum) {
			horizontalAxis.SetOriginY(bounds.GetTop());
			verticalAxis.SetOriginY(verticalAxis.GetOriginY() + horizontalAxis.GetExtentX());
			if (secondaryAxis != null) {
				secondaryAxis.SetOriginY(secondaryAxis.GetOriginY() + horizontalAxis.GetExtentX());
			}
			if (!verticalAxis.Definition.GetLabels().GetLabelPosition().IsSpecified() || verticalAxis.Definition.GetLabels().GetLabelPosition().GetEdge() != Edge2.Bottom) {
				verticalAxis.SetExtentX(verticalAxis.GetExtentX() - horizontalAxis.MarginRight);
				if (secondaryAxis != null) {
					secondaryAxis.SetExtentX(secondaryAxis.GetExtentX() - horizontalAxis.MarginRight);
				}
			}
		}

		// Without a secondary axis, the plot width drops LayoutWidth except for a pure category
		// axis (not date, not value), and the plot height follows the vertical axis shape.
		plotArea.SetOriginX(horizontalAxis.GetOriginX());
		if (secondaryAxis == null) {
			bool fullWidth = horizontalAxis.Definition.IsCategoryAxis() && !horizontalAxis.Definition.IsDateAxis() && !horizontalAxis.Definition.IsValueAxis();
			plotArea.SetExtentY(fullWidth ? horizontalAxis.GetExtentY() : horizontalAxis.GetExtentY() - horizontalAxis.LayoutWidth);
			plotArea.SetOriginY(verticalAxis.Shape.GetTop());
			plotArea.SetExtentX(verticalAxis.Shape.GetHeight());
			return;
		}
		// With two vertical axes, the plot spans only the height both share: the lower of the two
		// tops and the smaller of the two heights.
		plotArea.SetExtentY(horizontalAxis.GetExtentY());
		plotArea.SetOriginY(Math.Max(verticalAxis.Shape.GetTop(), secondaryAxis.Shape.GetTop()));
		plotArea.SetExtentX(Math.Min(verticalAxis.Shape.GetHeight(), secondaryAxis.Shape.GetHeight()));
	}
}

/// <summary>
/// Wraps a drawing context so that each Push opens a recording level, and drawing goes to the
/// innermost recording until Pop replays it on the next target down. Glyph runs, images and
/// non-rectangle clips cannot be recorded and force every open level to be flushed for real.
/// </summary>
internal sealed class ClipRecordingContext : DrawingContext2 {
	private readonly DrawingContext2 inner;
	/// <summary>
	/// While set, Push, Pop and rectangle clips go straight to the current target instead of
	/// touching the recording stack.
	/// </summary>
	private bool replaying;
	/// <summary>
	/// Counts levels that FlushPending pushed on the target for real; each needs a matching real
	/// Pop later.
	/// </summary>
	private int flushedDepth;
	private readonly ClipStack clipStack = new ClipStack();

	public ClipRecordingContext(DrawingContext2 inner) {
		this.inner = inner;
	}

	private ClipEntry Current {
		get {
			if (!clipStack.IsEmpty()) {
				return clipStack.Peek();
			}
			return null;
		}
	}

	/// <summary>
	/// The innermost open recording, or the wrapped context when no level is open.
	/// </summary>
	public DrawingContext2 GetTarget() {
		return Current?.Target ?? inner;
	}

	public override int PageNumber {
		get {
			return inner.PageNumber;
		}
	}

	public override int LineNumber {
		get {
			return inner.LineNumber;
		}
		set {
			inner.LineNumber = value;
		}
	}

	/// <summary>
	/// Open levels are flushed innermost first, each into the one below, so all queued drawing
	/// reaches the wrapped context before it closes.
	/// </summary>
	public override void Close() {
		while (Current != null) {
			ClipEntry entry = Current;
			clipStack.Pop2();
			FlushEntry(entry);
		}
		GetTarget().Close();
	}

	public override void Clear(Brush3 brush) {
		GetTarget().Clear(brush);
	}

	public override void DrawLine(Pen pen, Vector2 start, Vector2 end) {
		GetTarget().DrawLine(pen, start, end);
	}

	public override void DrawRectangle(Brush3 brush, Pen pen, ClipRegion rectangle) {
		GetTarget().DrawRectangle(brush, pen, rectangle);
	}

	public override void DrawRectangleStyled(Brush3 brush, Pen pen, ClipRegion rectangle, ImageSize radius) {
		GetTarget().DrawRectangleStyled(brush, pen, rectangle, radius);
	}

	public override void DrawEllipse(Brush3 brush, Pen pen, Vector2 center, ImageSize radius) {
		GetTarget().DrawEllipse(brush, pen, center, radius);
	}

	public override void DrawPolyline(Pen pen, Vector2[] points) {
		GetTarget().DrawPolyline(pen, points);
	}

	public override void DrawPolygonStyled(Brush3 brush, Pen pen, Vector2[] points, FillRule3 fillRule) {
		GetTarget().DrawPolygonStyled(brush, pen, points, fillRule);
	}

	/// <summary>
	/// Axis-aligned rectangle paths are drawn as rectangles, which keeps them recordable; other
	/// paths go to the target unchanged.
	/// </summary>
	public override void DrawPath(Brush3 brush, Pen pen, PathGeometry path) {
		ClipRegion rectangle;
		if (TryGetRectangle(path, out rectangle)) {
			GetTarget().DrawRectangle(brush, pen, rectangle);
			return;
		}
		GetTarget().DrawPath(brush, pen, path);
	}

	private protected override void DrawPathCore(Brush3 brush, Pen pen, PathGeometry path) {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Glyph runs are drawn only after all recorded levels are flushed, so earlier queued drawing
	/// stays below them.
	/// </summary>
	public override void DrawGlyphRun(GlyphRun3 glyphRun, Vector2 origin) {
		FlushPending();
		GetTarget().DrawGlyphRun(glyphRun, origin);
	}

	public override void DrawGlyphRun(GlyphRun3 glyphRun, Matrix3x2 transform, Pen pen) {
		FlushPending();
		GetTarget().DrawGlyphRun(glyphRun, transform, pen);
	}

	public override void DrawImage(ImageSource image, ClipRegion rectangle) {
		FlushPending();
		GetTarget().DrawImage(image, rectangle);
	}

	public override void DrawRoundedRectangle(Brush3 brush, Pen pen, ClipRegion rectangle, double radiusX, double radiusY, double offsetX, double offsetY) {
		GetTarget().DrawRoundedRectangle(brush, pen, rectangle, radiusX, radiusY, offsetX, offsetY);
	}

	public override void Push() {
		if (replaying) {
			GetTarget().Push();
			return;
		}
		// Outside replay, Push draws nothing on the target; it opens a new recording level with an
		// empty clip.
		clipStack.Push2(new RecordingContext(this));
	}

	public override void Pop() {
		if (replaying) {
			GetTarget().Pop();
			return;
		}
		// Levels already emptied by FlushPending were pushed on the target for real, so they are
		// popped there once no recording level pushed after them is left.
		if (flushedDepth > 0 && clipStack.IsEmpty()) {
			flushedDepth--;
			GetTarget().Pop();
			return;
		}
		ClipEntry entry = Current;
		clipStack.Pop2();
		FlushEntry(entry);
	}

	/// <summary>
	/// Replays one popped level onto the next target down. A real Push and clip are added only when
	/// the stored clip is non-empty and fails to contain finite, non-empty recorded bounds; a
	/// non-identity recording transform forces a Push too. A level that recorded nothing is
	/// dropped.
	/// </summary>
	private void FlushEntry(ClipEntry entry) {
		RecordingContext recording = (entry != null ? entry.Target : null) as RecordingContext;
		if (recording == null || recording.GetActions().Count == 0) {
			return;
		}
		DrawingContext2 target = GetTarget();
		replaying = true;
		ClipRegion clip = entry.Clip;
		ClipRegion recordedBounds = recording.GetBounds();
		bool needsClip = !clip.IsEmpty() && !recordedBounds.IsEmpty() && !recordedBounds.IsInfinite() && !clip.Contains(recordedBounds);
		bool needsPush = needsClip || !recording.GetTransform().IsIdentity;
		if (needsPush) {
			target.Push();
		}
		if (needsClip) {
			target.IntersectClip(clip);
		}
		// When the target is itself a recording, the actions are moved into its queue and its
		// extent grows by these bounds, so the clip test can run again when that level pops.
		RecordingContext outerRecording = target as RecordingContext;
		if (outerRecording != null) {
			outerRecording.GetExtent().Union(recording.GetBounds(), true, true);
			while (recording.GetActions().Count > 0) {
				outerRecording.GetActions().Enqueue(recording.GetActions().Dequeue());
			}
		} else {
			while (recording.GetActions().Count > 0) {
				recording.GetActions().Dequeue().Invoke();
			}
		}
		if (needsPush) {
			target.Pop();
		}
		replaying = false;
	}

	/// <summary>
	/// Flushes every open recording level, innermost first. Each level is popped, a real Push and
	/// its clip are issued on the next target down, and its actions are invoked. Those Pushes are
	/// left open and counted in flushedDepth for the Pop calls that follow.
	/// </summary>
	private void FlushPending() {
		ClipEntry entry = Current;
		while (true) {
			RecordingContext recording = (entry != null ? entry.Target : null) as RecordingContext;
			if (recording == null) {
				return;
			}
			clipStack.Pop2();
			flushedDepth++;
			DrawingContext2 target = GetTarget();
			replaying = true;
			ClipRegion clip = entry.Clip;
			target.Push();
			if (!clip.IsEmpty()) {
				target.IntersectClip(clip);
			}
			while (recording.GetActions().Count > 0) {
				recording.GetActions().Dequeue().Invoke();
			}
			entry = Current;
			replaying = false;
		}
	}

	/// <summary>
	/// Identity transforms are skipped, so they never reach the target.
	/// </summary>
	public override void PrependTransform(Matrix3x2 transform) {
		if (!transform.IsIdentity) {
			GetTarget().PrependTransform(transform);
		}
	}

	/// <summary>
	/// While a level is recording, the rectangle is stored on that level's entry rather than
	/// applied, and a later call replaces the stored value. It takes effect only if FlushEntry
	/// finds the drawing overflows it.
	/// </summary>
	public override void IntersectClip(ClipRegion clip) {
		if (Current == null || replaying) {
			GetTarget().IntersectClip(clip);
			return;
		}
		Current.Clip = clip;
	}

	/// <summary>
	/// Rectangle-shaped paths become stored rectangle clips. Any other clip path needs a real clip,
	/// so the pending levels are flushed first.
	/// </summary>
	public override void IntersectClip(PathGeometry path) {
		ClipRegion rectangle;
		if (TryGetRectangle(path, out rectangle)) {
			IntersectClip(rectangle);
			return;
		}
		FlushPending();
		GetTarget().IntersectClip(path);
	}

	public override void IntersectClip(IEnumerable<ValueTuple<GlyphRun3, Matrix3x2>> glyphRuns) {
		FlushPending();
		GetTarget().IntersectClip(glyphRuns);
	}

	public override void BeginHyperlink(string address, bool isExternal, int page, string tooltip) {
		GetTarget().BeginHyperlink(address, isExternal, page, tooltip);
	}

	public override void EndHyperlink(ClipRegion area) {
		GetTarget().EndHyperlink(area);
	}

	public override bool IsSignatureAnnotation(object value) {
		return inner.IsSignatureAnnotation(value);
	}

	public override DrawingContext2 CreateSignatureDrawingContext(ClipRegion area) {
		return inner.CreateSignatureDrawingContext(area);
	}

	public override object SignatureDetached {
		get {
			return inner.SignatureDetached;
		}
	}

	public override bool CreateBookmarksUsingHeadings {
		get {
			return inner.CreateBookmarksUsingHeadings;
		}
	}

	public override bool CreateBookmarksUsingBookmarks {
		get {
			return inner.CreateBookmarksUsingBookmarks;
		}
	}

	public override void AddBookmark(int level, string title) {
		GetTarget().AddBookmark(level, title);
	}

	public override ImageSource GetImageSource(object value) {
		return inner.GetImageSource(value);
	}

	protected override DrawingContext2 CreateImageSourceCore(object value, ImageSize size, out ImageSource image) {
		return inner.CreateImageSource(value, size, out image);
	}

	public override void WriteComment(string comment) {
		GetTarget().WriteComment(comment);
	}

	public override bool IsTagged() {
		return inner.IsTagged();
	}

	/// <summary>
	/// Recognises an axis-aligned rectangle: a figure start plus three lines for a closed figure,
	/// or four lines ending on the start for an open one, with points taken after the path
	/// transform. For start (0,0), lines to (10,0), (10,5) and (0,5), the result is left 0, top 0,
	/// width 10, height 5.
	/// </summary>
	private bool TryGetRectangle(PathGeometry path, out ClipRegion rectangle) {
		rectangle = ClipRegion.Empty;
		int segmentCount = path.GetSegmentCount();
		if (segmentCount != 4 && segmentCount != 5) {
			return false;
		}
		Matrix3x2 transform = path.GetTransform();
		PathGeometry.PathSegmentEnumerator segments = path.GetSegments();

		if (!segments.MoveNext()) {
			return false;
		}
		PathGeometry.PathSegment segment = segments.Current;
		if (segment.GetKind() != PathGeometry.SegmentKind.Figure) {
			return false;
		}
		PathGeometry.FigureSegment figure = (PathGeometry.FigureSegment)segment;
		Vector2 point = figure.GetStartPoint();
		Vector2 first = MatrixOps.Transform(in transform, in point);

		if (!segments.MoveNext()) {
			return false;
		}
		segment = segments.Current;
		if (segment.GetKind() != PathGeometry.SegmentKind.Line) {
			return false;
		}
		PathGeometry.LineSegment line = (PathGeometry.LineSegment)segment;
		point = line.GetPoint();
		Vector2 second = MatrixOps.Transform(in transform, in point);
		// Exactly one coordinate must change on the first edge. A repeated point changes neither
		// and a diagonal changes both; both cases are rejected.
		bool horizontalFirst = first.X != second.X;
		bool verticalFirst = first.Y != second.Y;
		if (horizontalFirst == verticalFirst) {
			return false;
		}

		if (!segments.MoveNext()) {
			return false;
		}
		segment = segments.Current;
		if (segment.GetKind() != PathGeometry.SegmentKind.Line) {
			return false;
		}
		line = (PathGeometry.LineSegment)segment;
		point = line.GetPoint();
		Vector2 third = MatrixOps.Transform(in transform, in point);
		// Each later edge must turn at a right angle: the second edge keeps the coordinate the
		// first edge changed and changes the other one, and the fourth point returns to the
		// start's coordinate.
		if (horizontalFirst) {
			if (second.X != third.X || second.Y == third.Y) {
				return false;
			}
		} else if (second.Y != third.Y || second.X == third.X) {
			return false;
		}

		if (!segments.MoveNext()) {
			return false;
		}
		segment = segments.Current;
		if (segment.GetKind() != PathGeometry.SegmentKind.Line) {
			return false;
		}
		line = (PathGeometry.LineSegment)segment;
		point = line.GetPoint();
		Vector2 fourth = MatrixOps.Transform(in transform, in point);
		if (horizontalFirst) {
			if (third.Y != fourth.Y || first.X != fourth.X) {
				return false;
			}
		} else if (third.X != fourth.X || first.Y != fourth.Y) {
			return false;
		}

		// A closed figure must end after three lines. An open one needs a fourth line landing
		// exactly on the start point.
		if (figure.IsClosed()) {
			if (segments.MoveNext()) {
				return false;
			}
		} else {
			if (!segments.MoveNext()) {
				return false;
			}
			segment = segments.Current;
			if (segment.GetKind() != PathGeometry.SegmentKind.Line) {
				return false;
			}
			line = (PathGeometry.LineSegment)segment;
			point = line.GetPoint();
			Vector2 closing = MatrixOps.Transform(in transform, in point);
			if (first != closing) {
				return false;
			}
		}

		// Opposite corners first and third fix the rectangle whichever way the path runs.
		float left = Math.Min(first.X, third.X);
		float top = Math.Min(first.Y, third.Y);
		float right = Math.Max(first.X, third.X);
		float bottom = Math.Max(first.Y, third.Y);
		rectangle = new ClipRegion(left, top, right - left, bottom - top);
		return true;
	}

	private sealed class ClipStack {
		private readonly Stack<ClipEntry> entries = new Stack<ClipEntry>();

		public ClipStack() {
		}

		public bool IsEmpty() {
			return entries.Count == 0;
		}

		public ClipEntry Peek() {
			return entries.Peek();
		}

		/// <summary>
		/// Each level starts with an empty clip.
		/// </summary>
		public void Push2(DrawingContext2 target) {
			entries.Push(new ClipEntry(target));
		}

		/// <summary>
		/// Popping an empty stack throws instead of failing silently.
		/// </summary>
		public void Pop2() {
			if (IsEmpty()) {
				throw new InvalidOperationException(StringTable.GetLabel(-535621946));
			}
			entries.Pop();
		}
	}

	private sealed class ClipEntry {
		public DrawingContext2 Target;
		public ClipRegion Clip = ClipRegion.Empty;

		public ClipEntry(DrawingContext2 target) {
			Target = target;
		}
	}
}

internal sealed class ValueConverter6 : Converter2 {
	public ValueConverter6() {
	}

	public static readonly ValueConverter6 Instance = new ValueConverter6();

	/// <summary>
	/// Returns the source width and gives the height through the out parameter.
	/// </summary>
	public int GetDimensions(ValueSource source, out int height) {
		height = source.GetHeight();
		return source.GetWidth();
	}

	/// <summary>
	/// Both distances use the same font scale: x 10, y 4 and scale 0.5 give 5, with 2 out.
	/// </summary>
	public double ScaleDistances(FontHandle font, int x, int y, out double scaledY) {
		scaledY = y * font.GetScale();
		return x * font.GetScale();
	}
}

internal sealed class PaletteFilter : BitmapFilter {
	private readonly PaletteEntry background;
	private readonly PaletteEntry[] palette;
	private bool hasUnmappedPixels;

	/// <summary>
	/// A palette entry's alpha comes from the alphas array when it has an entry at that index, and
	/// from the color itself otherwise. Colors and a background that give no ARGB values leave
	/// their entries at default.
	/// </summary>
	public PaletteFilter(Brush3[] colors, byte[] alphas, Brush3 backgroundColor) {
		byte alpha, red, green, blue;
		if (backgroundColor.TryGetArgb(out alpha, out red, out green, out blue)) {
			background = new PaletteEntry(red, green, blue, alpha);
		}
		palette = new PaletteEntry[colors.Length];
		for (int index = 0; index < colors.Length; index++) {
			if (colors[index].TryGetArgb(out alpha, out red, out green, out blue)) {
				palette[index] = new PaletteEntry(red, green, blue, index < alphas.Length ? alphas[index] : alpha);
			}
		}
	}

	public bool HasUnmappedPixels() {
		return hasUnmappedPixels;
	}

	public Brush3[] ToColors() {
		Brush3[] colors = new Brush3[palette.Length];
		for (int index = 0; index < colors.Length; index++) {
			PaletteEntry entry = palette[index];
			colors[index] = new Brush3(entry.Alpha, entry.Red, entry.Green, entry.Blue);
		}
		return colors;
	}

	/// <summary>
	/// Reads one palette-index byte per pixel and writes one mask bit. A fully transparent entry or
	/// an index past the palette sets 1 and records unmapped pixels; an opaque entry sets 0.
	/// </summary>
	public override void ProcessPixels(byte[] data, int offset, int width, int height) {
		int position = offset;
		BitCursor mask = new BitCursor(data, offset, 7);
		for (int row = 0; row < height; row++) {
			for (int column = 0; column < width; column++) {
				int colorIndex = data[position];
				if (colorIndex < palette.Length) {
					PaletteEntry entry = palette[colorIndex];
					if (entry.Alpha == 0) {
						mask.SetBit(1);
						hasUnmappedPixels = true;
					} else {
						mask.SetBit(0);
						// A partly transparent entry is replaced in the palette by its blend over
						// the background, so ToColors returns the blended colors.
						if (entry.Alpha < 255) {
							palette[colorIndex] = entry.BlendOver(background);
						}
					}
				} else {
					mask.SetBit(1);
					hasUnmappedPixels = true;
				}
				position++;
				mask.MoveForward();
			}
			// Called once at the end of each row, after all its pixel bits.
			mask.WriteBits(1);
		}
	}
}

/// <summary>
/// Gives typed access to an element's content and container: the sealed core overrides cast the
/// untyped values to the generic types and forward to the typed members. A value of the wrong type
/// makes these casts throw InvalidCastException.
/// </summary>
internal abstract class ContainerElement<TContent, TContainer, TCapability> : ElementBase
	where TContent : ContentGeometry
	where TContainer : ChartNodeBase<TContent, TCapability>
	where TCapability : CapabilityBase, new() {
	private TContent content;
	private TContainer container;

	public abstract void Render(EditorContext context, TCapability capability);

	protected ContainerElement() {
	}

	public TContent GetContent() {
		return content;
	}

	private void SetContent(TContent value) {
		content = value;
	}

	public TContainer GetContainer() {
		return container;
	}

	protected void SetContainer(TContainer value) {
		container = value;
	}

	protected sealed override ContentGeometry GetContentCore() {
		return GetContent();
	}

	protected sealed override void SetContentCore(ContentGeometry value) {
		SetContent((TContent)value);
	}

	protected sealed override Shape GetContainerCore() {
		// The cast goes through object because the compiler cannot prove that TContainer converts
		// to Shape.
		return (Shape)(object)GetContainer();
	}

	protected sealed override void SetContainerCore(Shape value) {
		// The container is stored first because the content is read from it; setting a container
		// always replaces the content as well.
		SetContainer((TContainer)(object)value);
		SetContent(GetContainer().GetContent());
	}

	protected sealed override void RenderCore(EditorContext context, CapabilityBase capability) {
		// The capability must be a TCapability, or the cast throws before Render runs.
		Render(context, (TCapability)capability);
	}
}
