/*
 * Two pixel kernels wire their dependencies into base classes and bundle per-call state into
 * readonly structs that implement IStrokeSetter. Each struct constructor only captures references
 * it is given, such as the memory pool, rented buffers, an image buffer and sizes, without copying
 * buffer contents or disposing them.
 */
using System.Buffers;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

internal sealed class SparseMatrixKernel<T> : KernelBase<T> where T : unmanaged, IPixel<T>
{
    /// <summary>
    /// Forwards every argument unchanged to KernelBase and adds no state here.
    /// </summary>
    public SparseMatrixKernel(RenderContext2 owner, int length, bool initializeArray, int trail, Canvas3<T> canvas, BoxRect memoryPool) : base(owner, length, initializeArray, trail, canvas, memoryPool) { }

    private readonly partial struct RowIndexState : IStrokeSetter
    {
        /// <summary>
        /// The rented int buffer is stored, not released, so whoever rented it must keep it alive
        /// while this state is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public RowIndexState(BoxRect memoryPool, IMemoryOwner<int> tmp, ImageBuffer<T> buffer, int bufferLength) { pool = memoryPool; rowIndices = tmp; this.buffer = buffer; this.bufferLength = bufferLength; }
    }

    private readonly partial struct RowIndexScaledState : IStrokeSetter
    {
        /// <summary>
        /// Like the row-index state, plus a float scale factor; the length is taken in bytes rather
        /// than elements.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public RowIndexScaledState(BoxRect memoryPool, IMemoryOwner<int> ptrs, ImageBuffer<T> tmpPtrs, int tmpBufLenBytes, float scaleFactor) { pool = memoryPool; rowIndices = ptrs; buffer = tmpPtrs; bufferBytes = tmpBufLenBytes; scale = scaleFactor; }
    }
}

internal sealed partial class ScaleKernel<T> : ScaleKernelBase<T> where T : unmanaged, IPixel<T>
{
    /// <summary>
    /// The base gets only owner, canvas and pool; the factory lives solely in this class.
    /// </summary>
    public ScaleKernel(RenderContext2 owner, RenderFactory factory, Canvas3<T> canvas, BoxRect memoryPool) : base(owner, canvas, memoryPool) => this.factory = factory;

    private readonly partial struct ScaleState : IStrokeSetter
    {
        /// <summary>
        /// Captures the float weight buffer and the T pixel buffer alongside the blend strategy.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ScaleState(RenderContext2 owner, BoxRect memoryPool, BlendStrategy<T> blendStrategy, IMemoryOwner<float> ptrs, IMemoryOwner<T> tmpPtrs, ImageBuffer<T> imageBuffer)
        { context = owner; pool = memoryPool; blend = blendStrategy; weights = ptrs; pixels = tmpPtrs; buffer = imageBuffer; }
    }
}
