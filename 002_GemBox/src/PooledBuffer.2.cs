/*
 * Wraps a pooled buffer, reporting its count, capacity and memory and handing out byte spans taken
 * from ajhd; Dispose releases ajhd and ajhe once.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed partial class PooledBuffer<T> : IBufferSource, IDisposable where T : unmanaged, IBlittable<T> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public BufferAllocator Allocator {
        get => ajhg;
    }

    public int GetCount() => ajhh;
    public int GetCapacity() => ajhi;
    public ReadOnlyMemory<T> GetMemory() => ajhj;

    ByteBlock<byte> IBufferSource.__n3a71653233514b820d498612() => ajhd;

    /// <summary>
    /// Delegates to GetSpan, so both span kinds come from the same ajhd call.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ReadOnlySpan<byte> GetReadOnlySpan(int b)
    => GetSpan(b);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Span<byte> GetSpan(int b)
    => ajhd.aabg(b);

    public void Dispose() {
        // The ajhf guard makes repeat calls return early instead of calling Dispose on the nulled
        // fields.
        if( !ajhf ) {
            ajhf = true;

            ajhd.Dispose();
            ajhe.Dispose();
            ajhd = null;
            ajhe = null;
        }
    }
}
