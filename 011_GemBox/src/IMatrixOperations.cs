#pragma warning disable CS0108
#nullable enable

/// <summary>
/// Arguments passed with in are read-only references; those passed with ref are updated in place,
/// as in Add, Scale and Rotate.
/// </summary>
internal interface IMatrixOperations {
double GetLength(in AffineTransform2 p0);
bool Normalize(ref AffineTransform2 p0);
void CopyTo(in AffineTransform2 p0, ref AffineTransform2 p1);
void Add(ref AffineTransform2 p0, in AffineTransform2 p1);
void Transform(ref AffineTransform2 p0, in Point4 p1);
void Scale(ref AffineTransform2 p0, double p1);
void Rotate(ref AffineTransform2 p0, double p1);
void ToPolar(in AffineTransform2 p0, double p1, double p2, ref double p3, ref double p4);
Point4 Project(in AffineTransform2 p0, in Point4 p1);
void ToMatrix(in AffineTransform2 p0, ref BoundsRect p1);
/// <summary>
/// The caller supplies the comparer, so the tolerance for near-equal doubles is chosen at each call
/// rather than fixed here.
/// </summary>
bool TryGetDistance(in AffineTransform2 p0, in AffineTransform2 p1, System.Collections.Generic.IEqualityComparer<double> p2, out double p3);
bool TryGetAngle(in AffineTransform2 p0, in AffineTransform2 p1, System.Collections.Generic.IEqualityComparer<double> p2, out double p3);
bool TryGetIntersection(in AffineTransform2 p0, in AffineTransform2 p1, System.Collections.Generic.IEqualityComparer<double> p2, out Point4 p3);
bool AreEqual(ref AffineTransform2 p0, ref AffineTransform2 p1, System.Collections.Generic.IEqualityComparer<double> p2);
bool AreEquivalent(ref AffineTransform2 p0, ref AffineTransform2 p1, System.Collections.Generic.IEqualityComparer<double> p2);
double GetMagnitude(in AffineTransform2 p0);
double GetAngle(in AffineTransform2 p0);
bool TryDecompose(ref AffineTransform2 p0, out double p1, out Point4 p2);
bool TryResolve(ref AffineTransform2 p0, out double p1, out Point4 p2);
System.Numerics.Matrix3x2 CreateMatrix(in AffineTransform2 p0, Point4 p1);
bool TryToMatrix(in AffineTransform2 p0, out BoundsRect p1);
}
