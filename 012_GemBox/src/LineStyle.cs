/// <summary>
/// An immutable line description made of a pen, an underline style and an optional flag. Equals and
/// AreEqual compare all three values, and pens are compared with ==. MatchesPrimary ignores the
/// flag and compares pens with Matches. ResolveOrDefault uses the pen's color unless that color is
/// empty.
/// </summary>
internal sealed class LineStyle : System.IEquatable<LineStyle>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Pen2 pen;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly UnderlineStyle style;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool optional;
	public LineStyle(Pen2 pen, UnderlineStyle style, bool optional = false)
	{
		this.pen = pen;
		this.style = style;
		this.optional = optional;
	}

	public Pen2 GetPrimary()
	{
		return this.pen;
	}

	public UnderlineStyle GetSecondary()
	{
		return this.style;
	}

	public bool GetOptional()
	{
		return this.optional;
	}

	public override bool Equals(object obj)
	{
		LineStyle other = obj as LineStyle;
		return (object) other != null && this.Equals(other);
	}

	public bool Equals(LineStyle other)
	{
		return (object) other != null && ((object)this == (object)other || this.GetSecondary() == other.GetSecondary() && this.GetOptional() == other.GetOptional() && this.GetPrimary() == other.GetPrimary());
	}

	/// <summary>
	/// A looser test than Equals: a null argument gives false, the same instance gives true, and
	/// otherwise the flag is ignored and Pen2.Matches is used in place of ==.
	/// </summary>
	internal bool MatchesPrimary(LineStyle other)
	{
		if ((object) other == null)
		{
			return false;
		}

		if ((object)this == (object)other)
		{
			return true;
		}

		return this.GetSecondary() == other.GetSecondary() && this.GetPrimary().Matches(other.GetPrimary());
	}

	internal PaletteEntry ResolveOrDefault(PaletteEntry fallback)
	{
		PaletteEntry color = this.GetPrimary().GetColor();
		// A pen whose color reports IsEmpty hands back the caller's fallback instead.
		return color.IsEmpty() ? fallback : color;
	}

	public override int GetHashCode()
	{
		// The hash is built from the same three values that Equals compares.
		return System.HashCode.Combine<int, int, int>(this.GetPrimary().GetHashCode(), (int) this.GetSecondary(), this.GetOptional().GetHashCode());
	}

	/// <summary>
	/// A static comparison that accepts nulls: two nulls are equal, and a single null is unequal to
	/// anything else.
	/// </summary>
	public static bool AreEqual(LineStyle left, LineStyle right)
	{
		if ((object)left == (object)right)
		{
			return true;
		}

		if ((object) left == null || (object) right == null)
		{
			return false;
		}

		return left.GetSecondary() == right.GetSecondary() && left.GetOptional() == right.GetOptional() && left.GetPrimary() == right.GetPrimary();
	}
}
