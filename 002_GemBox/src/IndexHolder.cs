/*
 * Wraps a fixed integer as a ResourceBase, and cloning produces a new holder with the same value.
 */
using System.Diagnostics;

// Holds an integer value.
internal sealed class IndexHolder : ResourceBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int _value;

	public IndexHolder(int value)
		=> _value = value;

	public int GetValue()
		=> _value;

	public override CopyResult Clone()
		=> new IndexHolder(GetValue());
}
