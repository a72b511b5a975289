/*
 * Path geometry that gives foreground and background points and stops at a chosen tolerance,
 * either as a sequence or filled into a pooled list, plus a transformed geometry and output to a
 * path builder.
 */
using System.Collections.Generic;
using System.Numerics;

internal interface PathGeometry2
{
    FloatPoint2 GetForeground();
    FloatPoint2 GetBackground();
    IEnumerable<FloatPoint2> GetStops(float tolerance);
    void FillStops(ref PooledList2<FloatPoint2> stops, float tolerance);
    PathGeometry2 WithTransform(Matrix3x2 transform);
    void AppendTo(PathGeometry4.PathBuilder2 builder);
}
