/*
 * Converts an XYZ color to Lab relative to the white point given at construction,
 * TaggedPoint3.DefaultTag by default, and tags the result with that white point.
 */
using System;
using System.Runtime.CompilerServices;

// Converting CIE XYZ colors to CIELab.

internal sealed class LabConverter2
{
	private readonly FloatVector3 whitePoint;

	public LabConverter2() : this(TaggedPoint3.DefaultTag)
	{ }

	public LabConverter2(FloatVector3 whitePoint) => this.whitePoint = whitePoint;

	public FloatVector3 WhitePoint() => this.whitePoint;

	/// <summary>
	/// Converts a color from CIE XYZ color space to CIELab.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public TaggedPoint3 ToLab(in FloatVector3 color)
	{
		// https://en.wikipedia.org/wiki/CIELAB_color_space

		float x, y, z;
		var whiteX = this.WhitePoint().X;
		var whiteY = this.WhitePoint().Y;
		var whiteZ = this.WhitePoint().Z;

		x = (color.X / whiteX);
		y = (color.Y / whiteY);
		z = (color.Z / whiteZ);

		// Ratios above the threshold use the cube root and lower ones the linear segment; a color
		// equal to the white point gives ratios of 1, so L = 100 and a = b = 0.
		float fX = x > 0.0088564519f ? MathF.Pow(x, 1 / 3f) : ((903.2963f * x) + 16) / 116;
		float fY = y > 0.0088564519f ? MathF.Pow(y, 1 / 3f) : ((903.2963f * y) + 16) / 116;
		float fZ = z > 0.0088564519f ? MathF.Pow(z, 1 / 3f) : ((903.2963f * z) + 16) / 116;

		float L = (116 * fY) - 16;
		float a = 500 * (fX - fY);
		float b = 200 * (fY - fZ);

		return new TaggedPoint3(L, a, b, this.WhitePoint());
	}
}
