/*
 * Pairs a float knot array with an hpn control point array, requiring exactly one fewer knot than
 * there are points, and compares curves element by element.
 */
#nullable disable

using System;
using System.Diagnostics;

/// <summary>
/// For internal use only.
/// </summary>
// It's an immutable type.
internal sealed class SplineCurve : IEquatable<SplineCurve>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float[] m_entries;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly hpn[] m_points;

	public SplineCurve(float[] entries, hpn[] points)
	{
		Guard.NotNull(entries, StringTable.bvwc(-1060755086));
		Guard.NotNull(points, StringTable.bvwc(-1060755108));
		// For example, three control points need two knots. Both arrays are stored as given and
		// returned by the getters without copying.
		Guard.IsTrue(entries.Length == points.Length - 1, StringTable.bvwc(-1060755117), StringTable.bvwc(-1060754762));

		m_entries = entries;
		m_points = points;
	}

	public float[] GetKnots()
	{
		return m_entries;
	}

	public hpn[] GetControlPoints()
	{
		return m_points;
	}

	public bool Equals(SplineCurve other)
	{
		if (other == null)
			return false;

		if (ReferenceEquals(this, other))
			return true;

		// Two distinct curves are equal only when both arrays have the same length and the same
		// elements in order.
		return this.GetKnots().AsSpan().SequenceEqual(other.GetKnots()) &&
			this.GetControlPoints().AsSpan().SequenceEqual(other.GetControlPoints());
	}
}
