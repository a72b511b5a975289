/*
 * Collects path commands into figures and turns them into drawables. Each point is first
 * multiplied by the current matrix, the local transform followed by the constructor's initial
 * matrix, then appended to the active PathFigure. Quadratic curves become cubics, and arcs and
 * other geometries are stored as whole geometry items. lastPoint keeps the untransformed end of
 * the latest command for relative calls such as LineTo, QuadraticTo, CubicTo and AddArc without a
 * start point. ToDrawable ignores empty figures and styles the result with the current paint and
 * line width.
 */
using GemBox.Collections;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;

internal sealed class PathBuilder2 : IDisposable
{
    #region PathBuilder2.PathFigure

    /// <summary>
    /// One figure, holding line and cubic segments plus geometry items in insertion order. Its
    /// closed flag selects the drawable type that Build returns.
    /// </summary>
    private sealed class PathFigure : IDisposable
    {
        #region Instance Fields

        /// <summary>
        /// Created lazily on the first geometry, so figures made only of segments never allocate
        /// it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PooledList<PathGeometry2> geometries;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool closed;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PooledList<frr> dataItems = new PooledList<frr>();
        #endregion

        public bool IsClosed()
        {
            return closed;
        }
        public void SetClosed(bool a)
        {
            closed = a;
        }


        #region Instance Methods

        public bool IsEmpty()
        {
            return dataItems.Count == 0;
        }


        public void AddLine(FloatPoint2 a, FloatPoint2 b)
        {
            dataItems.Add(frr.aznx(a, b));
        }

        public void AddCubic(
                        FloatPoint2 a, FloatPoint2 b,
                        FloatPoint2 c, FloatPoint2 d)
        {
            dataItems.Add(frr.azny(a, b, c, d));
        }

        /// <summary>
        /// The index is taken before the geometry is added, so the item points at its own slot. For
        /// example, the first geometry gets index 0.
        /// </summary>
        public void AddGlyph(PathGeometry2 a)
        {
            if (geometries is null)
                geometries = new PooledList<PathGeometry2>();

            dataItems.Add(frr.aznz(a, geometries.Count));
            geometries.Add(a);
        }

        /// <summary>
        /// An open figure becomes a RunSequence and a closed one a ShapeGroup. A figure without
        /// geometries passes an empty array rather than null.
        /// </summary>
        public DrawOptions Build()
        {
            if (!IsClosed())
            {
                return new RunSequence(
                        dataItems,
                        geometries?.ToArray() ?? Array.Empty<PathGeometry2>());
            }
            else
            {
                return new ShapeGroup(
                        dataItems,
                        geometries?.ToArray() ?? Array.Empty<PathGeometry2>());
            }
        }
        #endregion

        #region IDisposable members

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool disposed;

        /// <summary>
        /// The disposed flag makes repeated calls do nothing, so the pooled lists are released only
        /// once.
        /// </summary>
        private void ReleaseResources(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                dataItems.Dispose();

                geometries?.Dispose();
            }

            disposed = true;
        }

