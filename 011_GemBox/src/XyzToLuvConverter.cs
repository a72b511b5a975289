/*
 * Converts a color to L, u, v coordinates relative to a white point, which is CoordinateSet.arfq
 * unless one is passed in. Chroma is measured against the white point's own ComputeU and ComputeV
 * values.
 */
using System;
using System.Runtime.CompilerServices;

sealed class XyzToLuvConverter
{
	private readonly PixelValue whitePoint;

	public XyzToLuvConverter()
		: this(CoordinateSet.arfq)
	{
	}

	public XyzToLuvConverter(PixelValue referenceWhite)
	{
		this.whitePoint = referenceWhite;
	}

	public PixelValue WhitePoint()
	{
		return this.whitePoint;
	}

	public CoordinateSet ToLuv(in PixelValue cieXyzColor)
	{
		var yr = cieXyzColor.bohz / WhitePoint().bohz;

		// Uses the cube-root branch above 0.008856452 and the linear branch below it; yr = 1 gives
		// 116 - 16 = 100.
		var l = yr > 0.008856452f
			? 116 * MathF.Pow(yr, 0.3333333f) - 16
			: 903.2963f * yr;

		if (float.IsNaN(l) || l < 0)
			l = 0;

		var u = 13 * l * (ComputeU(in cieXyzColor) - ComputeU(WhitePoint()));
		var v = 13 * l * (ComputeV(in cieXyzColor) - ComputeV(WhitePoint()));

		// An all-zero color makes ComputeU and ComputeV divide 0 by 0, so NaN chroma is reset to
		// 0, giving 0, 0, 0.
		if (float.IsNaN(u))
			u = 0;

		if (float.IsNaN(v))
			v = 0;

		return new(l, u, v, this.WhitePoint());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	static float ComputeU(in PixelValue cieXyzColor)
		=> 4 * cieXyzColor.bohy / (cieXyzColor.bohy + 15 * cieXyzColor.bohz + 3 * cieXyzColor.boia);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	static float ComputeV(in PixelValue cieXyzColor)
		=> 9 * cieXyzColor.bohz / (cieXyzColor.bohy + 15 * cieXyzColor.bohz + 3 * cieXyzColor.boia);
}
