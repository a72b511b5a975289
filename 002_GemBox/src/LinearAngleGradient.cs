/*
 * Describes a linear gradient by an angle in radians and builds a LinearGradientShader whose end
 * points are the bounds centre plus and minus a half-length vector along that angle. The scale
 * flag picks how that half-length is derived, and distance is handed to the provider in
 * ApplyBounds.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal sealed class LinearAngleGradient : Transformable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double angle;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool scale;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool distance;

	public LinearAngleGradient(double angle, bool scale, bool distance)
	{
		this.angle = angle;
		this.scale = scale;
		this.distance = distance;
	}

	public override GradientType GetKind() => GradientType.LinearAngle;

	internal override bool ApplyBounds<
		TBoundsProvider>(ref TBoundsProvider provider, CoordinateMode2 units,
		ref Transformable clone)
	{
		provider.__n8dc7579fb50c0d71e590491f(distance);
		var matrix = provider.__n7afbece169e7a21a5eacb298();
		// Units are kept only when the provider's matrix is identity; otherwise the default
		// CoordinateMode2 is used.
		clone = CreateBrush(provider.__ne37fa8a11a02e3e87e879e39(),
			matrix.IsIdentity ? units : default, matrix);
		return true;
	}

	internal override Transformable Offset(in PreciseRect bounds,
		out int width, out int height)
		=> CreateBrush(bounds, default,
			    Matrix3x2.Identity).
			Offset(bounds, out width, out height);

	internal override void AddToHash(ref HashCode hashCode)
	{
		hashCode.Add(angle.GetHashCode());
		hashCode.Add(scale.GetHashCode());
		hashCode.Add(distance.GetHashCode());
	}

	public override bool Equals(Transformable obj) =>
		IsEqualTo(obj as LinearAngleGradient);

	public bool IsEqualTo(LinearAngleGradient? other) =>
		other != null && scale == other.scale && distance == other.distance &&
		angle == other.angle;

	public override string
		Format(string? format,
			IFormatProvider? provider) => string.Format(provider,
		ResourceStrings.ResolveString(1898286453), angle.ToString(format, provider), scale, distance);

	internal LinearGradientShader CreateBrush(in PreciseRect bounds, CoordinateMode2 units, in Matrix3x2 matrix)
	{
		float cosAngle, sinAngle;
		var boundsWidth = (float)bounds.GetWidth();
		var boundsHeight = (float)bounds.GetHeight();
		var sin = (float)Math.Sin(angle);
		var cos = (float)Math.Cos(angle);

		double halfDiagonal;
		// Without scale, angle 0 on 100 by 50 bounds gives 0.5*(100*1+50*0)=50, spanning the left
		// to the right edge. With scale it gives 0.5*100*50*1/(50*50)=1, and the height-weighted
		// cosine of 50 makes the same extent (50, 0).
		if (!scale)
		{
			halfDiagonal = 0.5 *
				(boundsWidth * Math.Abs(cosAngle = cos) +
					boundsHeight * Math.Abs(sinAngle = sin));
		}
		else
		{
			var numerator = 0.5 * boundsWidth * boundsHeight *
				(Math.Abs(sin) + Math.Abs(cos));
			cosAngle = boundsHeight * cos;
			sinAngle = boundsWidth * sin;
			halfDiagonal = numerator /
				(cosAngle * cosAngle + sinAngle * sinAngle);
		}

		var w = (float)halfDiagonal;

		cosAngle *= w;
		sinAngle *= w;

		Vector2 center, extent;
		switch (units)
		{
			case CoordinateMode2.Absolute:
				center = GeometryHelpers
					.CreateVector(bounds.GetX() + bounds.GetWidth() / 2d,
						bounds.GetY() + bounds.GetHeight() / 2d);
				extent = new Vector2(cosAngle, sinAngle);
				break;

			// The example becomes (0.5, 0) around (0.5, 0.5), spanning 0 to 1; other units values
			// return null.
			case CoordinateMode2.RelativeToBoundingBox:
				center = new Vector2(0.5f, 0.5f);
				extent = new Vector2(cosAngle / boundsWidth,
					sinAngle / boundsHeight);
				break;

			default:
				return null;
		}

		return new LinearGradientShader(center - extent, center + extent, units, matrix);
	}

	// Normalizes angle if needed.
	internal LinearAngleGradient ToAbsoluteAngle(in PreciseRect bounds)
	{
		// Unscaled angles are remapped by atan2 of height-weighted sine and width-weighted cosine;
		// an unchanged result, as for angle 0, returns this instance.
		if (scale)
			return this;

		var normAngle = Math.Atan2(
			bounds.GetHeight() * Math.Sin(angle),
			bounds.GetWidth() * Math.Cos(angle));

		return normAngle == angle ? this : new LinearAngleGradient(normAngle, scale, distance);
	}
}
