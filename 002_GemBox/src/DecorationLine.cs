/*
 * Immutable value that pairs a stroke with a decoration kind and a reversed flag, and offers two
 * kinds of sameness. Equals, AreEqual and GetHashCode compare all three parts, using the stroke's
 * == operator. IsSameSource ignores the reversed flag and compares strokes with HasSameShape.
 * ResolveOrDefault returns the stroke's paint, or the caller's fallback brush when jep reports
 * true on that paint.
 */
using System;

internal sealed class DecorationLine : IEquatable<DecorationLine>
{
	private readonly Stroke stroke;
	private readonly DecorationKind kind;
	private readonly bool isReversed;

	public DecorationLine(Stroke stroke, DecorationKind kind, bool isReversed = false)
	{
		this.stroke = stroke;
		this.kind = kind;
		this.isReversed = isReversed;
	}

	public Stroke GetSource()
	{
		return stroke;
	}

	public DecorationKind GetKind()
	{
		return kind;
	}

	public bool IsReversed()
	{
		return isReversed;
	}

	public override bool Equals(object obj)
	{
		DecorationLine other = obj as DecorationLine;
		return other != null && Equals(other);
	}

	public bool Equals(DecorationLine other)
	{
		// A reference match short-circuits before the three field comparisons.
		return other != null && (ReferenceEquals(this, other) || GetKind() == other.GetKind() && IsReversed() == other.IsReversed() && GetSource() == other.GetSource());
	}

	internal bool IsSameSource(DecorationLine other)
	{
		if (other == null)
			return false;

		if (ReferenceEquals(this, other))
			return true;

		// The reversed flag is not compared, so a line and its reversed copy count as the same
		// source when their kinds match and their strokes have the same shape.
		return GetKind() == other.GetKind() && GetSource().HasSameShape(other.GetSource());
	}

	internal Brush4 ResolveOrDefault(Brush4 fallback)
	{
		Brush4 paint = GetSource().GetPaint();
		if (paint.jep())
			paint = fallback;

		return paint;
	}

	public override int GetHashCode()
	{
		// The hash uses the same three parts that Equals compares, so equal lines always hash
		// alike.
		return HashCode.Combine(GetSource().GetHashCode(), (int)GetKind(), IsReversed().GetHashCode());
	}

	/// <summary>
	/// Static form of Equals: two nulls are equal, and one null against a line is not.
	/// </summary>
	public static bool AreEqual(DecorationLine first, DecorationLine second)
	{
		if (ReferenceEquals(first, second))
			return true;

		if (first == null || second == null)
			return false;

		return first.GetKind() == second.GetKind() && first.IsReversed() == second.IsReversed() && first.GetSource() == second.GetSource();
	}
}
