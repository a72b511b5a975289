/*
 * Holds one int fixed at construction, and Clone returns a new instance with the same value.
 */
using System.Diagnostics;

internal sealed class IntegerSnapshot : SingletonSource
{
	public IntegerSnapshot(int enumBitMask)
	{
		this.value = enumBitMask;
	}

	public int GetValue()
	{
		return this.value;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int value;

	public override GraphNode Clone()
	{
		return new IntegerSnapshot(GetValue());
	}
}
