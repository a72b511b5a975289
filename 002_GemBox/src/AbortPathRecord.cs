/*
 * An 8-byte EMR_ABORTPATH record with no body; applying it closes the tracker's current path and
 * then clears the pending shape so nothing from it is drawn.
 */
using System.IO;

internal sealed record AbortPathRecord : Box
{
	private AbortPathRecord(ResourceContext2 type, uint size) : base(type, size)
	{
	}

	public static AbortPathRecord Create()
	{
		return new AbortPathRecord(ResourceContext2.EMR_ABORTPATH, 8u);
	}

	public static AbortPathRecord Read6(Stream stream, ResourceContext2 type, uint size)
	{
		return new AbortPathRecord(type, size);
	}

	public override void Apply(GraphicsStateTracker state)
	{
		state.ClosePath();
		state.PendingShape = null;
	}
}
