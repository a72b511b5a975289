/*
 * Structural key made of a PathKeyData, a point array and one contour array per point. Two keys
 * are equal when their path keys compare equal with ==, their points match element by element, and
 * each contour array matches in order. The arrays are stored as passed, not copied, so changing
 * them afterwards changes equality and hashing.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Text;

internal sealed class ShapeKey : global::System.IEquatable<ShapeKey> {
	#region Constructors

	/// <summary>
	/// Both arrays must be non-null and the same length, and the point count must pass
	/// Guard.InRange with bounds 1 and 15. For example, three points need exactly three contour
	/// arrays.
	/// </summary>
	public ShapeKey(PathKeyData pathKey, Vector3[] points, ContourPoint2[][] contours) {
		Guard.NotNull(points, ResourceStrings.GetString(-1865156872));
		Guard.NotNull(contours, ResourceStrings.GetString(-1865156888));
		Guard.IsTrue(points.Length == contours.Length, ResourceStrings.GetString(-1865156925), ResourceStrings.GetString(-1865157340));
		Guard.InRange(points.Length, 1, 15, ResourceStrings.GetString(-1865156872));

		this.pathKey = pathKey;
		this.points = points;
		this.contours = contours;
	}

	#endregion

	#region Fields

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PathKeyData pathKey;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Vector3[] points;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ContourPoint2[][] contours;

	#endregion

	#region Public Methods

	public PathKeyData GetPathKey() => pathKey;

	public Vector3[] GetPoints() => points;

	public ContourPoint2[][] GetContours() => contours;

	public bool Equals(ShapeKey other) {
		if (other == null)
			return false;

		if (ReferenceEquals(this, other))
			return true;

		return
			GetPathKey() == other.GetPathKey() &&
			GetPoints().AsSpan().SequenceEqual(other.GetPoints()) &&
			ContoursEqual(other);
	}

	public override bool Equals(object obj) => obj is ShapeKey key && Equals(key);

	public override int GetHashCode() => HashCombiner.Of(GetPathKey(), GetPoints(), GetContours());

	#endregion

	#region Private Methods

	/// <summary>
	/// The length check comes first so the loop can index both arrays. Because AsSpan turns a null
	/// inner array into an empty span, a null contour compares equal to an empty one.
	/// </summary>
	private bool ContoursEqual(ShapeKey other) {
		if (GetContours().Length != other.GetContours().Length)
			return false;

		for (var i = 0; i < GetContours().Length; i++) {
			if (!GetContours()[i].AsSpan().SequenceEqual(other.GetContours()[i]))
				return false;
		}

		return true;
	}

	#endregion
}
