internal interface AnnotationCollection : IBoundedShape
{
    bool IsClosed();
    global::System.Collections.Generic.List<Annotation4> GetPoints();
    Bounds3 Offset(in Bounds3 p0, double p1);
    bool TryIntersect(in Bounds3 p0, bool p1, out double? p2, out bool p3, out Bounds3 p4);
    bool TryIntersectClipped(in Bounds3 p0, bool p1, out double? p2, out bool p3, out Bounds3 p4);
}
