using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// Provides various geometric transformations extension methods.
/// </summary>
internal static partial class GeometryExtensions
{
    /// <summary>
    /// Rotates a geometric transformation by the specified angle with center on a given geometric transformation.
    /// </summary>
    /// <param name="geometricTransformation">Geometric transformation to be rotated.</param>
    /// <param name="angle">Angle to rotate with.</param>
    /// <returns>A new geometric transformation that is a result of operation.</returns>
    public static GeometryBase Rotate(this GeometryBase geometricTransformation, float angle)
    {
        // Rotation is about the center of the current bounds, not the origin.
        return geometricTransformation.Transform(Transforms.wth(angle, FloatRect.GetCenter(geometricTransformation.__n50eedc9c05c86273183d5958())));
    }

    /// <summary>
    /// Rotates a geometric transformation by the specified angle in degrees with center on a given geometric transformation.
    /// </summary>
    /// <param name="geometricTransformation">Geometric transformation to be rotated.</param>
    /// <param name="angleInDegrees">Angle to rotate with in degrees.</param>
    /// <returns>A new geometric transformation that is a result of operation.</returns>
    public static GeometryBase RotateDegrees(this GeometryBase geometricTransformation, float angleInDegrees)
    {
        return Rotate(geometricTransformation, AngleConverter.aicp(angleInDegrees));
    }

    /// <summary>
    /// Translates a geometric transformation by the specified offset.
    /// </summary>
    /// <param name="geometricTransformation">Geometric transformation to be translated.</param>
    /// <param name="dx">X value of offset to translate with.</param>
    /// <param name="dy">Y value of offset to translate with.</param>
    /// <returns>A new geometric transformation that is a result of operation.</returns>
    public static GeometryBase Translate(this GeometryBase geometricTransformation, float dx, float dy)
    {
        return Translate(geometricTransformation, new Point2F(dx, dy));
    }

    /// <summary>
    /// Translates a geometric transformation by the specified offset.
    /// </summary>
    /// <param name="geometricTransformation">Geometric transformation to be translated.</param>
    /// <param name="offset">Offset to translate with.</param>
    /// <returns>A new geometric transformation that is a result of operation.</returns>
    public static GeometryBase Translate(this GeometryBase geometricTransformation, Point2F offset)
    {
        return geometricTransformation.Transform(Matrix3x2.CreateTranslation((Vector2)offset));
    }

    /// <summary>
    /// Scales a geometric transformation by the specified x, y scale with center on a given geometric transformation.
    /// </summary>
    /// <param name="geometricTransformation">Geometric transformation to be scaled.</param>
    /// <param name="xScale">Scale to resize geometric transformation width.</param>
    /// <param name="yScale">Scale to resize geometric transformation height.</param>
    /// <returns>A new geometric transformation that is a result of operation.</returns>
    public static GeometryBase Scale(this GeometryBase geometricTransformation, float xScale, float yScale)
    {
        return geometricTransformation.Transform(Matrix3x2.CreateScale(xScale, yScale, (Vector2)FloatRect.GetCenter(geometricTransformation.__n50eedc9c05c86273183d5958())));
    }

    /// <summary>
    /// Scales a geometric transformation by the specified xy scale with center on a given geometric transformation.
    /// </summary>
    /// <param name="geometricTransformation">Geometric transformation to be scaled.</param>
    /// <param name="xyScale">Scale to resize geometric transformation width and height.</param>
    /// <returns>A new geometric transformation that is a result of operation.</returns>
    public static GeometryBase Scale(this GeometryBase geometricTransformation, float xyScale)
    {
        return geometricTransformation.Transform(Matrix3x2.CreateScale(xyScale, (Vector2)FloatRect.GetCenter(geometricTransformation.__n50eedc9c05c86273183d5958())));
    }

    /// <summary>
    /// Rotates geometrical element by the specified angle with center on a given geometrical element.
    /// </summary>
    /// <param name="geometricalElement">Geometrical element to be rotated.</param>
    /// <param name="angle">Angle to rotate with.</param>
    /// <returns>A new geometrical element that is a result of operation.</returns>
    public static Canvas Rotate(this Canvas geometricalElement, float angle)
    {
        return geometricalElement.__nb23a011fb60b90e04e966d8e(Matrix3x2.CreateRotation(angle, (Vector2)FloatRect.GetCenter(geometricalElement.__n50eedc9c05c86273183d5958())));
    }

