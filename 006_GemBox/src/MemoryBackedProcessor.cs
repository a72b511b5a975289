/*
 * Builds a processor over an unmanaged element type that implements IBlittable of itself: the
 * context, buffer pool and scheduler go to the base class, while the compute queue is kept here.
 */
using System.Buffers;
using System.Runtime.CompilerServices;

internal sealed class MemoryBackedProcessor<T> : ProcessorBase<T> where T : unmanaged, IBlittable<T>
{
	private readonly ComputeQueue computeQueue;

	public MemoryBackedProcessor(ComputeContext context, ComputeQueue queue, BufferPool<T> pool, WorkScheduler scheduler) : base(context, pool, scheduler)
	{
		computeQueue = queue;
	}

	/// <summary>
	/// Holds, as one immutable value, the context, scheduler, layout, a float buffer and an element
	/// buffer, together with the converter between elements.
	/// </summary>
	private readonly struct OwnedBufferState : IBufferState
	{
		private readonly ComputeContext context;
		private readonly WorkScheduler scheduler;
		private readonly DataLayout<T> layout;
		private readonly IMemoryOwner<float> floatBuffer;
		private readonly IMemoryOwner<T> elementBuffer;
		private readonly ElementConverter<T> converter;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public OwnedBufferState(ComputeContext context, WorkScheduler scheduler, DataLayout<T> layout, IMemoryOwner<float> floatBuffer, IMemoryOwner<T> elementBuffer, ElementConverter<T> converter)
		{
			this.context = context;
			this.scheduler = scheduler;
			this.layout = layout;
			this.floatBuffer = floatBuffer;
			this.elementBuffer = elementBuffer;
			this.converter = converter;
		}
	}
}
