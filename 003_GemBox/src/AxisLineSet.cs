/*
 * Lazily builds and caches five NodeChain wrappers over the owning FieldSnapshot's dictionary, one
 * per axis part, each keyed by a different bjm constant. Each accessor creates its chain on its
 * first call and returns that same instance afterward, and every chain is built over the
 * dictionary that GetDictionary fetches.
 */
using System.Diagnostics;

internal sealed class AxisLineSet : NodeChain
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private NodeChain axisLine;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private NodeChain majorTicks;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private NodeChain minorTicks;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private NodeChain zeroLine;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private NodeChain labels;

	internal AxisLineSet(FieldSnapshot owner)
		: base(owner)
	{
	}

	/// <summary>
	/// Owner is cast to FieldSnapshot through object, so an owner of any other type makes this
	/// throw InvalidCastException.
	/// </summary>
	private PdfDictionary2 GetDictionary()
	{
		return ((FieldSnapshot)(object)Owner).__nb4b082ff8199f92e98f18009();
	}

	public NodeChain AxisLine()
	{
		if (axisLine == null)
		{
			axisLine = new NodeChain(new bjm(GetDictionary(), bjm.abch));
		}
		return axisLine;
	}

	public NodeChain MajorTicks()
	{
		if (majorTicks == null)
		{
			majorTicks = new NodeChain(new bjm(GetDictionary(), bjm.abcf));
		}
		return majorTicks;
	}

	public NodeChain MinorTicks()
	{
		if (minorTicks == null)
		{
			minorTicks = new NodeChain(new bjm(GetDictionary(), bjm.abcg));
		}
		return minorTicks;
	}

	public NodeChain ZeroLine()
	{
		if (zeroLine == null)
		{
			zeroLine = new NodeChain(new bjm(GetDictionary(), bjm.abcj));
		}
		return zeroLine;
	}

	public NodeChain Labels()
	{
		if (labels == null)
		{
			labels = new NodeChain(new bjm(GetDictionary(), bjm.abck));
		}
		return labels;
	}
}
