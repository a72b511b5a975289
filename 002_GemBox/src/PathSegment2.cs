/*
 * A compact value type for one path piece: a line, a cubic Bezier, or an index into a
 * caller-supplied PathGeometry2 array. Transform, Flatten, AppendToPath and ToCurve each switch on
 * the kind, handling lines and Beziers directly and delegating the indexed kind to
 * segments[index]. That array must be the same one whose index was stored by CreateFromCurve.
 */
using System.Diagnostics;
using System.Numerics;
using System.Runtime.InteropServices;

internal readonly struct PathSegment2 {
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    readonly SegmentType segmentKind;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    readonly FloatPoint2 controlPoint2;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    readonly SegmentData data;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    readonly FloatPoint2 startPoint;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    readonly FloatPoint2 endPoint;

    /// <summary>
    /// p0 is the start, p3 the end and p2 the second control point. p1 is the first control point,
    /// except for the Segment kind, where idx is stored in its place.
    /// </summary>
    PathSegment2 (SegmentType kind, FloatPoint2 p0, FloatPoint2 p1, FloatPoint2 p2, FloatPoint2 p3, int idx) {
        segmentKind = kind;
        startPoint = p0;
        endPoint = p3;
        controlPoint2 = p2;

        data = kind == SegmentType.Segment
            ? new SegmentData (idx)
            : new SegmentData (p1);
    }

    public SegmentType GetKind () {
        return segmentKind;
    }

    public FloatPoint2 GetStartPoint () {
        return startPoint;
    }

    public FloatPoint2 GetEndPoint () {
        return endPoint;
    }

    public int GetIndex () {
        return data.Index;
    }

    public static PathSegment2 CreateLine (FloatPoint2 pt0, FloatPoint2 pt1) {
        return new (SegmentType.Line, pt0, default, default, pt1, -1);
    }

    public static PathSegment2 CreateCubicBezier (FloatPoint2 pt0, FloatPoint2 pt1, FloatPoint2 pt2, FloatPoint2 pt3) {
        return new (SegmentType.CubicBezier, pt0, pt1, pt2, pt3, -1);
    }

    public static PathSegment2 CreateFromCurve (PathGeometry2 seg, int idx) {
        return new (SegmentType.Segment, seg.GetForeground (), default, default, seg.GetEndPoint (), idx);
    }

    /// <summary>
    /// Segments of the indexed kind are returned unchanged, because the geometry they refer to
    /// lives in the external array.
    /// </summary>
    public PathSegment2 Transform (Matrix3x2 mtx) {
        PathSegment2 result;

        switch (GetKind ()) {
            case SegmentType.Line:
                result = CreateLine (FloatPoint2.Transform (GetStartPoint (), mtx), FloatPoint2.Transform (GetEndPoint (), mtx));
                break;
            case SegmentType.CubicBezier:
                result = CreateCubicBezier (FloatPoint2.Transform (GetStartPoint (), mtx), FloatPoint2.Transform (data.ControlPoint, mtx), FloatPoint2.Transform (controlPoint2, mtx), FloatPoint2.Transform (GetEndPoint (), mtx));
                break;
            default:
                result = this;
                break;
        }

        return result;
    }

    public void Flatten (PathGeometry2[] segments, float unit, ref PooledList2<FloatPoint2> pts) {
        switch (GetKind ()) {
            case SegmentType.Line:
                pts.Add (GetStartPoint ());
                pts.Add (GetEndPoint ());
                return;
            case SegmentType.CubicBezier:
                // unit is passed to the Bezier flattener as its step size.
                CubicPathGeometry.FlattenSegment (GetStartPoint (), data.ControlPoint, controlPoint2, GetEndPoint (), unit, ref pts);
                return;
            default:
                segments [GetIndex ()].FillStops (ref pts, unit);
                return;
        }
    }

    public void AppendToPath (PathGeometry2[] segments, PathGeometry4.PathBuilder2 sink) {
        switch (GetKind ()) {
            case SegmentType.Line:
                // Only the end point is appended. The sink's current point is taken as this
                // segment's start.
                sink.LineTo ((Vector2) GetEndPoint (), true, false);
                return;
            case SegmentType.CubicBezier:
                sink.CubicBezierTo ((Vector2) data.ControlPoint, (Vector2) controlPoint2, (Vector2) GetEndPoint (), true, false);
                return;
            default:
                segments [GetIndex ()].AppendToPath (sink);
                return;
        }
    }

    public PathGeometry2 ToCurve (PathGeometry2[] segments) {
        PathGeometry2 result;

        switch (GetKind ()) {
            case SegmentType.Line:
                // A line becomes a two-point Polygon.
                result = new Polygon (GetStartPoint (), GetEndPoint ());
                break;
            case SegmentType.CubicBezier:
                result = new CubicPathGeometry (GetStartPoint (), data.ControlPoint, controlPoint2, GetEndPoint ());
                break;
            default:
                result = segments [GetIndex ()];
                break;
        }

        return result;
    }

    /// <summary>
    /// ControlPoint and Index share offset 0, so only one is meaningful. Index applies to the
    /// Segment kind and ControlPoint to CubicBezier. Reading the other field reinterprets the same
    /// bytes.
    /// </summary>
    [StructLayout (LayoutKind.Explicit)]
    readonly struct SegmentData {
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        [FieldOffset (0)]
        public readonly FloatPoint2 ControlPoint;

        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        [FieldOffset (0)]
        public readonly int Index;

        public SegmentData (FloatPoint2 c) {
            Index = 0;
            ControlPoint = c;
        }

        public SegmentData (int idx) {
            ControlPoint = default;
            Index = idx;
        }
    }
}
