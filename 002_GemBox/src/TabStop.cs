/*
 * Tab stop with read-only width, fb alignment and leader style fields. The one-argument
 * constructor defaults to fb.Left with a Spaces leader.
 */
using System.Diagnostics;

internal struct TabStop
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly fb alignment;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TabLeaderStyle leader;

	public TabStop(double width, fb alignment, TabLeaderStyle leader)
	{
		this.width = width;
		this.alignment = alignment;
		this.leader = leader;
	}

	public TabStop(double width)
		: this(width, fb.Left, TabLeaderStyle.Spaces)
	{
	}

	public double GetWidth()
	{
		return width;
	}

	public fb GetAlignment()
	{
		return alignment;
	}

	public TabLeaderStyle GetLeader()
	{
		return leader;
	}
}
