/*
 * Converts rectangles, path geometries and 3×2 matrices into SVG rectangles, path segment lists
 * and transform lists. Paths apply the geometry's own transform to every point, so the resulting
 * path needs no transform attribute. Matrices are written as translate, scale and rotate entries
 * when they decompose without skew, and as a raw matrix otherwise.
 */
using System.Collections.Generic;
using System.Numerics;
using External.Svg.Pathing;
using External.Svg.Transforms;

namespace External.Svg
{
    internal static class SvgDrawingExtensions
    {
        /// <summary>
        /// Coordinates are narrowed from double to float.
        /// </summary>
        public static External.Svg.SvgRectangle ToSvg(this PreciseRect rect)
        {
            return new External.Svg.SvgRectangle
            {
                X = (float)rect.GetX(),
                Y = (float)rect.GetY(),
                Width = (float)rect.GetWidth(),
                Height = (float)rect.GetHeight()
            };
        }

        public static SvgPath ToSvg(this PathGeometry4 path)
        {
            SvgPathSegmentList svgPathSegmentList = new SvgPathSegmentList();
            foreach (var segment in path.ToSvgSegments())
            {
                svgPathSegmentList.Add(segment);
            }

            var svgPath = new SvgPath { PathData = svgPathSegmentList };
            // Nonzero is SVG's default fill rule, so only other rules set the attribute, and each
            // of them becomes even-odd.
            if (path.GetFillRule() != FillRule2.Nonzero)
            {
                svgPath.FillRule = External.Svg.SvgFillRule.EvenOdd;
            }

            return svgPath;
        }

        /// <summary>
        /// A lazy iterator, so segments are produced only as the caller enumerates them.
        /// </summary>
        private static IEnumerable<SvgPathSegment> ToSvgSegments(this PathGeometry4 path)
        {
            // A closed figure gets its close segment when the next figure starts or after the last
            // figure.
            bool isClosed = false;

            // Current point in transformed coordinates, used as the start of each segment and
            // refreshed from every segment's last point.
            var point = Vector2.Zero;
            Matrix3x2 matrix = path.GetTransform();
            var pathSegmentEnumerator = path.GetFigures();
            // The finally block disposes the figure enumerator even if the caller stops
            // enumerating early.
            try
            {
                while (pathSegmentEnumerator.MoveNext())
                {
                    var pathSegment = pathSegmentEnumerator.Current;
                    switch (pathSegment.GetKind())
                    {
                        case PathGeometry4.SegmentKind.Figure:
                            {
                                if (isClosed)
                                {
                                    yield return new SvgClosePathSegment();
                                }

                                var pathFigure = (PathGeometry4.PathFigure)pathSegment;
                                isClosed = pathFigure.IsClosed();

                                // Initiate the figure.
                                yield return new SvgMoveToSegment(MatrixExtensions.TransformPoint(in matrix, pathFigure.GetStartPoint()));
                                break;
                            }
                        case PathGeometry4.SegmentKind.Line:
                            {
                                var lineSegment = (PathGeometry4.LineSegment)pathSegment;
                                yield return new SvgLineSegment(point, MatrixExtensions.TransformPoint(in matrix, lineSegment.GetPoint()));
                                break;
                            }
                        case PathGeometry4.SegmentKind.Bezier:
                            {
                                var bezier = (PathGeometry4.BezierSegment)pathSegment;
                                yield return new SvgCubicCurveSegment(
                                    point,
                                    MatrixExtensions.TransformPoint(in matrix, bezier.GetPoint1()),
                                    MatrixExtensions.TransformPoint(in matrix, bezier.GetPoint2()),
                                    MatrixExtensions.TransformPoint(in matrix, bezier.GetPoint3())
                                    );
                                break;
                            }
                        case PathGeometry4.SegmentKind.QuadraticBezier:
                            {
                                var quadraticBezier = (PathGeometry4.QuadraticSegment)pathSegment;
                                yield return new SvgQuadraticCurveSegment(
                                    point,
                                    MatrixExtensions.TransformPoint(in matrix, quadraticBezier.GetPoint1()),
                                    MatrixExtensions.TransformPoint(in matrix, quadraticBezier.GetPoint2())
                                    );
                                break;
                            }
                        case PathGeometry4.SegmentKind.Arc:
                            {
                                var arc = (PathGeometry4.ArcSegment)pathSegment;
                                // Arcs are emitted as cubic curves. The point advances after each
                                // curve so the next one starts where the previous one ended.
                                var curveEnumerator = arc.GetCurves(point);
                                while (curveEnumerator.MoveNext())
                                {
                                    var curve = curveEnumerator.Current;
                                    yield return new SvgCubicCurveSegment(
                                        point,
                                        MatrixExtensions.TransformPoint(in matrix, curve.GetPoint1()),
                                        MatrixExtensions.TransformPoint(in matrix, curve.GetPoint2()),
                                        MatrixExtensions.TransformPoint(in matrix, curve.GetPoint3())
                                        );
                                    point = MatrixExtensions.TransformPoint(in matrix, curve.GetPoint3());
                                }

                                break;
                            }
                        // Unknown kinds emit nothing, but the current point still moves to their
                        // last point.
                        default:
                            {
                                break;
                            }
                    }

                    point = MatrixExtensions.TransformPoint(in matrix, pathSegment.GetLastPoint());
                }
            }
            finally
            {
                pathSegmentEnumerator.Dispose();
            }

            if (isClosed)
            {
                yield return new SvgClosePathSegment();
            }
        }

        /// <summary>
        /// Identity returns null, so callers can assign the result and leave no transform
        /// attribute.
        /// </summary>
        public static SvgTransformCollection ToSvg(this Matrix3x2 transform)
        {
            if (transform.IsIdentity)
            {
                return null;
            }

            var svgTransforms = new SvgTransformCollection();
            foreach (var item in transform.ToSvgTransforms())
            {
                svgTransforms.Add(item);
            }

            return svgTransforms;
        }

        public static IEnumerable<SvgTransform> ToSvgTransforms(this Matrix3x2 transform)
        {
            // Falls back to a raw matrix when decomposition fails, when skew is present, or when
            // translation, scale and rotation are all non-trivial. A pure translation by (10, 20)
            // yields a single translate entry.
            if (
                !MatrixExtensions.Decompose(in transform, out var translate, out var scale, out var angle, out var skewTransform) ||
                !skewTransform.IsIdentity ||
                (translate != Vector2.Zero && scale != Vector2.One && angle != 0)
                )
            {
                // The order M11, M12, M21, M22, M31, M32 matches SVG's matrix(a b c d e f) for the
                // row-vector layout of Matrix3x2.
                yield return new SvgMatrix(new List<float>(6)
                {
                    transform.M11,
                    transform.M12,
                    transform.M21,
                    transform.M22,
                    transform.M31,
                    transform.M32
                });
            }
            else
            {
                // Entries are emitted as translate, then scale, then rotate, each only when it
                // differs from identity.
                if (translate != Vector2.Zero)
                {
                    yield return new SvgTranslate(translate.X, translate.Y);
                }

                if (scale != Vector2.One)
                {
                    yield return new SvgScale(scale.X, scale.Y);
                }

                if (angle != 0)
                {
                    yield return new SvgRotate(angle);
                }
            }
        }
    }
}
