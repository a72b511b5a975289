/*
 * Path segment source with start and end points, segments for a given Single value, copying into a
 * jzh buffer, transformation by a matrix, and output to a path geometry sink.
 */
using System;
using System.Collections.Generic;

internal interface ISegmentSource
{
    #region Methods

    Point2F GetStartPoint();
    Point2F GetEndPoint();
    IEnumerable<Point2F> GetSegments(Single p0);
    void CopySegments(ref jzh<Point2F> p0, Single p1);
    ISegmentSource TransformSegments(System.Numerics.Matrix3x2 p0);
    void ApplyStyle(PathGeometry.PathGeometrySink p0);

    #endregion
}
