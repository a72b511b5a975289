/*
 * Describes a formula-type shading curve: a FontType value and six floats, fixed at construction,
 * with the base kind set to TransferCurveType.FormulaCurve. Equality requires the base comparison
 * to pass, the other object to be of this type, and all seven stored values to match.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using SkiaSharp;

internal sealed class FormulaCurveShading : ShadingCurve, IEquatable<FormulaCurveShading>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontType function;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float x0;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float x1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float y0;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float y1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float z0;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float z1;

	public FormulaCurveShading(FontType function, float x0, float x1, float y0, float y1, float z0, float z1)
		: base(TransferCurveType.FormulaCurve)
	{
		this.function = function;
		this.x0 = x0;
		this.x1 = x1;
		this.y0 = y0;
		this.y1 = y1;
		this.z0 = z0;
		this.z1 = z1;
	}

	public FontType GetFunction()
	{
		return function;
	}

	public float GetX0()
	{
		return x0;
	}

	public float GetX1()
	{
		return x1;
	}

	public float GetY0()
	{
		return y0;
	}

	public float GetY1()
	{
		return y1;
	}

	public float GetZ0()
	{
		return z0;
	}

	public float GetZ1()
	{
		return z1;
	}

	public override bool Equals(ShadingCurve other)
	{
		// The floats compare with ==, so a NaN field never equals itself and 0 equals -0; a curve
		// holding NaN is unequal even to itself.
		if (base.Equals(other) && other is FormulaCurveShading shading)
		{
			return GetFunction() == shading.GetFunction() && GetX0() == shading.GetX0() && GetX1() == shading.GetX1() && GetY0() == shading.GetY0() && GetY1() == shading.GetY1() && GetZ0() == shading.GetZ0() && GetZ1() == shading.GetZ1();
		}
		return false;
	}

	/// <summary>
	/// Casting to ShadingCurve selects the override above, so both overloads give the same answer.
	/// </summary>
	public bool Equals(FormulaCurveShading other)
	{
		return ((ShadingCurve)this).Equals(other);
	}
}
