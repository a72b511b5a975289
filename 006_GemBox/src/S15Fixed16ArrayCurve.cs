/*
 * Curve stage holding a float array that cannot be null. Two curves are equal when the base part
 * matches and their arrays hold the same values in the same order.
 */
using System;
using System.Diagnostics;

internal sealed class S15Fixed16ArrayCurve : CurveSetBase, IEquatable<S15Fixed16ArrayCurve>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float[] values;

	public S15Fixed16ArrayCurve(float[] values)
		: this(values, FixedDataKind.Unknown)
	{
	}

	public S15Fixed16ArrayCurve(float[] values, FixedDataKind kind)
		: base(CurveKind.S15Fixed16Array, kind)
	{
		// Null is rejected here, so Values(), Equals and GetHashCode never see a null array.
		this.values = values ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865155341));
	}

	public float[] Values()
	{
		return values;
	}

	public override bool Equals(CurveSetBase other)
	{
		S15Fixed16ArrayCurve curve = other as S15Fixed16ArrayCurve;
		return curve != null && Equals(curve);
	}

	public bool Equals(S15Fixed16ArrayCurve other)
	{
		if (other == null)
		{
			return false;
		}
		if ((object)this == other)
		{
			return true;
		}
		// SequenceEqual also requires equal lengths, so arrays of different sizes are unequal.
		if (!base.Equals((CurveSetBase)other) || !Values().AsSpan().SequenceEqual(other.Values()))
		{
			return false;
		}
		return true;
	}

	public override bool Equals(object other)
	{
		S15Fixed16ArrayCurve curve = other as S15Fixed16ArrayCurve;
		return curve != null && Equals(curve);
	}

	public override int GetHashCode()
	{
		// The values are hashed by content, as Equals compares them.
		HashCode hash = new HashCode();
		// The base's agoa() value is mixed in before the array values.
		hash.Add(agoa());
		foreach (float value in Values())
		{
			hash.Add(value);
		}
		return hash.ToHashCode();
	}
}
