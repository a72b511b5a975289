/*
 * Builds a Matrix4x4 from an ordered list of functions that each turn a Handle into a matrix.
 * Prepend inserts at the front and Append at the end, and every public method returns the same
 * builder for chaining. Fixed matrices are checked for singularity as soon as they are added,
 * while handle-dependent ones are only evaluated in ComputeMatrixFromRequest. That method starts
 * with a translation by the negated origin and multiplies in each function's result in list order.
 * It then checks the product, and with the row-vector convention of System.Numerics, prepended
 * transforms act on a point before appended ones.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class TransformBuilder {
	/// <summary>
	/// Ordered list of deferred transforms. Each one receives the handle only when a matrix is
	/// computed, so handle-dependent matrices are rebuilt on every call.
	/// </summary>
	private readonly List<Func<Handle, Matrix4x4>> transforms = new();

	/// <summary>
	/// The projection is built later from the handle, so its singularity is only caught by the
	/// check on the final product.
	/// </summary>
	public TransformBuilder PrependCustomTransform(ProjectionMode mode, AnchorPoint anchor, float amount) {
		return Prepend(handle => MatrixMath.CreateProjection(handle, mode, anchor, amount));
	}

	public TransformBuilder AppendCustomTransform(ProjectionMode mode, AnchorPoint anchor, float amount) {
		return Append(handle => MatrixMath.CreateProjection(handle, mode, anchor, amount));
	}

	public TransformBuilder PrependRotationDegrees(float degrees) {
		return PrependRotationRadians(AngleConverter.ToRadians(degrees));
	}

	/// <summary>
	/// Depends on the handle, unlike PrependRotationAroundRadians, which fixes its center now and
	/// is checked at once.
	/// </summary>
	public TransformBuilder PrependRotationRadians(float radians) {
		return Prepend(handle => new Matrix4x4(MatrixMath.CreateRotation(radians, handle)));
	}

	internal TransformBuilder PrependRotationAround(float degrees, Vector2 center) {
		return PrependRotationAroundRadians(AngleConverter.ToRadians(degrees), center);
	}

	internal TransformBuilder PrependRotationAroundRadians(float radians, Vector2 center) {
		// Rotates in the XY plane about the given center; the center's Z is 0, so Z values stay
		// unchanged.
		return PrependMatrix(Matrix4x4.CreateRotationZ(radians, new Vector3(center, 0f)));
	}

	public TransformBuilder AppendRotationDegrees(float degrees) {
		return AppendRotationRadians(AngleConverter.ToRadians(degrees));
	}

	public TransformBuilder AppendRotationRadians(float radians) {
		return Append(handle => new Matrix4x4(MatrixMath.CreateRotation(radians, handle)));
	}

	internal TransformBuilder AppendRotationAround(float degrees, Vector2 center) {
		return AppendRotationAroundRadians(AngleConverter.ToRadians(degrees), center);
	}

	internal TransformBuilder AppendRotationAroundRadians(float radians, Vector2 center) {
		return AppendMatrix(Matrix4x4.CreateRotationZ(radians, new Vector3(center, 0f)));
	}

	/// <summary>
	/// Scales X, Y and Z alike; a scale of 0 makes the matrix singular, so PrependMatrix throws.
	/// </summary>
	public TransformBuilder PrependScale(float scale) {
		return PrependMatrix(Matrix4x4.CreateScale(scale));
	}

	public TransformBuilder PrependScaleSize(ScaleVector scale) {
		return PrependScale2D((Vector2)scale);
	}

	public TransformBuilder PrependScale2D(Vector2 scale) {
		// The Z scale is 1, so only X and Y change; a zero in either component throws.
		return PrependMatrix(Matrix4x4.CreateScale(new Vector3(scale, 1f)));
	}

	public TransformBuilder AppendScale(float scale) {
		return AppendMatrix(Matrix4x4.CreateScale(scale));
	}

	public TransformBuilder AppendScaleSize(ScaleVector scale) {
		return AppendScale2D((Vector2)scale);
	}

	public TransformBuilder AppendScale2D(Vector2 scale) {
		return AppendMatrix(Matrix4x4.CreateScale(new Vector3(scale, 1f)));
	}

	internal TransformBuilder PrependSkewDegrees(float skewX, float skewY) {
		return PrependSkewRadians(AngleConverter.ToRadians(skewX), AngleConverter.ToRadians(skewY));
	}

	public TransformBuilder PrependSkewRadians(float skewX, float skewY) {
		return Prepend(handle => new Matrix4x4(MatrixMath.CreateSkew(skewX, skewY, handle)));
	}

	public TransformBuilder PrependSkewAround(float skewX, float skewY, Vector2 center) {
		return PrependSkewAroundMatrix(AngleConverter.ToRadians(skewX), AngleConverter.ToRadians(skewY), center);
	}

	public TransformBuilder PrependSkewAroundMatrix(float skewX, float skewY, Vector2 center) {
		// The 3x2 skew is widened to 4x4 so it fits the list.
		return PrependMatrix(new Matrix4x4(Matrix3x2.CreateSkew(skewX, skewY, center)));
	}

	internal TransformBuilder AppendSkewDegrees(float skewX, float skewY) {
		return AppendSkewRadians(AngleConverter.ToRadians(skewX), AngleConverter.ToRadians(skewY));
	}

	public TransformBuilder AppendSkewRadians(float skewX, float skewY) {
		return Append(handle => new Matrix4x4(MatrixMath.CreateSkew(skewX, skewY, handle)));
	}

	public TransformBuilder AppendSkewAround(float skewX, float skewY, Vector2 center) {
		return AppendSkewAroundMatrix(AngleConverter.ToRadians(skewX), AngleConverter.ToRadians(skewY), center);
	}

	public TransformBuilder AppendSkewAroundMatrix(float skewX, float skewY, Vector2 center) {
		return AppendMatrix(new Matrix4x4(Matrix3x2.CreateSkew(skewX, skewY, center)));
	}

	public TransformBuilder PrependTranslationOffset(Argument offset) {
		return PrependTranslation((Vector2)offset);
	}

	public TransformBuilder PrependTranslation(Vector2 offset) {
		return PrependMatrix(Matrix4x4.CreateTranslation(new Vector3(offset, 0f)));
	}

	public TransformBuilder AppendTranslationOffset(Argument offset) {
		return AppendTranslation((Vector2)offset);
	}

	public TransformBuilder AppendTranslation(Vector2 offset) {
		return AppendMatrix(Matrix4x4.CreateTranslation(new Vector3(offset, 0f)));
	}

	/// <summary>
	/// The check runs when the matrix is added, so a singular fixed matrix fails at this call
	/// rather than at compute time.
	/// </summary>
	public TransformBuilder PrependMatrix(Matrix4x4 matrix) {
		ThrowIfSingular(matrix);
		return Prepend(handle => matrix);
	}

	public TransformBuilder AppendMatrix(Matrix4x4 matrix) {
		ThrowIfSingular(matrix);
		return Append(handle => matrix);
	}

	/// <summary>
	/// Uses a placement at Cursor.Origin with the given handle, so the origin shift in
	/// ComputeMatrixFromRequest uses that point.
	/// </summary>
	public Matrix4x4 ComputeMatrix(Handle handle) {
		return ComputeMatrixFromRequest(new Placement(Cursor.Origin, handle));
	}

	public Matrix4x4 ComputeMatrixFromRequest(Placement placement) {
		// Width and height must each be at least 0; both checks use the same message.
		Guard.AtLeast(placement.GetWidth(), 0, StringResources.GetString(1104309847));
		Guard.AtLeast(placement.GetHeight(), 0, StringResources.GetString(1104309847));
		// Starts by moving the placement origin to (0,0). For example, an origin of (10, 20) gives
		// a translation of (-10, -20), which acts before any listed transform.
		var matrix = Matrix4x4.CreateTranslation(new Vector3((Vector2)(-placement.GetOrigin()), 0f));
		var handle = placement.GetHandle();
		// Multiplies in list order, and earlier factors act on a point first. An empty list leaves
		// only the origin shift.
		foreach (var transform in transforms)
			matrix *= transform(handle);
		// Deferred transforms are never checked on their own, so this check on the product is the
		// only singularity check they get.
		ThrowIfSingular(matrix);
		return matrix;
	}

	private static void ThrowIfSingular(Matrix4x4 matrix) {
		if (MatrixMath.IsSingular(matrix))
			throw new InvalidMatrixException(StringResources.GetString(1104309837));
	}

	private TransformBuilder Prepend(Func<Handle, Matrix4x4> transform) {
		// Inserting at index 0 makes the newest prepended transform act before every other listed
		// one.
		transforms.Insert(0, transform);
		return this;
	}

	private TransformBuilder Append(Func<Handle, Matrix4x4> transform) {
		transforms.Add(transform);
		return this;
	}
}
