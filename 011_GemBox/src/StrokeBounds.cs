/// <summary>
/// Provides a group of primitive stroke helper methods that are used to convert bounds path to calculated bounds.
/// </summary>
internal static class StrokeBounds
{
    /// <summary>
    /// Returns bounds for a specified path data and stroke attributes.
    /// </summary>
    /// <param name="pathData">The path data that defines the visual bounds.</param>
    /// <param name="close">The value that indicates whether to close the path.</param>
    /// <param name="stroke">The stroke which with the path is rendered.</param>
    /// <param name="strokeMiterLimit">The miter limit of the stroke.</param>
    /// <param name="strokeFlatness">The stroke flatness.</param>
    /// <param name="shouldInterpolateMidpoint">The value indicating whether the stroke line cap should be rendered by interpolating at the midpoint of the line at endpoint.</param>
    /// <returns>Calculated bounds of the path.</returns>
    public static Bounds3 ComputeStrokeBounds(
        Geometry2 pathData,
        bool close,
        in Bounds stroke,
        double strokeMiterLimit,
        int strokeFlatness,
        bool shouldInterpolateMidpoint)
    {
        // Use a builder that converts the data to flattened line segments.
        var builder = new StrokeBounds.StrokeBoundsBuilder(strokeMiterLimit);

        // Bounds are calculated from estimated outline in case of stroke.
        var outliner = new izg(
            stroke.aegv(), 0.0, false, false);
        // The flatness sets the decimal precision, so points are scaled by ten to that power, for
        // example flatness 2 scales by 100.
        inc.buxx(strokeFlatness);
        var precision = System.Math.Pow(10.0, (double)strokeFlatness);
        var lineJoin = ToOutlineJoin(stroke.aegu());

        // Starts out empty, so the stroke bounds replace it when there are no outline points.
        BoundingBox2 outlineBounds = new BoundingBox2(false);
        builder.GetStrokeOutlines(pathData, close, out var outlinePoints, out var strokePoints);

        // Render path.
        var polygons = new fyh(0);
        if (outlinePoints != null)
        {
            outliner.bxpf(huc.bqcf(outlinePoints, precision), lineJoin,
                shouldInterpolateMidpoint ? LineJoinType.Butt : LineJoinType.Round);

            outliner.bxph(stroke.aegq() / 2 * precision, polygons);
            polygons = huc.bqdg(polygons, 0.025, false);
            outlineBounds = huc.bqcq(polygons);
        }

        // Render stroke.
        if (strokePoints != null)
        {
            outliner.bxpd();
            outliner.bxpf(huc.bqcf(strokePoints, precision), lineJoin, ToOutlineCap(stroke.aegt()));

            // Stroked figures use the full scaled pen width.
            outliner.bxph(stroke.aegq() * precision, polygons);

            // Tiny polygons are dropped first, so the bounds are only merged when something
            // remains.
            polygons = huc.bqdg(polygons, 0.025, false);
            if (polygons.Count > 0)
            {
                var strokeBounds = huc.bqcq(polygons);
                if (outlineBounds.IsEmpty())
                    outlineBounds = strokeBounds;
                else
                {
                    outlineBounds.MinX = System.Math.Min(
                        outlineBounds.MinX,
                        strokeBounds.MinX);

                    outlineBounds.MinY = System.Math.Min(
                        outlineBounds.MinY,
                        strokeBounds.MinY);

                    outlineBounds.MaxX = System.Math.Max(
                        outlineBounds.MaxX,
                        strokeBounds.MaxX);

                    outlineBounds.MaxY = System.Math.Max(
                        outlineBounds.MaxY,
                        strokeBounds.MaxY);
                }
            }

        }

        // Undoes the precision scaling, so the result is back in path units.
        var scale = 1 / precision;

        return new Bounds3(
            outlineBounds.MinX * scale,
            outlineBounds.MinY * scale,
            outlineBounds.Width() * scale,
            outlineBounds.Height() * scale);
    }

    /// <summary>
    /// Converts the interim <see cref="LineJoin"/> value to <see cref="ebl"/> value.
    /// </summary>
    /// <param name="lineJoin">The line join.</param>
    /// <returns>The converted line join.</returns>
    private static ebl ToOutlineJoin(
        LineJoin lineJoin)
    {
        switch (lineJoin)
        {
            case LineJoin.Miter:
                return ebl.Miter;
            case LineJoin.Round:
                return ebl.Round;
            case LineJoin.Bevel:
                return ebl.Bevel;
            default:
                // Unknown joins fall back to miter.
                return ebl.Miter;
        }
    }

    /// <summary>
    /// Converts the interim <see cref="LineCap"/> value to
    /// <see cref="LineJoinType"/> value.
    /// </summary>
    /// <param name="lineCap">The line cap.</param>
    /// <returns>The converted line cap.</returns>
    private static LineJoinType ToOutlineCap(
        LineCap lineCap)
    {
        switch (lineCap)
        {
            case LineCap.Flat:
                return LineJoinType.Butt;
            case LineCap.Round:
                return LineJoinType.Round;
            case LineCap.Square:
                return LineJoinType.Square;
            default:
                // Unknown caps fall back to butt.
                return LineJoinType.Butt;
        }
    }

    /// <summary>
    /// Client like build method which converts to primitive stroke.
    /// </summary>
    private sealed class StrokeBoundsBuilder : Geometry2.efu
    {
        private PathSegmentList figures;
        private bool closeFigures;
        private bool forceClose;
        private SegmentList currentFigure;

        private System.Numerics.Vector2 startPoint;

