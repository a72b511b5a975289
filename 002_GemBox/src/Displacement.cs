/*
 * Holds a two-dimensional offset as double X and Y plus a long Flags value. It can be built from
 * another Displacement, from an ItemValue's avsd, avse and avsf, or from raw coordinates. The
 * scaling constructors multiply X and Y by the factor and copy Flags unchanged. Equality looks
 * only at X and Y, each within GeometryUtils.IsNearZero tolerance.
 */
using System.Diagnostics;

internal struct Displacement
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double X;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double Y;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public long Flags;

	public Displacement(Displacement other)
	{
		this.X = other.X;
		this.Y = other.Y;
		this.Flags = other.Flags;
	}

	public Displacement(ItemValue value)
	{
		this.X = value.avsd;
		this.Y = value.avse;
		this.Flags = value.avsf;
	}

	public Displacement(ItemValue value, double factor)
	{
		this.X = value.avsd * factor;
		this.Y = value.avse * factor;
		this.Flags = value.avsf;
	}

	public Displacement(Displacement other, double factor)
	{
		this.X = other.X * factor;
		this.Y = other.Y * factor;
		this.Flags = other.Flags;
	}

	public Displacement(long x, long y, long flags = 0)
	{
		this.X = x;
		this.Y = y;
		this.Flags = flags;
	}

	public Displacement(double x, double y, long flags = 0)
	{
		this.X = x;
		this.Y = y;
		this.Flags = flags;
	}

	public string ToFormattedString(int decimals)
	{
		string format = $"{ResourceStrings.ResolveString(1898437337)}{decimals}{ResourceStrings.ResolveString(1898437324)}{decimals}{ResourceStrings.ResolveString(1898437313)}";
		return string.Format(format, X, Y, Flags);
	}

	public static bool operator ==(Displacement left, Displacement right)
	{
		// Flags is ignored, so (1, 2, 0) and (1, 2, 5) compare equal.
		return GeometryUtils.IsNearZero(left.X - right.X) && GeometryUtils.IsNearZero(left.Y - right.Y);
	}

	public static bool operator !=(Displacement left, Displacement right)
	{
		return !GeometryUtils.IsNearZero(left.X - right.X) || !GeometryUtils.IsNearZero(left.Y - right.Y);
	}

	public override readonly bool Equals(object obj)
	{
		// Any object that is not a boxed Displacement, including null, gives false.
		if (obj != null && obj is Displacement)
		{
			Displacement other = (Displacement)obj;
			return this == other;
		}

		return false;
	}

	public void Negate()
	{
		// Flags is kept as is, and since this is a struct method only the variable it is called on
		// changes.
		X = -X;
		Y = -Y;
	}

	public override readonly int GetHashCode()
	{
		return System.HashCode.Combine(X.GetHashCode(), Y.GetHashCode());
	}
}
