/*
 * Computes the bounding rectangle of a path's painted area. The nested builder first turns the
 * path into point lists: one set for filled regions and one for stroked outlines. Those lists are
 * scaled up by a power of ten and passed through StrokeGeometry to get a box for each set. The
 * fill and stroke boxes are then joined, and the result is scaled back down to path units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal static class StrokeBoundsCalculator
{
    /// <summary>
    /// The precision is the number of decimal digits kept. For example, precision 2 gives a scale
    /// of 100, so a coordinate of 1.234 is handled as 123.4 and then divided by 100 at the end.
    /// </summary>
    public static PreciseRect ComputeStrokeBounds(PathGeometry4 path, bool applyTransform, in Stroke stroke, double tolerance, int precision, bool closedFill)
    {
        var builder = new StrokePathBuilder(tolerance);
        double scale;
        DashPattern2 outline;
        Brush5 bounds;
        var options = new StrokeOptions(stroke.GetMiterLimit(), 0d, false, false);
        GeometryUtils.CheckRange(precision);
        scale = Math.Pow(10, precision);
        Brush5 strokeBounds;
        LineJoinStyle join = ToLineJoinStyle(stroke.GetJoin());
        bounds = new Brush5(false);
        TextLineList fillContours, strokeContours;
        // Either output may stay null, and then its block below is skipped and adds nothing to the
        // bounds.
        builder.EmitContours(path, applyTransform, out fillContours, out strokeContours);
        outline = new DashPattern2(0);
        if (fillContours != null)
        {
            // Fill contours use half the stroke thickness, and closedFill chooses between the two
            // closed styles.
            options.aqsv(StrokeGeometry.aqxc(fillContours, scale), join, closedFill ? StrokeStyle4.ClosedPolygon : StrokeStyle4.ClosedLine);
            options.aqsx(stroke.GetThickness() / 2d * scale, outline);
            outline = StrokeGeometry.aqyd(outline, 0.025, false);
            // This result is kept even when the outline is empty, unlike the stroke branch, which
            // checks Count first.
            bounds = StrokeGeometry.aqxn(outline);
        }
        if (strokeContours != null)
        {
            // aqst is called before the second aqsv, so the stroke pass follows the fill pass on
            // the same options object.
            options.aqst();
            options.aqsv(StrokeGeometry.aqxc(strokeContours, scale), join, ToStrokeStyle(stroke.GetCap()));
            // Stroke contours use the full thickness, and the cap style comes from the stroke.
            options.aqsx(stroke.GetThickness() * scale, outline);
            outline = StrokeGeometry.aqyd(outline, 0.025, false);
            if (outline.Count > 0)
            {
                strokeBounds = StrokeGeometry.aqxn(outline);
                // If no fill box was produced, the stroke box is used as it is. Otherwise the two
                // boxes are joined one component at a time. For example, fill X 0..10 and stroke X
                // -2..8 give X -2..10.
                if (bounds.IsEmpty())
                    bounds = strokeBounds;
                else
                {
                    bounds.MinX = Math.Min(bounds.MinX, strokeBounds.MinX);
                    bounds.MinY = Math.Min(bounds.MinY, strokeBounds.MinY);
                    bounds.MaxX = Math.Max(bounds.MaxX, strokeBounds.MaxX);
                    bounds.MaxY = Math.Max(bounds.MaxY, strokeBounds.MaxY);
                }
            }
        }
        // Inverting the scale makes the multiplications below undo the scale-up. For example, MinX
        // 150 at scale 100 becomes 1.5.
        scale = 1.0 / scale;
        return new PreciseRect(bounds.MinX * scale, bounds.MinY * scale, bounds.Width() * scale, bounds.Height() * scale);
    }

    static LineJoinStyle ToLineJoinStyle(StrokeJoin join)
    {
        switch(join)
        {
            case StrokeJoin.Miter:
                return LineJoinStyle.Miter;
            case StrokeJoin.Round:
                return LineJoinStyle.Round;
            case StrokeJoin.Bevel:
                return LineJoinStyle.Bevel;
            // Any value not listed falls back to Miter.
            default:
                return LineJoinStyle.Miter;
        }
    }

    static StrokeStyle4 ToStrokeStyle(StrokeCap cap)
    {
        switch(cap)
        {
            case StrokeCap.Flat:
                return StrokeStyle4.Butt;
            case StrokeCap.Round:
                return StrokeStyle4.Round;
            case StrokeCap.Square:
                return StrokeStyle4.Square;
            // Flat maps to Butt, and any unlisted cap also becomes Butt.
            default:
                return StrokeStyle4.Butt;
        }
    }
    /// <summary>
    /// Holds the state of one pass at a time. Each pass must be bracketed by BeginContours and
    /// EndContours, because the fields are shared across passes.
    /// </summary>
    sealed class StrokePathBuilder : PathGeometry4.PathBuilderBase
    {
        TextLineList contours;
        bool closeFigures;
        bool figureOpen;
        ColumnValueList currentFigure;
        Vector2 figureStart;

        public StrokePathBuilder(double tolerance) : base(tolerance)
        {
        }

        PathGeometry4.PathBuilder2 BeginContours(PathGeometry4 path, bool applyTransform, bool closeFigures)
        {
            this.contours = new TextLineList(0);
            this.closeFigures = closeFigures;
            this.currentFigure = null;
            this.figureOpen = false;
            if (applyTransform)
            {
                // With a transform, the figure calls go through the builder returned by afva.
                // Otherwise they reach this builder directly.
                return afva(path.afrx());
            }
            return this;
        }

        TextLineList EndContours()
        {
            // Closes a figure that is still open by appending its first point, but only on stroke
            // passes.
            if (this.figureOpen && this.closeFigures)
                this.currentFigure.Add(this.currentFigure[0]);
            this.figureOpen = false;
            this.currentFigure = null;
            return this.contours;
        }

        /// <summary>
        /// Fill true runs afvk, and fill null runs afvo. Stroke true runs afvk only when fill is
        /// not true, so fill=true with stroke=true yields fill contours only. Stroke null runs
        /// afvp, and false runs nothing. Stroke passes are the only ones that close figures.
        /// </summary>
        public void EmitContours(PathGeometry4 path, bool applyTransform, out TextLineList fillContours, out TextLineList strokeContours)
        {
            fillContours = null;
            strokeContours = null;
            bool? fillState, strokeState;
            path.afsw(out fillState, out strokeState);
            if (fillState.GetValueOrDefault())
            {
                BeginContours(path, applyTransform, false).afvk(path);
                fillContours = EndContours();
            }
            else if (!fillState.HasValue)
            {
                BeginContours(path, applyTransform, false).afvo(path);
                fillContours = EndContours();
            }
            if (strokeState.GetValueOrDefault())
            {
                if (!fillState.GetValueOrDefault())
                {
                    BeginContours(path, applyTransform, true).afvk(path);
                    strokeContours = EndContours();
                }
            }
            else if (!strokeState.HasValue)
            {
                BeginContours(path, applyTransform, true).afvp(path);
                strokeContours = EndContours();
            }
        }

        /// <summary>
        /// Before starting a new figure, this closes the previous one if it was begun as closed.
        /// figureOpen records isClosed, so only figures begun as closed are closed again here or in
        /// EndContours.
        /// </summary>
        public override PathGeometry4.PathBuilder2 __nb6828f4e9d8819b461cbab4f(Vector2 point, bool isStroked = true, bool isClosed = false)
        {
            this.figureStart = point;
            this.afzz = point;
            if (this.figureOpen && this.closeFigures)
                this.currentFigure.Add(this.currentFigure[0]);
            this.figureOpen = isClosed;
            var figure = new ColumnValueList(0)
            {
                new Displacement(point.X, point.Y, 0L)
            };
            this.currentFigure = figure;
            this.contours.Add(figure);
            return this;
        }

        /// <summary>
        /// Appends the first point whenever figures are closed, even if figureOpen is false.
        /// Clearing figureOpen afterwards stops EndContours or the next figure start from adding it
        /// a second time.
        /// </summary>
        public override PathGeometry4.PathBuilder2 Close()
        {
            this.afzz = this.figureStart;
            this.figureStart = default(Vector2);
            if (this.closeFigures)
                this.currentFigure.Add(this.currentFigure[0]);
            this.figureOpen = false;
            this.currentFigure = null;
            return this;
        }

        /// <summary>
        /// A figure must already be started, because currentFigure is null after Close or
        /// BeginContours.
        /// </summary>
        public override PathGeometry4.PathBuilder2 LineTo(Vector2 point, bool isStroked = true, bool isSmoothJoin = false)
        {
            this.afzz = point;
            this.currentFigure.Add(new Displacement(point.X, point.Y, 0L));
            return this;
        }
    }
}
