/*
 * Exposes a native memory block as Memory<T> through the MemoryManager<T> contract. Allocate sizes
 * the block as length × SizeOf<T> bytes, so 100 ints take 400 bytes. Pin and Acquire both call the
 * block's cecq, and Unpin and Release both call its cecr. A MemoryHandle returned by Pin carries
 * this object as its pinnable, so disposing the handle leads back to Unpin.
 */
namespace GemBox.Document
{
    using System;
    using System.Buffers;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading;

    internal sealed class NativeMemoryManager<T> : MemoryManager<T>, IPinnableOwner, IPinnedMemoryOwner<T> where T : struct
    {
        public unsafe void* GetPointer()
        {
            return this.block.bkrg().bqnv();
        }

        public int GetLength()
        {
            return this.length;
        }

        public override unsafe Span<T> GetSpan() => new Span<T>(GetPointer(), this.length);

        public override unsafe MemoryHandle Pin(int elementIndex = 0)
        {
            this.block.cecq();
            // Unsafe.Add steps by elementIndex elements of T, not bytes.
            void* pointer = Unsafe.Add<T>(this.GetPointer(), elementIndex);
            IPinnable pinnable = this;
            return new MemoryHandle(pointer, default, pinnable);
        }


        protected override void Dispose(bool disposing)
        {
            // The atomic exchange lets only the first Dispose call reach block.Dispose, even when
            // calls repeat or race.
            if (Interlocked.Exchange(ref this.disposed, 1) == 1)
                return;
            block.Dispose();
        }

        public override void Unpin() => this.block.cecr();

        public void Acquire()
        {
            this.block.cecq();
        }

        public void Release()
        {
            this.block.cecr();
        }

        public static NativeMemoryManager<T> Allocate(int length)
        {
            return new NativeMemoryManager<T>(length, new MemoryBlock.Allocation(NativeAllocator.bqny(length * Unsafe.SizeOf<T>())));
        }

        public NativeMemoryManager(int length, MemoryBlock block)
        {
            this.length = length;
            this.block = block;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int length;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly MemoryBlock block;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int disposed;
    }
}
