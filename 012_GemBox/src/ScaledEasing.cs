/*
 * An easing whose EaseIn and EaseOut pass the value, with the stored strength, to EasingMath.
 * Equality and hashing both use strength, paint and target, so equal instances hash alike.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ScaledEasing : TextAlignment
{
	private readonly float __strength;

	public ScaledEasing(float strength, Paint2 paint, EasingTarget target) : base(paint, target)
	{
		__strength = strength;
	}

	public float GetStrength() => __strength;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override float EaseIn(float value) => EasingMath.EaseIn(value, GetStrength());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override float EaseOut(float value) => EasingMath.EaseOut(value, GetStrength());

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}

		if (ReferenceEquals(this, obj))
		{
			return true;
		}

		if (obj is ScaledEasing other)
		{
			// float.Equals treats two NaN strengths as equal, unlike the == operator.
			return GetStrength().Equals(other.GetStrength())
				&& GetPaint().Equals(other.GetPaint())
				&& GetTarget().Equals(other.GetTarget());
		}

		return false;
	}

	public override int GetHashCode() => HashCode.Combine(GetPaint(), GetTarget(), GetStrength());
}