    /// <summary>
    /// Rotates a geometrical element by the specified angle in degrees with center on a given geometrical element.
    /// </summary>
    /// <param name="geometricalElement">Geometrical element to be rotated.</param>
    /// <param name="angleInDegrees">Angle to rotate with in degrees.</param>
    /// <returns>A new geometrical element that is a result of operation.</returns>
    public static Canvas RotateDegrees(this Canvas geometricalElement, float angleInDegrees)
    {
        return Rotate(geometricalElement, AngleConverter.aicp(angleInDegrees));
    }

    /// <summary>
    /// Translates a geometrical element by the specified offset.
    /// </summary>
    /// <param name="geometricalElement">Geometrical element to be translated.</param>
    /// <param name="dx">X value of offset to translate with.</param>
    /// <param name="dy">Y value of offset to translate with.</param>
    /// <returns>A new geometrical element that is a result of operation.</returns>
    public static Canvas Translate(this Canvas geometricalElement, float dx, float dy)
    {
        return Translate(geometricalElement, (Point2F)new Vector2(dx, dy));
    }

    /// <summary>
    /// Translates a geometrical element by the specified offset.
    /// </summary>
    /// <param name="geometricalElement">Geometrical element to be translated.</param>
    /// <param name="offset">Offset to translate with.</param>
    /// <returns>A new geometrical element that is a result of operation.</returns>
    public static Canvas Translate(this Canvas geometricalElement, Point2F offset)
    {
        return geometricalElement.__nb23a011fb60b90e04e966d8e(Matrix3x2.CreateTranslation((Vector2)offset));
    }

    /// <summary>
    /// Scales a geometrical element by the specified x, y scale with center on a given geometrical element.
    /// </summary>
    /// <param name="geometricalElement">Geometrical element to be scaled.</param>
    /// <param name="xScale">Scale to resize geometrical element width.</param>
    /// <param name="yScale">Scale to resize geometrical element height.</param>
    /// <returns>A new geometrical element that is a result of operation.</returns>
    public static Canvas Scale(this Canvas geometricalElement, float xScale, float yScale)
    {
        return geometricalElement.__nb23a011fb60b90e04e966d8e(Matrix3x2.CreateScale(xScale, yScale, (Vector2)FloatRect.GetCenter(geometricalElement.__n50eedc9c05c86273183d5958())));
    }

    /// <summary>
    /// Scales a geometrical element by the specified xy scale with center on a given geometrical element.
    /// </summary>
    /// <param name="geometricalElement">Geometrical element to be scaled.</param>
    /// <param name="xyScale">Scale to resize geometrical element width and height.</param>
    /// <returns>A new geometrical element that is a result of operation.</returns>
    public static Canvas Scale(this Canvas geometricalElement, float xyScale)
    {    
        return geometricalElement.__nb23a011fb60b90e04e966d8e(Matrix3x2.CreateScale(xyScale, (Vector2)FloatRect.GetCenter(geometricalElement.__n50eedc9c05c86273183d5958())));
    }

    /// <summary>
    /// Gets the length of all paths.
    /// </summary>
    /// <param name="geometricalElement">Geometrical element for getting its length.</param>
    /// <returns>Length of all paths.</returns>
    public static float Perimeter(this Canvas geometricalElement)
    {
        float length = 0f;

        // Sums segment lengths of every path; paths with fewer than two points add nothing.
        foreach (IToggleable path in geometricalElement.__n80bf968388323a2755b1c01f())
        {
            ReadOnlySpan<Point2F> points = path.__nfc195e138481435efd0abd1b().Span;
            if (points.Length < 2)
                continue;

            for (int i = 1; i < points.Length; i++)
            {
                length += Vector2.Distance((Vector2)points[i - 1], (Vector2)points[i]);
            }

            // Active paths are treated as closed and add the segment from the last point back to
            // the first.
            if (path.IsActive())
            {
                length += Vector2.Distance((Vector2)points[0], (Vector2)points[points.Length - 1]);
            }
        }

        return length;
    }