        public void Dispose()
        {
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
    #endregion

    #region Instance Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private fac paint;

    /// <summary>
    /// Fixed at construction and applied after every local transform.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Matrix3x2 initialTransformationMatrix;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PathFigure subpathBuilder;

    /// <summary>
    /// The combined matrix, which is recomputed whenever the local part changes and applied to
    /// every incoming point.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Matrix3x2 transformationMatrix;

    /// <summary>
    /// The local part of the transform, set by SetLocalTransform, Translate, ResetTransform and
    /// ClearTranslation.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Matrix3x2 lastTransformationMatrix;

    /// <summary>
    /// Kept in untransformed coordinates. For example, after LineTo(10, 0) under a scale of 2,
    /// lastPoint is (10, 0) while the stored segment ends at (20, 0).
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Vector2 lastPoint;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;
    #endregion

    #region Constructors

    public PathBuilder2()
        : this(Matrix3x2.Identity)
    { }

    /// <summary>
    /// Field initializers run before this body, so subpathBuilders already exists when Clear adds
    /// the first, empty figure.
    /// </summary>
    public PathBuilder2(Matrix3x2 initialTransformationMatrix)
    {
        this.initialTransformationMatrix = initialTransformationMatrix;
        Clear();
        ResetTransform();
    }
    #endregion

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PooledList<PathFigure> subpathBuilders = new PooledList<PathFigure>();

    /// <summary>
    /// Starts at 1 and is changed only by SetLineWidth or WithLineWidth. Reset and Clear leave it
    /// alone.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float strokeWidth = 1;
    #region Instance Methods

    public Vector2 CurrentPoint()
    {
        return lastPoint;
    }


    public Matrix3x2 Transform()
    {
        return transformationMatrix;
    }


    public float LineWidth()
    {
        return strokeWidth;
    }

    public void SetLineWidth(float a)
    {
        strokeWidth = a;
    }

    /// <summary>
    /// System.Numerics multiplies row vectors, so the local matrix acts first. For example, a local
    /// shift of (5, 0) then an initial scale of 2 maps (1, 0) to (12, 0).
    /// </summary>
    public PathBuilder2 SetLocalTransform(Matrix3x2 a)
    {
        lastTransformationMatrix = a;
        transformationMatrix = lastTransformationMatrix * initialTransformationMatrix;
        return this;
    }

    public PathBuilder2 SetPaint(fac a)
    {
        paint = a;
        return this;
    }

    public PathBuilder2 WithLineWidth(float a)
    {
        SetLineWidth(a);
        return this;
    }

    /// <summary>
    /// Replaces only the translation of the local matrix and keeps any rotation or scale already
    /// set.
    /// </summary>
    public PathBuilder2 Translate(FloatPoint2 a)
    {
        lastTransformationMatrix.Translation = (Vector2)a;
        transformationMatrix = lastTransformationMatrix * initialTransformationMatrix;
        return this;
    }

    public PathBuilder2 ResetTransform()
    {
        lastTransformationMatrix = Matrix3x2.Identity;
        transformationMatrix = lastTransformationMatrix * initialTransformationMatrix;
        return this;
    }

    public PathBuilder2 ClearTranslation()
    {
        lastTransformationMatrix.Translation = Vector2.Zero;
        transformationMatrix = lastTransformationMatrix * initialTransformationMatrix;
        return this;
    }

    /// <summary>
    /// Adds no segment. It only opens a figure and sets the point that the next relative command
    /// starts from.
    /// </summary>
    public PathBuilder2 MoveTo(FloatPoint2 point)
    {
        StartNewFigure();
        lastPoint = (Vector2)point;

        return this;
    }

    public PathBuilder2 LineTo(FloatPoint2 a)
    {
        return AddLine((FloatPoint2)lastPoint, a);
    }

    public PathBuilder2 LineTo(float a, float b)
    {
        return LineTo(new FloatPoint2(a, b));
    }

    /// <summary>
    /// lastPoint is saved before the transform so that chained LineTo calls stay in caller
    /// coordinates.
    /// </summary>
    public PathBuilder2 AddLine(FloatPoint2 a, FloatPoint2 b)
    {
        Matrix3x2 transformationMatrix = this.transformationMatrix;
        lastPoint = (Vector2)b;

        if (!transformationMatrix.IsIdentity)
        {
            a = FloatPoint2.aqun(a, transformationMatrix);
            b = FloatPoint2.aqun(b, transformationMatrix);
        }

        subpathBuilder.AddLine(a, b);
        return this;
    }

    public PathBuilder2 AddLine(
                            float a, float b,
                            float c, float d)
    {
        return AddLine(new FloatPoint2(a, b), new FloatPoint2(c, d));
    }

    /// <summary>
    /// The points are copied into a pooled list, so transformed values are written there and the
    /// caller's sequence is left unchanged. An empty input returns without touching lastPoint, and
    /// a single point only moves lastPoint. The finally block returns the list on every path, early
    /// return included.
    /// </summary>
    public PathBuilder2 AddPolyline(IEnumerable<FloatPoint2> points)
    {
        Guard2.RequireNotNull(points, ResourceStrings.ResolveString(1898439397));
        PooledList<FloatPoint2> list = new PooledList<FloatPoint2>(points);
        try
        {
            if (list.Count == 0)
            {
                return this;
            }
            lastPoint = (Vector2)list[list.Count - 1];
            if (!transformationMatrix.IsIdentity)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    Vector2 point = (Vector2)list[i];
                    list[i] = (FloatPoint2)MatrixExtensions.TransformPoint(in transformationMatrix, in point);
                }
            }
            for (int j = 1; j < list.Count; j++)
            {
                subpathBuilder.AddLine(list[j - 1], list[j]);
            }
            return this;
        }
        finally
        {
            ((IDisposable)list).Dispose();
        }
    }

    /// <summary>
    /// When a transform applies, a new array is filled, so the caller's array is never modified.
    /// </summary>
    public PathBuilder2 AddPolyline(FloatPoint2[] points)
    {
        Guard2.RequireNotNull(points, ResourceStrings.ResolveString(1898439397));
        if (points.Length == 0)
        {
            return this;
        }
        lastPoint = (Vector2)points[points.Length - 1];
        if (!transformationMatrix.IsIdentity)
        {
            FloatPoint2[] array = new FloatPoint2[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                Vector2 point = (Vector2)points[i];
                array[i] = (FloatPoint2)MatrixExtensions.TransformPoint(in transformationMatrix, in point);
            }
            points = array;
        }
        for (int j = 1; j < points.Length; j++)
        {
            subpathBuilder.AddLine(points[j - 1], points[j]);
        }
        return this;
    }

    /// <summary>
    /// Unlike AddGeometry, the shape is stored as given, with no transform and no update of
    /// lastPoint.
    /// </summary>
    public PathBuilder2 AddShape(PathGeometry2 a)
    {
        Guard2.RequireNotNull(a, ResourceStrings.ResolveString(1898439567));
        subpathBuilder.AddGlyph(a);
        return this;
    }

    /// <summary>
    /// lastPoint is read from the geometry before it is transformed, which keeps it in caller
    /// coordinates.
    /// </summary>
    public PathBuilder2 AddGeometry(PathGeometry2 a)
    {
        Guard2.RequireNotNull(a, ResourceStrings.ResolveString(1898439567));
        lastPoint = (Vector2)a.__n764cfc9eafd63e30e8140110();
        a = a.Transform(transformationMatrix);
        subpathBuilder.AddGlyph(a);
        return this;
    }

    public PathBuilder2 QuadraticTo(
                            Vector2 controlPoint,
                            Vector2 endPoint)
    {
        return AddQuadraticCurve((FloatPoint2)lastPoint, (FloatPoint2)controlPoint, (FloatPoint2)endPoint);
    }

    public PathBuilder2 CubicTo(
                            Vector2 firstControlPoint, Vector2 secondControlPoint,
                            Vector2 endPoint)
    {
        return AddCubicCurve((FloatPoint2)lastPoint, (FloatPoint2)firstControlPoint, (FloatPoint2)secondControlPoint, (FloatPoint2)endPoint);
    }

    /// <summary>
    /// Raises the degree of the curve: each cubic control point lies two thirds of the way from an
    /// end point to the quadratic control. For example, start (0, 0), control (3, 3) and end (6, 0)
    /// give controls (2, 2) and (4, 2).
    /// </summary>
    public PathBuilder2 AddQuadraticCurve(
                            FloatPoint2 startPoint, FloatPoint2 controlPoint,
                            FloatPoint2 endPoint)
    {
        Vector2 start = (Vector2)startPoint;
        Vector2 control = (Vector2)controlPoint;
        Vector2 end = (Vector2)endPoint;
        Vector2 firstControlPoint = (control - start) * 2f / 3f + start;
        Vector2 secondControlPoint = (control - end) * 2f / 3f + end;

        return AddCubicCurve((FloatPoint2)start
                   , (FloatPoint2)firstControlPoint
                   , (FloatPoint2)secondControlPoint
                   , endPoint);
    }

    public PathBuilder2 AddCubicCurve(
                            FloatPoint2 startPoint, FloatPoint2 firstControlPoint,
                            FloatPoint2 secondControlPoint, FloatPoint2 endPoint)
    {
        Matrix3x2 transformationMatrix = this.transformationMatrix;
        lastPoint = (Vector2)endPoint;

        if (!transformationMatrix.IsIdentity)
        {
            startPoint = FloatPoint2.aqun(startPoint, transformationMatrix);
            firstControlPoint = FloatPoint2.aqun(firstControlPoint, transformationMatrix);
            secondControlPoint = FloatPoint2.aqun(secondControlPoint, transformationMatrix);
            endPoint = FloatPoint2.aqun(endPoint, transformationMatrix);
        }

        subpathBuilder.AddCubic(startPoint, firstControlPoint,
                            secondControlPoint, endPoint);
        return this;
    }

    /// <summary>
    /// The arc starts at lastPoint.
    /// </summary>
    public PathBuilder2 AddArc(
                            float width, float height,
                            float rotationAngle, bool isLargeArcFlag,
                            bool isSweepFlagSet, FloatPoint2 endPoint)
    {
        return AddArc((FloatPoint2)lastPoint, width, height, rotationAngle, isLargeArcFlag, isSweepFlagSet, endPoint);
    }

    public PathBuilder2 AddArc(
                            FloatPoint2 startPoint, float width, float height,
                            float rotationAngle, bool isLargeArcFlag,
                            bool isSweepFlagSet, FloatPoint2 endPoint)
    {
        return AddGeometry(new dwe(
                                startPoint, endPoint,
                                new PageSize2(width, height),
                                rotationAngle, isLargeArcFlag, isSweepFlagSet));
    }

    /// <summary>
    /// The center is the midpoint of two pairs of bound values, and each radius is half of one
    /// bound value.
    /// </summary>
    public PathBuilder2 AddArc(
                            BoundsF bounds, float startAngle,
                            float sweepAngle, float endAngle)
    {
        return AddArc(
                (bounds.akwz() + bounds.akxb()) / 2f,
                (bounds.akxa() + bounds.akwy()) / 2f,
                bounds.akwp() / 2f,
                bounds.akwr() / 2f,
                startAngle, sweepAngle, endAngle);
    }

    public PathBuilder2 AddArc(
                            ProcessingOptions bounds, int startAngle, int sweepAngle,
                            int endAngle)
    {
        return AddArc((BoundsF)bounds, startAngle, sweepAngle, endAngle);
    }

    public PathBuilder2 AddArc(FloatPoint2 center, float horizontalRadius,
                         float verticalRadius, float startAngle,
                         float sweepAngle, float endAngle)
    {
        return AddArc(center.aquf(), center.aquh(), horizontalRadius, verticalRadius,
                        startAngle, sweepAngle, endAngle);
    }

    public PathBuilder2 AddArc(IntPoint center, int horizontalRadius,
                         int verticalRadius, int startAngle,
                         int sweepAngle, int endAngle)
    {
        return AddArc((FloatPoint2)center, horizontalRadius, verticalRadius,
                        startAngle, sweepAngle, endAngle);
    }

    public PathBuilder2 AddArc(
                            int centerX, int centerY, int horizontalRadius,
                            int verticalRadius, int startAngle, int sweepAngle,
                            int endAngle)
    {
        return AddGeometry(new dwe(
                                new FloatPoint2(centerX, centerY),
                                new PageSize2(horizontalRadius, verticalRadius),
                                startAngle, sweepAngle, endAngle));
    }

    public PathBuilder2 AddArc(
                            float centerX, float centerY, float horizontalRadius,
                            float verticalRadius, float startAngle,
                            float sweepAngle, float endAngle)
    {
        return AddGeometry(new dwe(
                                new FloatPoint2(centerX, centerY),
                                new PageSize2(horizontalRadius, verticalRadius),
                                startAngle, sweepAngle, endAngle));
    }

    /// <summary>
    /// A non-empty figure is kept and a new one appended. An empty figure is reused, and its closed
    /// flag is cleared so that an earlier close does not carry over to new segments.
    /// </summary>
    public PathBuilder2 StartNewFigure()
    {
        if (!subpathBuilder.IsEmpty())
        {
            subpathBuilder = new PathFigure();
            subpathBuilders.Add(subpathBuilder);
        }
        else
        {
            subpathBuilder.SetClosed(false);
        }

        return this;
    }

    /// <summary>
    /// Marks the current figure closed before StartNewFigure. If that figure is empty it is reused
    /// and reopened, so closing an empty figure has no lasting effect.
    /// </summary>
    public PathBuilder2 CloseFigure()
    {
        subpathBuilder.SetClosed(true);
        return StartNewFigure();
    }

    /// <summary>
    /// Every figure, the current one included, is marked closed. CloseFigure then starts a fresh
    /// figure for any later commands.
    /// </summary>
    public PathBuilder2 CloseAllFigures()
    {

        foreach (PathFigure subpath in this.subpathBuilders)
            subpath.SetClosed(true);

        return CloseFigure();
    }

    /// <summary>
    /// Only non-empty figures count. A single figure is styled and returned directly. Several are
    /// each styled and then wrapped in a CompositePath, which is styled as well.
    /// </summary>
    public DrawOptions ToDrawable()
    {
        int nonEmptySubpathBuilderCount = subpathBuilders.Count(a => !a.IsEmpty());

        switch (nonEmptySubpathBuilderCount)
        {
            case 0:
                return RunSequence.aytu();

            case 1:
                foreach (PathFigure subpathBuilder in subpathBuilders)
                {
                    if (!subpathBuilder.IsEmpty())
                    {
                        DrawOptions result = subpathBuilder.Build();
                        result.Style(paint);
                        result.Scale2(LineWidth());
                        return result;
                    }
                }
                // Reached only if the count and the loop disagree, since a count of 1 means the
                // loop finds a figure.
                return RunSequence.aytu();

            default:

                DrawOptions[] subpaths = new DrawOptions[nonEmptySubpathBuilderCount];
                int j = 0;

                foreach (PathFigure subpathBuilder in subpathBuilders)
                {
                    if (!subpathBuilder.IsEmpty())
                    {
                        DrawOptions subpath = subpathBuilder.Build();
                        subpath.Style(paint);
                        subpath.Scale2(LineWidth());
                        subpaths[j++] = subpath;
                    }
                }

                var data = new CompositePath(subpaths);
                data.Scale2(LineWidth());
                data.Style(paint);
                return data;
        }
    }

    /// <summary>
    /// Clears the figures, the local transform and lastPoint, but keeps the paint and the line
    /// width.
    /// </summary>
    public PathBuilder2 Reset()
    {
        Clear();
        ResetTransform();
        lastPoint = default;
        return this;
    }

    /// <summary>
    /// The new figure is created before the old ones are disposed, and afterwards the list holds
    /// exactly that one figure, so subpathBuilder always stays valid. The transform and lastPoint
    /// are left unchanged.
    /// </summary>
    public void Clear()
    {
        subpathBuilder = new PathFigure();

        foreach (PathFigure builder in subpathBuilders)
            builder.Dispose();

        subpathBuilders.Clear();
        subpathBuilders.Add(subpathBuilder);
    }

    /// <summary>
    /// Disposes every figure before disposing the list that holds them, and the disposed flag stops
    /// a second run.
    /// </summary>
    private void ReleaseResources(bool disposing)
    {
        if (disposed)
            return;

        if (disposing)
        {
            foreach (PathFigure builder in subpathBuilders)
                builder.Dispose();

            subpathBuilders.Clear();
            subpathBuilders.Dispose();
        }

        disposed = true;
    }

    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
