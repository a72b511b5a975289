/**
  * <summary>
  * Calculate limited shape bounding box.
  * </summary>
  */
internal static class StrokeBoundsCalculator {
    /// <summary>
    /// Receives path figures as MoveTo, LineTo and Close calls and records each figure as a
    /// PointList in figures; tolerance goes to the base FlatteningSink.
    /// </summary>
    private sealed class BoundsSink : PathGeometry.FlatteningSink {
        private RecordList figures;
        private bool closeFigures;
        /// <summary>
        /// Set when the current figure was opened as closed; it takes effect when the next figure
        /// starts or at End, and only if closeFigures is on.
        /// </summary>
        private bool pendingClose;
        private PointList currentFigure;
        private System.Numerics.Vector2 figureStart;

        public BoundsSink(double tolerance) : base(tolerance) {}

        /// <summary>
        /// Resets all per-pass state, so one sink serves first the fill pass and then the stroke
        /// pass. With mergeFigures, the base BeginMergedFigure starts at the path's start point,
        /// and its returned sink receives the segments.
        /// </summary>
        private PathGeometry.PathGeometrySink Begin(PathGeometry path, bool mergeFigures, bool close) {
            figures = new RecordList(0);
            closeFigures = close;
            currentFigure = null;
            pendingClose = false;
            if (mergeFigures) {
                return BeginMergedFigure(path.GetStartPoint());
            }
            return this;
        }

        /// <summary>
        /// Finishes a pass: a figure still pending close gets its first point appended, and the
        /// collected list is then handed over.
        /// </summary>
        private RecordList End() {
            if (pendingClose && closeFigures) {
                currentFigure.Add(currentFigure[0]);
            }
            pendingClose = false;
            currentFigure = null;
            return figures;
        }

        /// <summary>
        /// Fill and stroke are tri-state: true takes all segments, null takes only the filled or
        /// stroked ones, and false skips that pass. When both are true, strokeFigures stays null
        /// and only the fill pass runs.
        /// </summary>
        public void Build(PathGeometry path, bool mergeFigures, out RecordList fillFigures, out RecordList strokeFigures) {
            fillFigures = null;
            strokeFigures = null;
            System.Nullable<bool> fill, stroke;
            path.GetPaintModes(out fill, out stroke);
            if (fill.GetValueOrDefault()) {
                Begin(path, mergeFigures, false).AddAll(path);
                fillFigures = End();
            } else if (!fill.HasValue) {
                Begin(path, mergeFigures, false).AddFilled(path);
                fillFigures = End();
            }
            if (stroke.GetValueOrDefault()) {
                if (!fill.GetValueOrDefault()) {
                    Begin(path, mergeFigures, true).AddAll(path);
                    strokeFigures = End();
                    return;
                }
            } else if (!stroke.HasValue) {
                Begin(path, mergeFigures, true).AddStroked(path);
                strokeFigures = End();
            }
        }

        /// <summary>
        /// Starting a figure first closes the previous one if it was marked closed, then opens a
        /// new list holding just this point.
        /// </summary>
        public override PathGeometry.PathGeometrySink MoveTo(System.Numerics.Vector2 point, bool isFilled = true, bool isClosed = false) {
            figureStart = point;
            CurrentPoint = point;
            if (pendingClose && closeFigures) {
                currentFigure.Add(currentFigure[0]);
            }
            pendingClose = isClosed;
            RecordList list = figures;
            StrokeBoundsCalculator.BoundsSink sink = this;
            PointList points = new PointList(0) {new PointD((double)point.X, (double)point.Y, 0L)};
            PointList figure = points;
            sink.currentFigure = points;
            list.Add(figure);
            return this;
        }

        /// <summary>
        /// Closing returns the current point to the figure's start and, in stroke passes, repeats
        /// the first point so the last segment runs back to the start. The figure then ends, so a
        /// further LineTo needs a MoveTo first.
        /// </summary>
        public override PathGeometry.PathGeometrySink Close() {
            CurrentPoint = figureStart;
            figureStart = default(System.Numerics.Vector2);
            if (closeFigures) {
                currentFigure.Add(currentFigure[0]);
            }
            pendingClose = false;
            currentFigure = null;
            return this;
        }

        public override PathGeometry.PathGeometrySink LineTo(System.Numerics.Vector2 point, bool isStroked = true, bool isSmoothJoin = false) {
            CurrentPoint = point;
            currentFigure.Add(new PointD((double)point.X, (double)point.Y, 0L));
            return this;
        }
    }

