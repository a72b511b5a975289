/*
 * Immutable indent made of an amount, an alignment and a unit. The one-argument constructor fills
 * in TabAlignment2.Left and TabLeader.Spaces, so Indent(12) equals Indent(12, Left, Spaces).
 */
using System.Diagnostics;

internal struct Indent
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double amount;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TabAlignment2 alignment;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TabLeader unit;

	public Indent(double amount, TabAlignment2 alignment, TabLeader unit)
	{
		this.amount = amount;
		this.alignment = alignment;
		this.unit = unit;
	}

	public Indent(double amount) : this(amount, TabAlignment2.Left, TabLeader.Spaces)
	{
	}

	public double GetAmount()
	{
		return amount;
	}

	public TabAlignment2 GetAlignment()
	{
		return alignment;
	}

	public TabLeader GetUnit()
	{
		return unit;
	}
}
