/*
 * Pairs a fixed DrawableNode with a dirty flag that SetDirty can change; because this is a struct,
 * each copy keeps its own flag.
 */
using System.Diagnostics;
internal struct PendingEntry
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool dirty;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DrawableNode source;
	public PendingEntry(DrawableNode node, bool isDirty)
	{
		source = node;
		SetDirty(isDirty);
	}
	public readonly bool IsDirty()
	{
		return dirty;
	}
	public void SetDirty(bool value)
	{
		dirty = value;
	}
	public readonly DrawableNode GetSource()
	{
		return source;
	}
}