    /// <summary>
    /// Checks whether one of the paths of a geometrical element contains all paths of another geometrical element.
    /// </summary>
    /// <param name="currEl">Geometrical element whose paths are checked as containers.</param>
    /// <param name="compEl">Geometrical element whose paths must be contained.</param>
    /// <returns>Result of checking.</returns>
    public static bool Covers(this Canvas currEl, Canvas compEl)
    {
        // Cheap bounds test first; if the outer bounds do not hold the inner bounds no path can.
        if (!currEl.__n50eedc9c05c86273183d5958().Contains(compEl.__n50eedc9c05c86273183d5958()))
            return false;

        IToggleable[] compPaths = compEl.__n80bf968388323a2755b1c01f().ToArray<IToggleable>();

        // True when a single path of this element holds every path of the other; an element with
        // no paths returns false, while an empty other returns true once bounds pass.
        foreach (IToggleable currPath in currEl.__n80bf968388323a2755b1c01f())
        {
            bool result = true;

            foreach (IToggleable compPath in compPaths)
            {
                result = ContainsPath(currPath.__nfc195e138481435efd0abd1b().Span, compPath.__nfc195e138481435efd0abd1b().Span);
                if (!result)
                    break;
            }

            if (result)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Checks whether one path contains another path.
    /// </summary>
    /// <param name="outerPath">Path that should contain the other path.</param>
    /// <param name="innerPath">Path that should be contained.</param>
    /// <returns>Result of checking.</returns>
    private static bool ContainsPath(this ReadOnlySpan<Point2F> outerPath, ReadOnlySpan<Point2F> innerPath)
    {
        FloatRect outerBounds = outerPath.GetBounds();
        FloatRect innerBounds = innerPath.GetBounds();

        if (!outerBounds.Contains(innerBounds))
            return false;

        // Any inner point reported outside fails; points on the path are allowed.
        foreach (Point2F innerPoint in innerPath)
        {
            if (rko(innerPoint, outerPath) == PointPosition.IsOutside)
                return false;
        }

        // Both paths are treated as closed: the modulo joins the last point back to the first.
        for (int outerIndex = 0; outerIndex < outerPath.Length; outerIndex++)
        {
            Point2F outerPointFrom = outerPath[outerIndex];
            Point2F outerPointTo = outerPath[(outerIndex + 1) % outerPath.Length];

            for (int innerIndex = 0; innerIndex < innerPath.Length; innerIndex++)
            {
                Point2F innerPointFrom = innerPath[innerIndex];
                Point2F innerPointTo = innerPath[(innerIndex + 1) % innerPath.Length];

                // Any crossing of edges fails, even when every vertex lies inside.
                if (AreTwoSegmentsIntersected(outerPointFrom, outerPointTo, innerPointFrom, innerPointTo, 0.000001f))
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Check if two segments are intersected.
    /// </summary>
    /// <param name="pointFromFirstSegment">Point from first segment.</param>
    /// <param name="pointToFirstSegment">Point to first segment.</param>
    /// <param name="pointFromSecondSegment">Point from second segment.</param>
    /// <param name="pointToSecondSegment">Point to second segment.</param>
    /// <param name="epsilon">Epsilon value.</param>
    /// <returns>True if two segments are intersected, otherwise False.</returns>
    private static bool AreTwoSegmentsIntersected(Point2F pointFromFirstSegment, Point2F pointToFirstSegment, Point2F pointFromSecondSegment, Point2F pointToSecondSegment, float epsilon)
    {
        float xD1 = pointToFirstSegment.bbnq() - pointFromFirstSegment.bbnq();
        float yD1 = pointToFirstSegment.bbns() - pointFromFirstSegment.bbns();
        float xD2 = pointToSecondSegment.bbnq() - pointFromSecondSegment.bbnq();
        float yD2 = pointToSecondSegment.bbns() - pointFromSecondSegment.bbns();
        float cross = xD1 * yD2 - yD1 * xD2;

        // Parallel or nearly parallel segments are reported as not intersecting, including
        // collinear overlaps.
        if (System.Math.Abs(cross) < epsilon)
            return false;

        float xDelta = pointFromSecondSegment.bbnq() - pointFromFirstSegment.bbnq();
        float yDelta = pointFromSecondSegment.bbns() - pointFromFirstSegment.bbns();
        float cross1 = (xDelta * yD2 - yDelta * xD2) / cross;
        float cross2 = (xDelta * yD1 - yDelta * xD1) / cross;

        // Both parameters in 0..1 means the crossing lies on both segments, endpoints included, so
        // touching edges count.
        return cross1 >= 0 && cross1 <= 1 && cross2 >= 0 && cross2 <= 1;
    }

    /// <summary>
    /// Gets the rectangle that surrounds the given points.
    /// </summary>
    /// <param name="points">Points to surround.</param>
    /// <returns>A rectangle that bounds all points.</returns>
    private static FloatRect GetBounds(this ReadOnlySpan<Point2F> points)
    {
        // Empty input leaves MaxValue/MinValue, giving a rectangle with negative size.
        float left = float.MaxValue;
        float top = float.MaxValue;
        float right = float.MinValue;
        float bottom = float.MinValue;

        foreach (Point2F point in points)
        {
            left = left > point.bbnq() ? point.bbnq() : left;
            top = top > point.bbns() ? point.bbns() : top;
            right = right < point.bbnq() ? point.bbnq() : right;
            bottom = bottom < point.bbns() ? point.bbns() : bottom;
        }

        return new FloatRect(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Provides a cross product of three given points.
    /// </summary>
    /// <param name="pt1">First point to be used in cross product.</param>
    /// <param name="pt2">Second point to be used in cross product.</param>
    /// <param name="pt3">Third point to be used in cross product.</param>
    /// <returns>A cross product of three given points.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Cross(Point2F pt1, Point2F pt2, Point2F pt3)
    {
        // Sign gives the turn direction of pt1, pt2, pt3; double avoids float loss in the
        // products. Example: (0,0),(1,0),(1,1) gives 1.
        return (double)(pt2.bbnq() - pt1.bbnq()) * (double)(pt3.bbns() - pt2.bbns()) - (double)(pt2.bbns() - pt1.bbns()) * (double)(pt3.bbnq() - pt2.bbnq());
    }

    /// <summary>
    /// Traverses all paths and reverses their points.
    /// </summary>
    /// <param name="geometricalElement">Geometrical element that consists of paths for reversing points.</param>
    /// <returns>A new geometrical element that is a result of operation.</returns>
    internal static Canvas ToShape(this Canvas geometricalElement)
    {
        // Reverses each path's point order; the result is a closed shape only if the element
        // itself is an active toggleable.
        IEnumerable<dje_zD4JJB9F8J3AANBR5CQWR7EXV7GY754PFYW_ejd> newPaths = geometricalElement.__n80bf968388323a2755b1c01f().Select(path => new dje_zD4JJB9F8J3AANBR5CQWR7EXV7GY754PFYW_ejd(path.__nfc195e138481435efd0abd1b().ToArray().AsEnumerable().Reverse().ToArray()));
        bool closed = false;
        if (geometricalElement is IToggleable toggleable)
        {
            closed = toggleable.IsActive();
        }
        if (!closed)
        {
            return new dje_zCAFMAB9TT92G5UCFC66ZYCJCWY2Q_ejd((IEnumerable<ISegmentSource>)newPaths);
        }
        return new ClosedShape((IEnumerable<ISegmentSource>)newPaths);
    }

    /// <summary>
    /// Determines if the point is in the path, outside the path or on the path.
    /// </summary>
    private enum PointPosition
    {
        /// <summary>
        /// Given point is on the path.
        /// </summary>
        On = 0,
        /// <summary>
        /// Given point is inside the path.
        /// </summary>
        IsInside = 1,
        /// <summary>
        /// Given point is outside the path.
        /// </summary>
        IsOutside = 2
    }
}
