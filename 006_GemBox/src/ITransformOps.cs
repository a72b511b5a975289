/*
 * Declares matrix operations: determinant, inversion, composition, scaling, rotation, point and
 * rectangle mapping, comparison and decomposition. Parameters marked in are passed by read-only
 * reference, and parameters marked ref are changed in place. Try methods return false when they
 * cannot produce their out result.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Numerics;

internal interface ITransformOps
{
	double GetDeterminant(in Matrix matrix);

	bool TryInvert(ref Matrix matrix);

	/// <summary>
	/// The argument order is reversed here: PrependTo takes the target second, while AppendTo takes
	/// it first.
	/// </summary>
	void PrependTo(in Matrix matrix, ref Matrix target);

	void AppendTo(ref Matrix target, in Matrix matrix);

	void ApplyTransform(ref Matrix matrix, in Point2D offset);

	void Scale(ref Matrix matrix, double factor);

	void Rotate(ref Matrix matrix, double angle);

	void TransformPoint(in Matrix matrix, double x, double y, ref double resultX, ref double resultY);

	Point2D Combine(in Matrix matrix, in Point2D point);

	void ApplyShape(in Matrix matrix, ref DoubleRect rect);

	/// <summary>
	/// These comparisons take a caller-supplied double comparer, so tolerance is the caller's
	/// choice and not fixed by the interface.
	/// </summary>
	bool TryGetDistance(in Matrix first, in Matrix second, IEqualityComparer<double> comparer, out double distance);

	bool TryGetAngle(in Matrix first, in Matrix second, IEqualityComparer<double> comparer, out double angle);

	bool TryGetTransform(in Matrix first, in Matrix second, IEqualityComparer<double> comparer, out Point2D offset);

	bool IsEquivalent(ref Matrix first, ref Matrix second, IEqualityComparer<double> comparer);

	bool AreApproximatelyEqual(ref Matrix first, ref Matrix second, IEqualityComparer<double> comparer);

	double GetScaleFactor(in Matrix matrix);

	double GetAngle(in Matrix matrix);

	bool TryDecompose(ref Matrix matrix, out double angle, out Point2D offset);

	bool TryDecomposeScale(ref Matrix matrix, out double scale, out Point2D offset);

	Matrix3x2 ToMatrix3x2(in Matrix matrix, Point2D origin);

	bool TryGetShape(in Matrix matrix, out DoubleRect rect);
}
