/*
 * Converts an XYZ point into a lightness value and two opponent values, measured against a
 * reference white point that defaults to ColorResult.arxr; the base-class factors scale the two
 * opponent values.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ColorConverter3 : ColorConverterBase
{
	private readonly Point3D reference;

	public ColorConverter3() : this(ColorResult.arxr)
	{
	}

	public ColorConverter3(Point3D whitePoint)
	{
		this.reference = whitePoint;
	}

	public Point3D Reference()
	{
		return this.reference;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ColorResult Convert(in Point3D c)
	{
		float yRatio;
		float root;
		float a;
		float b;
		float x = c.X;
		float y = c.Y;
		float z = c.Z;
		float refX = this.Reference().X;
		float refY = this.Reference().Y;
		float refZ = this.Reference().Z;
		float factorA = ColorConverterBase.aupn(this.Reference());
		float factorB = ColorConverterBase.aupo(this.Reference());
		// Worked case: when Y equals the reference Y, yRatio and root are both 1, so lightness is
		// 100 and a reduces to factorA * (x / refX - 1).
		yRatio = y / refY;
		root = MathF.Sqrt(yRatio);
		float lightness = 100f * root;
		a = factorA * ((x / refX - yRatio) / root);
		b = factorB * ((yRatio - z / refZ) / root);
		// A zero Y makes root zero, so a zero numerator gives 0/0, which is NaN; such components
		// are reset to 0.
		if (float.IsNaN(a))
		{
			a = 0f;
		}
		if (float.IsNaN(b))
		{
			b = 0f;
		}
		return new ColorResult(lightness, a, b, this.Reference());
	}
}
