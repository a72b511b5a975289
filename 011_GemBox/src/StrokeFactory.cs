/*
 * Builds stroke styles: solid strokes go through StrokeStyle3, while dashed, dotted, dash-dot and
 * dash-dot-dot strokes go through PatternedStroke with one of the static pattern arrays. Each
 * style has one overload taking IValue and one taking EquatableBase, with identical bodies.
 */
using System;

internal static class StrokeFactory
{
	/// <summary>
	/// Read as alternating on and off lengths, this is a 3-long dash, a gap of 1, a dot of 1 and a
	/// gap of 1.
	/// </summary>
	private static readonly float[] DashDotPattern = new float[4] { 3f, 1f, 1f, 1f };

	private static readonly float[] DashDotDotPattern = new float[6] { 3f, 1f, 1f, 1f, 1f, 1f };

	private static readonly float[] DotPattern = new float[2] { 1f, 1f };

	private static readonly float[] DashPattern = new float[2] { 3f, 1f };

	/// <summary>
	/// One cached empty array shared by whoever needs an empty pattern.
	/// </summary>
	internal static readonly float[] NoPattern = Array.Empty<float>();

	/// <summary>
	/// Solid strokes pass only w and, in the two-argument forms, d, with no pattern.
	/// </summary>
	public static StrokeStyle3 CreateSolid(IValue w)
	{
		return new StrokeStyle3(w);
	}

	public static StrokeStyle3 CreateSolid(EquatableBase w)
	{
		return new StrokeStyle3(w);
	}

	public static StrokeStyle3 CreateSolid(IValue w, float d)
	{
		return new StrokeStyle3(w, d);
	}

	public static StrokeStyle3 CreateSolid(EquatableBase w, float d)
	{
		return new StrokeStyle3(w, d);
	}

	/// <summary>
	/// The same pattern array instance is handed to every stroke of a given kind.
	/// </summary>
	public static PatternedStroke CreateDashed(IValue w, float d)
	{
		return new PatternedStroke(w, d, DashPattern);
	}

	public static PatternedStroke CreateDashed(EquatableBase w, float d)
	{
		return new PatternedStroke(w, d, DashPattern);
	}

	public static PatternedStroke CreateDotted(IValue w, float d)
	{
		return new PatternedStroke(w, d, DotPattern);
	}

	public static PatternedStroke CreateDotted(EquatableBase w, float d)
	{
		return new PatternedStroke(w, d, DotPattern);
	}

	public static PatternedStroke CreateDashDot(IValue w, float d)
	{
		return new PatternedStroke(w, d, DashDotPattern);
	}

	public static PatternedStroke CreateDashDot(EquatableBase w, float d)
	{
		return new PatternedStroke(w, d, DashDotPattern);
	}

	public static PatternedStroke CreateDashDotDot(IValue w, float d)
	{
		return new PatternedStroke(w, d, DashDotDotPattern);
	}

	public static PatternedStroke CreateDashDotDot(EquatableBase w, float d)
	{
		return new PatternedStroke(w, d, DashDotDotPattern);
	}
}
