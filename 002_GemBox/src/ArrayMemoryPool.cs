/*
 * Memory pool that rents buffers from PooledBuffer2 and zeroes each rented span when the Clean
 * flag is set; GetAlignment reports the value given to the constructor.
 */
using System.Buffers;

internal sealed class ArrayMemoryPool : MemoryPoolBase
{
	private readonly int alignment;

	public ArrayMemoryPool(int alignment)
    {
		this.alignment = alignment;
    }

	protected internal override int GetAlignment() => alignment;

	public override IMemoryOwner<T> Rent<T>(int length, AllocationFlags flags = AllocationFlags.None)
	{
		var owner = PooledBuffer2<T>.ahdm(length);
		if (FlagHelpers.jms(flags, AllocationFlags.Clean))
			owner.GetSpan().Clear();
		return owner;
	}
}
