/*
 * Stores a cubic Bézier curve as four points and evaluates its position, derivative and unit
 * tangent with the Bernstein polynomials. Equality compares the four points exactly, and hashing
 * feeds their eight coordinates into a small mixing struct.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;

internal struct CubicBezier : IEquatable<CubicBezier>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly Vector2 Start;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly Vector2 Control1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly Vector2 Control2;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly Vector2 End;

	public CubicBezier(
		Vector2 start,
		Vector2 control1,
		Vector2 control2,
		Vector2 end)
	{
		this.Start = start;
		this.Control1 = control1;
		this.Control2 = control2;
		this.End = end;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Vector2 Evaluate(
		float t)
	{
		// These are the Bernstein weights: t = 0 gives only Start, t = 1 gives only End, and t =
		// 0.5 gives 0.125, 0.375, 0.375 and 0.125, which sum to 1.
		float inverse = 1f - t;
		float startWeight = inverse * inverse * inverse;
		float control1Weight = 3f * inverse * inverse * t;
		float control2Weight = 3f * inverse * t * t;
		float endWeight = t * t * t;
		return startWeight * this.Start + control1Weight * this.Control1 + control2Weight * this.Control2 + endWeight * this.End;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Vector2 Derivative(
		float t)
	{
		// These weights apply to the three control-polygon edges; at t = 0 the result is 3 *
		// (Control1 - Start), and at t = 1 it is 3 * (End - Control2).
		float inverse = 1f - t;
		float firstWeight = 3f * inverse * inverse;
		float secondWeight = 6f * t * inverse;
		float thirdWeight = 3f * t * t;
		return firstWeight * (this.Control1 - this.Start) + secondWeight * (this.Control2 - this.Control1) + thirdWeight * (this.End - this.Control2);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Vector2 UnitTangent(
		float t)
		=> Vector2Helpers.Normalize(this.Derivative(t));

	public override string ToString()
	{
		var builder = new StringBuilder(ResourceStrings.ResolveString(1898437533));
		string format = ResourceStrings.ResolveString(1898437515);

		void AppendPoint(Vector2 point)
		{
			builder.Append(Vector2Helpers.GetX(point).ToString(format, CultureInfo.InvariantCulture));
			builder.Append(ResourceStrings.ResolveString(1898437567));
			builder.Append(Vector2Helpers.GetY(point).ToString(format, CultureInfo.InvariantCulture));
		}

		AppendPoint(this.Start);

		// Start is written without a leading separator, and each later point is preceded by one.
		foreach (var point in new[] { this.Control1, this.Control2, this.End })
		{
			builder.Append(ResourceStrings.ResolveString(1898437552));
			AppendPoint(point);
		}

		builder.Append(ResourceStrings.ResolveString(1898437546));
		return builder.ToString();
	}

	public static bool operator ==(
		CubicBezier left,
		CubicBezier right)
		=> left.Equals(right);

	public static bool operator !=(
		CubicBezier left,
		CubicBezier right)
		=> !left.Equals(right);

	public bool Equals(
		CubicBezier other)
		=> this.Start.Equals(other.Start) && this.Control1.Equals(other.Control1) && this.Control2.Equals(other.Control2) && this.End.Equals(other.End);

	public override bool Equals(
		object obj)
		=> obj is CubicBezier other && this.Equals(other);

	public override int GetHashCode()
	{
		var combiner = default(HashCombiner);

		// Coordinates are combined in the order Start, Control1, Control2, End, with X before Y,
		// so swapping points changes the hash.
		foreach (var point in new[] { this.Start, this.Control1, this.Control2, this.End })
		{
			combiner.Combine(Vector2Helpers.GetX(point).GetHashCode());
			combiner.Combine(Vector2Helpers.GetY(point).GetHashCode());
		}

		return combiner.Finish();
	}

	/// <summary>
	/// Builds up a hash across Combine calls, and Finish applies a final shift-and-xor mix. A
	/// default instance starts with hash 0.
	/// </summary>
	private struct HashCombiner
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int hash;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Combine(
			int value)
		{
			int current = this.hash;

			// A zero hash counts as empty and is replaced by a fixed seed; any other value is
			// multiplied before the next value is added.
			if (current == 0)
				current = 2119410281;
			else
				current *= -1521134295;

			current += value;
			current += current << 10;
			current ^= current >> 6;
			this.hash = current;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public int Finish()
		{
			int current = this.hash;
			// This is the final avalanche: multiply by 9 through a shift and add, xor in the value
			// shifted right by 11, then add itself shifted left by 15.
			int shifted = current + (current << 3);
			int mixed = shifted ^ shifted >> 11;
			return mixed + (mixed << 15);
		}
	}
}
