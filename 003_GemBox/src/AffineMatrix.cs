/*
 * Immutable 2D affine transform stored as the six float components of a System.Numerics Matrix3x2,
 * with binary reading and writing and implicit conversions both ways. ReadFrom and WriteTo use the
 * same component order, so a matrix written and read back is unchanged, and converting to
 * Matrix3x2 and back copies the same six floats.
 */
using System.Diagnostics;
using System.IO;
using System.Numerics;

internal readonly struct AffineMatrix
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

	/// <summary>
	/// The first parameter, named value, becomes m11; the rest follow the order M12, M21, M22, M31,
	/// M32.
	/// </summary>
	public AffineMatrix(float value, float m12, float m21, float m22, float m31, float m32)
	{
		this.m11 = value;
		this.m12 = m12;
		this.m21 = m21;
		this.m22 = m22;
		this.m31 = m31;
		this.m32 = m32;
	}

	public float GetM11()
	{
		return this.m11;
	}

	public float GetM12()
	{
		return this.m12;
	}

	public float GetM21()
	{
		return this.m21;
	}

	public float GetM22()
	{
		return this.m22;
	}

	public float GetM31()
	{
		return this.m31;
	}

	public float GetM32()
	{
		return this.m32;
	}

	/// <summary>
	/// Consumes six little-endian singles, 24 bytes, in the order M11, M12, M21, M22, M31, M32; the
	/// order of the locals fixes the read order and must match WriteTo for data to round-trip.
	/// </summary>
	public static AffineMatrix ReadFrom(Stream stream)
	{
		float value = StreamExtensions.ReadSingleLE(stream);
		float m12 = StreamExtensions.ReadSingleLE(stream);
		float m21 = StreamExtensions.ReadSingleLE(stream);
		float m22 = StreamExtensions.ReadSingleLE(stream);
		float m31 = StreamExtensions.ReadSingleLE(stream);
		float m32 = StreamExtensions.ReadSingleLE(stream);
		return new AffineMatrix(value, m12, m21, m22, m31, m32);
	}

	public void WriteTo(Stream stream)
	{
		StreamExtensions.WriteSingleLE(stream, this.GetM11());
		StreamExtensions.WriteSingleLE(stream, this.GetM12());
		StreamExtensions.WriteSingleLE(stream, this.GetM21());
		StreamExtensions.WriteSingleLE(stream, this.GetM22());
		StreamExtensions.WriteSingleLE(stream, this.GetM31());
		StreamExtensions.WriteSingleLE(stream, this.GetM32());
	}

	/// <summary>
	/// In Matrix3x2, M31 and M32 are the translation, so for example (1, 0, 0, 1, 5, 7) moves a
	/// point by 5 and 7.
	/// </summary>
	public static implicit operator Matrix3x2(AffineMatrix matrix)
	{
		return new Matrix3x2(matrix.GetM11(), matrix.GetM12(), matrix.GetM21(), matrix.GetM22(), matrix.GetM31(), matrix.GetM32());
	}

	public static implicit operator AffineMatrix(Matrix3x2 matrix)
	{
		return new AffineMatrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.M31, matrix.M32);
	}
}
