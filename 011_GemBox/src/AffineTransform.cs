using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;

internal readonly struct AffineTransform
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float m11;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float m12;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float m21;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float m22;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float m31;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float m32;

	public AffineTransform(float m11, float m12, float m21, float m22, float m31, float m32)
	{
		this.m11 = m11;
		this.m12 = m12;
		this.m21 = m21;
		this.m22 = m22;
		this.m31 = m31;
		this.m32 = m32;
	}

	public float M11()
	{
		return m11;
	}

	public float M12()
	{
		return m12;
	}

	public float M21()
	{
		return m21;
	}

	public float M22()
	{
		return m22;
	}

	public float M31()
	{
		return m31;
	}

	public float M32()
	{
		return m32;
	}

	/// <summary>
	/// Reads six 32-bit floats in the order M11, M12, M21, M22, M31, M32. This order must match
	/// Write, or the matrix round-trips transposed or shifted.
	/// </summary>
	public static AffineTransform Read(Stream value)
	{
		float num = StreamExtensions.ReadSingle(value);
		float num2 = StreamExtensions.ReadSingle(value);
		float num3 = StreamExtensions.ReadSingle(value);
		float num4 = StreamExtensions.ReadSingle(value);
		float num5 = StreamExtensions.ReadSingle(value);
		float num6 = StreamExtensions.ReadSingle(value);
		return new AffineTransform(num, num2, num3, num4, num5, num6);
	}

	public void Write(Stream value)
	{
		StreamExtensions.WriteSingle(value, M11());
		StreamExtensions.WriteSingle(value, M12());
		StreamExtensions.WriteSingle(value, M21());
		StreamExtensions.WriteSingle(value, M22());
		StreamExtensions.WriteSingle(value, M31());
		StreamExtensions.WriteSingle(value, M32());
	}

	/// <summary>
	/// Both conversions copy the six components position for position, so a Matrix3x2 and an
	/// AffineTransform always describe the same transform.
	/// </summary>
	public static implicit operator Matrix3x2(AffineTransform value)
	{
		return new Matrix3x2(value.M11(), value.M12(), value.M21(), value.M22(), value.M31(), value.M32());
	}

	public static implicit operator AffineTransform(Matrix3x2 value)
	{
		return new AffineTransform(value.M11, value.M12, value.M21, value.M22, value.M31, value.M32);
	}
}
