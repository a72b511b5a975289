/*
 * A binary record holding a fixed uint given at construction. It reports itself as not variable
 * and disables caching, and its read and ushort-collection operations throw NotSupportedException.
 */
using System.Diagnostics;

internal sealed class FixedUintValue2 : BinaryRecord2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint value;

	internal FixedUintValue2(uint index)
	{
		value = index;
	}

	public override uint GetValue()
	{
		return value;
	}

	public override bool IsVariable() => false;

	protected override bool IsCacheDisabled()
	{
		return true;
	}

	internal override void Read(RecordReader a, uint b) => throw new System.NotSupportedException();
	internal override uint TryRead(ValueWriter a, out uint? b) => throw new System.NotSupportedException();
	internal override void CollectUshorts(BinaryRecord2 a, System.Collections.Generic.ICollection<ushort> b) => throw new System.NotSupportedException();
}
