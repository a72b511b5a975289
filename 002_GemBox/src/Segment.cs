/*
 * Describes an edge as x = slope * y + intercept between StartY and EndY, plus packed flags: bit 0
 * marks flipped, bits 1-2 hold Kind and bits 3-4 hold Side.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct Segment
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly float StartY;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly float EndY;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float slope;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float intercept;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int flags;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal Segment(FloatPoint2 start, FloatPoint2 end, int flags)
	{
		StartY = start.GetY();
		EndY = end.GetY();
		this.flags = flags;
		float height = end.GetY() - start.GetY();
		float centerX = (start.GetX() + end.GetX()) * 0.5f;
		float centerY = (start.GetY() + end.GetY()) * 0.5f;
		// Recentering on the midpoint before computing keeps the intercept's products small, and
		// the center is added back afterwards.
		start.SetX(start.GetX() - centerX);
		start.SetY(start.GetY() - centerY);
		end.SetX(end.GetX() - centerX);
		end.SetY(end.GetY() - centerY);
		slope = (end.GetX() - start.GetX()) / height;
		// Start (0,0) and end (2,4) give height 4, center (1,2), slope 0.5 and centered intercept
		// 0, so the final intercept is 0 + 1 - 0.5 * 2 = 0 and Evaluate(2) = 1. Equal y values
		// divide by zero.
		intercept = (start.GetX() * end.GetY() - end.GetX() * start.GetY()) / height;
		intercept += centerX - slope * centerY;
	}

	public bool IsFlipped()
	{
		return (flags & 1) == 1;
	}

	/// <summary>
	/// Flags 27 give Kind 1, Side 3, and flipped.
	/// </summary>
	public int Kind()
	{
		return (flags & 6) >> 1;
	}

	public int Side()
	{
		return (flags & 24) >> 3;
	}

	public float Evaluate(float y)
	{
		return slope * y + intercept;
	}

	public override string ToString()
	{
		return $"{ResourceStrings.ResolveString(1898440235)}{StartY}{ResourceStrings.ResolveString(1898440286)}{EndY}{ResourceStrings.ResolveString(1898440273)}{Kind()}{ResourceStrings.ResolveString(1898440260)}{Side()}{ResourceStrings.ResolveString(1898437289)}{(IsFlipped() ? ResourceStrings.ResolveString(1898440306) : ResourceStrings.ResolveString(1898440319))}{ResourceStrings.ResolveString(1898440299)}{slope}{ResourceStrings.ResolveString(1898440349)}{intercept}{ResourceStrings.ResolveString(1898437031)}";
	}
}
