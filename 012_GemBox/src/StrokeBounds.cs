/*
 * Measures the area a pen stroke covers. The path is flattened into polylines, scaled by a power
 * of ten, inflated with PathOffsetter and measured, then scaled back. Closed figures are offset by
 * half of pen.hyh() with joined or polygon ends, and open figures by the full pen.hyh() with the
 * pen's cap, after which the two rectangles are united. OutlineBuilder splits the path into these
 * two figure sets and repeats each figure's first point at its end when building the open set.
 */
using System;
using System.Numerics;

internal static class StrokeBounds
{
    public static Bounds ComputeStrokeBounds(VectorPath path, bool applyTransform, in Pen2 pen, double tolerance, int precision, bool asPolygon)
    {
        OutlineBuilder builder = new OutlineBuilder(tolerance);
        PathOffsetter offsetter = new PathOffsetter(pen.hym(), 0d, false, false);

        GeometryUtils.ValidateSmallRange(precision);
        // For example precision 2 gives scale 100: coordinates are multiplied by 100 before
        // offsetting, and the final bounds by 0.01.
        double scale = Math.Pow(10d, precision);

        StrokeJoin join = ToStrokeJoin(pen.hyl());
        Bounds2 bounds = new Bounds2(false);

        builder.ReadSides(path, applyTransform, out Figure closedOutline, out Figure openOutline);

        CollectorSource solution = new CollectorSource(0);

        if (closedOutline != null)
        {
            offsetter.AddPaths(MathHelper.akpf(closedOutline, scale), join, asPolygon ? PathEndStyle.Polygon : PathEndStyle.Joined);
            offsetter.Execute(pen.hyh() / 2d * scale, solution);
            // The offset result goes through akqg with 0.025 before akpq takes its extent.
            solution = MathHelper.akqg(solution, 0.025, false);
            bounds = MathHelper.akpq(solution);
        }

        if (openOutline != null)
        {
            // Clears the closed figures so the open pass offsets only the open ones.
            offsetter.ClearGroups();
            offsetter.AddPaths(MathHelper.akpf(openOutline, scale), join, ToEndStyle(pen.hyk()));
            offsetter.Execute(pen.hyh() * scale, solution);
            solution = MathHelper.akqg(solution, 0.025, false);

            if (solution.Count > 0)
            {
                Bounds2 openBounds = MathHelper.akpq(solution);
                // If anxz() reports the closed bounds as unset, the open bounds are taken as they
                // are; otherwise the two are united by taking the smaller anxr and anxs and the
                // larger anxt and anxu.
                if (bounds.anxz())
                {
                    bounds = openBounds;
                }
                else
                {
                    bounds.anxr = Math.Min(bounds.anxr, openBounds.anxr);
                    bounds.anxs = Math.Min(bounds.anxs, openBounds.anxs);
                    bounds.anxt = Math.Max(bounds.anxt, openBounds.anxt);
                    bounds.anxu = Math.Max(bounds.anxu, openBounds.anxu);
                }
            }
        }

        // Inverting the scale maps the bounds back to the path's units; the last two values come
        // from anxv() and anxx().
        scale = 1d / scale;
        return new Bounds(bounds.anxr * scale, bounds.anxs * scale, bounds.anxv() * scale, bounds.anxx() * scale);
    }

    /// <summary>
    /// Unknown joins fall back to Miter.
    /// </summary>
    private static StrokeJoin ToStrokeJoin(LineJoin lineJoin)
    {
        switch (lineJoin)
        {
            case LineJoin.Miter:
                return StrokeJoin.Miter;
            case LineJoin.Round:
                return StrokeJoin.Round;
            case LineJoin.Bevel:
                return StrokeJoin.Bevel;
            default:
                return StrokeJoin.Miter;
        }
    }

    /// <summary>
    /// Unknown caps fall back to Butt.
    /// </summary>
    private static PathEndStyle ToEndStyle(RoundMode cap)
    {
        switch (cap)
        {
            case RoundMode.Flat:
                return PathEndStyle.Butt;
            case RoundMode.Round:
                return PathEndStyle.Round;
            case RoundMode.Square:
                return PathEndStyle.Square;
            default:
                return PathEndStyle.Butt;
        }
    }

    private sealed class OutlineBuilder : VectorPath.FlatteningBuilder
    {
        /// <summary>
        /// figures collects every polyline; current is the one being built, and closePending
        /// records that it was started with isClosed set and has not been closed yet.
        /// </summary>
        private Figure figures;
        private bool closeFigures;
        private bool closePending;
        private ShareValue current;
        private Vector2 figureStart;

        public OutlineBuilder(double tolerance) : base(tolerance)
        {
        }

        private VectorPath.PathBuilder Begin(VectorPath path, bool applyTransform, bool closeFigures)
        {
            figures = new Figure(0);
            this.closeFigures = closeFigures;
            current = null;
            closePending = false;

            if (applyTransform)
                return WrapTransforming(path.GetTransform());

            return this;
        }

        /// <summary>
        /// Completes a figure still pending at the end of input, so the last closed figure gets its
        /// first point repeated like the others.
        /// </summary>
        private Figure Finish()
        {
            if (closePending && closeFigures)
                current.Add(current[0]);

            closePending = false;
            current = null;
            return figures;
        }

        public void ReadSides(VectorPath path, bool applyTransform, out Figure closedOutline, out Figure openOutline)
        {
            closedOutline = null;
            openOutline = null;

            path.CountFlags(out bool? allClosed, out bool? allOpen);

            // When every figure is closed, the whole path is read once as closed and no open
            // outline is made; when the flag is null, AppendFigures is used instead. The open set
            // is read the same way, with AppendOutline for the null case.
            if (allClosed.GetValueOrDefault())
            {
                Begin(path, applyTransform, false).AppendPath(path);
                closedOutline = Finish();
            }
            else if (!allClosed.HasValue)
            {
                Begin(path, applyTransform, false).AppendFigures(path);
                closedOutline = Finish();
            }

            if (allOpen.GetValueOrDefault())
            {
                if (!allClosed.GetValueOrDefault())
                {
                    Begin(path, applyTransform, true).AppendPath(path);
                    openOutline = Finish();
                }
            }
            else if (!allOpen.HasValue)
            {
                Begin(path, applyTransform, true).AppendOutline(path);
                openOutline = Finish();
            }
        }

        public override VectorPath.PathBuilder MoveTo(Vector2 point, bool isFilled = true, bool isClosed = false)
        {
            figureStart = point;
            // ahxk is kept equal to the last point added, and Close sets it back to the figure's
            // start.
            ahxk = point;

            // Starting a new figure first completes the previous one if it was opened as closed.
            if (closePending && closeFigures)
                current.Add(current[0]);

            closePending = isClosed;

            current = new ShareValue(0);
            current.Add(new Vector22(point.X, point.Y, 0L));
            figures.Add(current);
            return this;
        }

        public override VectorPath.PathBuilder Close()
        {
            ahxk = figureStart;
            figureStart = default(Vector2);

            if (closeFigures)
                current.Add(current[0]);

            closePending = false;
            current = null;
            return this;
        }

        public override VectorPath.PathBuilder LineTo(Vector2 point, bool isStroked = true, bool isSmoothJoin = false)
        {
            ahxk = point;
            current.Add(new Vector22(point.X, point.Y, 0L));
            return this;
        }
    }
}
