/*
 * Memory pool whose reported buffer size is fixed at construction. Each allocation comes from
 * NativeMemoryManager<T>.Allocate and is zeroed only when the options include
 * AllocationOptions.Clean.
 */
using System.Buffers;

internal sealed class SizedMemoryPool : MemoryPool
{
	private readonly int bufferSize;

	public SizedMemoryPool(int bufferSize)
	{
		this.bufferSize = bufferSize;
	}

	protected internal override int __n74feaf9cc4933e851bb078cc()
	{
		return bufferSize;
	}

	public override IMemoryOwner<T> Allocate<T>(int length, AllocationOptions options = AllocationOptions.None)
	{
		NativeMemoryManager<T> result = NativeMemoryManager<T>.Allocate(length);
		if (FlagHelper.cbnu(options, AllocationOptions.Clean))
		{
			result.GetSpan().Clear();
		}
		return result;
	}
}
