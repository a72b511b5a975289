/*
 * Constructors for two batch structs. Each captures a row range from start to end, the image width
 * and height, a memory allocator, and either a scanline processor or a row operation. The struct
 * constraints on the type parameters let each batch hold its processor or operation inline rather
 * than boxed.
 */
using System.Runtime.CompilerServices;

internal static partial class VertexBatchTypes
{
	private readonly partial struct BatchHeader<TProcessor, TValue>
		where TProcessor : struct, IScanlineProcessor<TValue>
		where TValue : unmanaged
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public BatchHeader(int start, int end, int width, int height, MemoryAllocatorBase allocator, in TProcessor processor)
		{
			this.start = start;
			this.end = end;
			this.width = width;
			this.height = height;
			this.allocator = allocator;
			// The processor is passed by in-reference, but storing it in the field copies the
			// struct into the batch.
			this.processor = processor;
		}
	}

	private readonly partial struct BatchDescriptor<TOperation, TValue>
		where TOperation : struct, IRowOperation<TValue>
		where TValue : unmanaged
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public BatchDescriptor(int start, int end, int width, int height, MemoryAllocatorBase allocator, in TOperation operation)
		{
			this.start = start;
			this.end = end;
			this.width = width;
			this.height = height;
			this.allocator = allocator;
			// The operation is passed by in-reference, but storing it in the field copies it into
			// the descriptor.
			this.operation = operation;
		}
	}
}