        public StrokeBoundsBuilder(double miterLimit)
            : base(miterLimit)
        {
        }

        /// <summary>
        /// Initializes the builder for a new path.
        /// </summary>
        /// <param name="pathData">The path data that defines the visual bounds.</param>
        /// <param name="close">Value indicating whether path should be forced to open or closed state.</param>
        /// <param name="hasStroke">Value indicating whether the path has a stroke.</param>
        /// <returns>The <see cref="Geometry2.GeometrySink"/> instance being built.</returns>
        private Geometry2.GeometrySink BeginPath(
            Geometry2 pathData,
            bool close,
            bool hasStroke)
        {
            this.figures = new PathSegmentList(0);

            this.closeFigures = hasStroke;
            this.currentFigure = null;
            this.forceClose = false;

            // Closing forces the figures through the path's closed form.
            if (close)
            {
                return this.asfo(pathData.asbt());
            }
            else
            {
                return this;
            }
        }

        private PathSegmentList EndPath()
        {
            // A figure opened with force-close is completed by repeating its first point, but only
            // on the stroke pass.
            if (this.forceClose)
            {
                if (this.closeFigures)
                {
                    this.currentFigure.Add(this.currentFigure[0]);
                }
            }

            this.forceClose = false;

            this.currentFigure = null;

            return this.figures;
        }

        /// <summary>
        /// Converts provided path data to segmented path of points where outline points and
        /// stroke points are split.
        /// </summary>
        /// <param name="pathData">The path data.</param>
        /// <param name="close">Value indicating whether path should be forced to open or closed state.</param>
        /// <param name="outlinePoints">Outputs render-ready outline points.</param>
        /// <param name="strokePoints">Output render-ready stroke points.</param>
        public void GetStrokeOutlines(
            Geometry2 pathData,
            bool close,
            out PathSegmentList outlinePoints,
            out PathSegmentList strokePoints)
        {
            outlinePoints = null;
            strokePoints = null;

            pathData.ascr(out var isFilled, out var isStroked);
            // A known fill is flattened directly, while an unknown fill goes through the
            // alternative flattening call.
            if (isFilled.GetValueOrDefault())
            {
                this.BeginPath(pathData, close, hasStroke: false).asfy(pathData);

                outlinePoints = this.EndPath();
            }
            else if (isFilled == null)
            {
                this.BeginPath(pathData, close, hasStroke: false).asgc(pathData);

                outlinePoints = this.EndPath();
            }

            if (isStroked.GetValueOrDefault())
            {
                // A filled path that is also stroked gets no separate stroke pass.
                if (!isFilled.GetValueOrDefault())
                {
                    this.BeginPath(pathData, close, hasStroke: true).asfy(pathData);

                    strokePoints = this.EndPath();
                }
            }
            else if (isStroked == null)
            {
                this.BeginPath(pathData, close, hasStroke: true).asgd(pathData);

                strokePoints = this.EndPath();
            }
        }

        /// <summary>
        /// Moves the pen to the specified point and
        /// optionally draws a line from the current position.
        /// </summary>
        /// <param name="location">Point in path coordinates to move to.</param>
        /// <param name="drawLine">true to draw a line; false to simply move the current point.</param>
        /// <param name="forceClose">true to force closed even when drawing a line; false to
        /// make open.</param>
        /// <returns>The <see cref="Geometry2.GeometrySink"/> instance being built.</returns>
        public override Geometry2.GeometrySink MoveTo(
            System.Numerics.Vector2 location,
            bool drawLine = true,
            bool forceClose = false)
        {
            this.startPoint = location;
            this.ashl = location;
            // Finishes the previous force-closed figure before starting a new one.
            if (this.forceClose)
            {
                if (this.closeFigures)
                {
                    this.currentFigure.Add(this.currentFigure[0]);
                }
            }
            this.forceClose = forceClose;

            var outline = this.figures;

            var builder = this;

            SegmentList figure = new SegmentList(0);
            figure.Add(new PathPoint((double)location.X, (double)location.Y,
                (long)0));
            var addedFigure = figure;
            builder.currentFigure = figure;
            outline.Add(addedFigure);
            return this;
        }

        /// <summary>
        /// Closes the current figure.
        /// </summary>
        /// <returns>The <see cref="Geometry2.GeometrySink"/> instance being built.</returns>
        public override Geometry2.GeometrySink FinishFigure()
        {
            this.ashl = this.startPoint;
            this.startPoint = default;

            // close the figure by repeating its first point
            if (this.closeFigures)
            {
                // Assumes that a figure is open and has at least one point.
                this.currentFigure.Add(this.currentFigure[0]);
            }

            // set forceclose to false for next curves
            this.forceClose = false;
            this.currentFigure = null;

            return this;
        }

        /// <summary>
        /// Draws a line from the current position to the specified point.
        /// </summary>
        /// <param name="pt">Point in path coordinates to draw a line to.</param>
        /// <param name="drawLine">true to include the line; false to only process the implicit delta
        /// points for the next geometry rendering.</param>
        /// <param name="forceClose">true to force the line closed; false to only process the
        /// outline for all lines for path pen drawing.</param>
        /// <returns>The <see cref="Geometry2.GeometrySink"/> instance being built.</returns>
        public override Geometry2.GeometrySink LineTo(
            System.Numerics.Vector2 pt,
            bool drawLine = true,
            bool forceClose = false)
        {
            // Both parameters are ignored, and every call appends a point.
            this.ashl = pt;
            this.currentFigure.Add(new PathPoint((double)pt.X, (double)pt.Y,
                (long)0));
            return this;
        }
    }
}
