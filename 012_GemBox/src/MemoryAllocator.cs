/// <summary>
/// Allocator that reports a fixed buffer length chosen at construction. It returns a newly created
/// PooledBuffer2 of the requested length, zeroing its span only when the Clean flag is set.
/// </summary>
internal sealed class MemoryAllocator : MemoryAllocatorBase
{
    private readonly int bufferLength;

    public MemoryAllocator(int bufferLength) 
    {
        this.bufferLength = bufferLength;
    }

    protected internal override int GetBufferLength() 
    {
        return bufferLength;
    }

    public override System.Buffers.IMemoryOwner<T> Rent<T>(int length, AllocationOptions options = AllocationOptions.None)
    {
        PooledBuffer2<T> buffer = PooledBuffer2<T>.Create(length);

        if (EnumFlags.HasFlag(options, AllocationOptions.Clean))
        {
            buffer.GetSpan().Clear();
        }

        return buffer;
    }
}
