/*
 * Allocates plain managed arrays of T for MemoryPoolBase callers, rejecting negative lengths and
 * requests whose byte size exceeds GetDefaultMemoryBytes().
 */
using System.Buffers;
using System.Runtime.CompilerServices;

internal sealed class SimpleMemoryAllocator : MemoryPoolBase {
    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleMemoryAllocator"/> class.
    /// </summary>
    public SimpleMemoryAllocator() {
    }
    /// <inheritdoc/>
    protected internal override int GetAlignment() {
        return int.MaxValue;
    }
    /// <inheritdoc/>
    public override IMemoryOwner<T> Rent<T>(int length, AllocationFlags flags = AllocationFlags.None) {
        if (length < 0)
            throw new AllocationException($"{ResourceStrings.ResolveString(1898410681)}{length}{ResourceStrings.ResolveString(1898442050)}");
        // The product is computed in ulong so it cannot overflow; e.g. 1000 elements of a 4-byte T
        // give 4000 bytes to compare against the limit.
        var size = (ulong) length*(ulong)Unsafe.SizeOf<T>();
        if (size > (ulong) GetDefaultMemoryBytes())
            throw new AllocationException($"{ResourceStrings.ResolveString(1898410690)}{size}{ResourceStrings.ResolveString(1898410770)}{GetDefaultMemoryBytes()}{ResourceStrings.ResolveString(1898442050)}");
        return new ArrayMemoryOwner<T>(new T[length]);
    }
}
