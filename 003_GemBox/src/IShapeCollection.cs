/// <summary>
/// Two Blend overloads, one filling a Span from a ReadOnlySpan, one returning a point from three
/// read-only references.
/// </summary>
internal interface IShapeCollection {
  void Blend(global::System.ReadOnlySpan<Point3D> p1, global::System.Span<Point3D> p2, Point3D p3, in Point3D p4);

  Point3D Blend(in Point3D p1, in Point3D p2, in Point3D p3);
}