    /**
      * <summary>
      * Calculates path data logical bounding box for the specified pen.
      * </summary>
      */
    public static ClipRegion ComputeBounds(PathGeometry path, bool mergeFigures, in Pen pen, double tolerance, int precision, bool includeFillArea) {
        StrokeBoundsCalculator.BoundsSink sink = new StrokeBoundsCalculator.BoundsSink(tolerance);
        double scale;
        PolygonSet polygons;
        RingContext bounds;
        StrokeOutliner outliner = new StrokeOutliner(pen.GetMiterLimit(), 0d, false, false);
        Precision.Validate(precision);
        // Coordinates are scaled by 10 to the power of precision before outlining and scaled back
        // at the end, so precision 2 gives a scale of 100.
        scale = System.Math.Pow(10d, (double)precision);
        RingContext strokeBounds;
        LineJoinStyle joinStyle = ToJoinStyle(pen.GetLineJoin());
        bounds = new RingContext(false);
        RecordList fillFigures;
        RecordList strokeFigures;
        sink.Build(path, mergeFigures, out fillFigures, out strokeFigures);
        polygons = new PolygonSet(0);
        if (fillFigures != null) {
            // Fill figures are outlined at half the pen thickness, capped as polygons when
            // includeFillArea is set and as joined paths otherwise, and their simplified outline
            // gives the first bounds.
            outliner.AddPaths(RingHasher.ScalePaths(fillFigures, scale), joinStyle, includeFillArea ? LineCap.Polygon : LineCap.Joined);
            outliner.Execute(pen.GetThickness() / 2d * scale, polygons);
            polygons = RingHasher.SimplifyPolygons(polygons, 0.025, false);
            bounds = RingHasher.GetBounds(polygons);
        }
        if (strokeFigures != null) {
            // Clearing keeps the fill paths from being outlined again; stroke figures then use the
            // pen's own cap and the full thickness as offset.
            outliner.Clear();
            outliner.AddPaths(RingHasher.ScalePaths(strokeFigures, scale), joinStyle, ToLineCap(pen.GetLineCap()));
            outliner.Execute(pen.GetThickness() * scale, polygons);
            polygons = RingHasher.SimplifyPolygons(polygons, 0.025, false);
            if (polygons.Count > 0) {
                strokeBounds = RingHasher.GetBounds(polygons);
                // Stroke bounds replace the bounds when the fill gave nothing; otherwise the two
                // are merged by taking the outer minimum and maximum on each axis.
                if (bounds.IsEmpty()) {
                    bounds = strokeBounds;
                } else {
                    bounds.MinX = System.Math.Min(bounds.MinX, strokeBounds.MinX);
                    bounds.MinY = System.Math.Min(bounds.MinY, strokeBounds.MinY);
                    bounds.MaxX = System.Math.Max(bounds.MaxX, strokeBounds.MaxX);
                    bounds.MaxY = System.Math.Max(bounds.MaxY, strokeBounds.MaxY);
                }
            }
        }
        // Undoes the scaling: with precision 2, a scaled MinX of 1234 becomes 12.34 and a scaled
        // width of 500 becomes 5.
        scale = 1d / scale;
        return new ClipRegion(bounds.MinX * scale, bounds.MinY * scale, bounds.GetWidth() * scale, bounds.GetHeight() * scale);
    }

    /// <summary>
    /// Maps the pen join, and any other value falls back to Miter.
    /// </summary>
    private static LineJoinStyle ToJoinStyle(LineJoin join) {
        switch (join) {
        case LineJoin.Miter:
            return LineJoinStyle.Miter;
        case LineJoin.Round:
            return LineJoinStyle.Round;
        case LineJoin.Bevel:
            return LineJoinStyle.Bevel;
        default:
            return LineJoinStyle.Miter;
        }
    }

    /// <summary>
    /// Maps the pen cap, with Flat becoming Butt, and any other value also falls back to Butt.
    /// </summary>
    private static LineCap ToLineCap(LineCap3 cap) {
        switch (cap) {
        case LineCap3.Flat:
            return LineCap.Butt;
        case LineCap3.Round:
            return LineCap.Round;
        case LineCap3.Square:
            return LineCap.Square;
        default:
            return LineCap.Butt;
        }
    }
}
