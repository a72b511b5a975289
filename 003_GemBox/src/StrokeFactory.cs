/*
 * Builds stroke objects from a ColorValue3 or a Brush. Solid strokes are ScaleOperation instances
 * with or without a width. Dashed styles are bjb instances given a width and one of four static
 * pattern arrays. Each style has one overload per colour type, and both pass the same pattern.
 */
using System;

internal static class StrokeFactory
{
	/// <summary>
	/// DashDot is the four-entry pattern 3, 1, 1, 1.
	/// </summary>
	private static readonly float[] DashDotPattern = new float[4] { 3f, 1f, 1f, 1f };

	/// <summary>
	/// DashDotDot is the six-entry pattern 3, 1, 1, 1, 1, 1.
	/// </summary>
	private static readonly float[] DashDotDotPattern = new float[6] { 3f, 1f, 1f, 1f, 1f, 1f };

	private static readonly float[] DotPattern = new float[2] { 1f, 1f };

	private static readonly float[] DashPattern = new float[2] { 3f, 1f };

	/// <summary>
	/// A shared zero-length pattern.
	/// </summary>
	internal static readonly float[] EmptyPattern = Array.Empty<float>();

	public static ScaleOperation CreateStroke(ColorValue3 color)
	{
		return new ScaleOperation(color);
	}

	public static ScaleOperation CreateStroke(Brush color)
	{
		return new ScaleOperation(color);
	}

	public static ScaleOperation CreateStroke(ColorValue3 color, float width)
	{
		return new ScaleOperation(color, width);
	}

	public static ScaleOperation CreateStroke(Brush color, float width)
	{
		return new ScaleOperation(color, width);
	}

	public static bjb CreateDash(ColorValue3 color, float width)
	{
		// Every stroke of one style receives the same array object.
		return new bjb(color, width, DashPattern);
	}

	public static bjb CreateDash(Brush color, float width)
	{
		return new bjb(color, width, DashPattern);
	}

	public static bjb CreateDot(ColorValue3 color, float width)
	{
		return new bjb(color, width, DotPattern);
	}

	public static bjb CreateDot(Brush color, float width)
	{
		return new bjb(color, width, DotPattern);
	}

	public static bjb CreateDashDot(ColorValue3 color, float width)
	{
		return new bjb(color, width, DashDotPattern);
	}

	public static bjb CreateDashDot(Brush color, float width)
	{
		return new bjb(color, width, DashDotPattern);
	}

	public static bjb CreateDashDotDot(ColorValue3 color, float width)
	{
		return new bjb(color, width, DashDotDotPattern);
	}

	public static bjb CreateDashDotDot(Brush color, float width)
	{
		return new bjb(color, width, DashDotDotPattern);
	}
}
