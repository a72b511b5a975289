/*
 * Two readonly parameter structs that each bundle a block's row and column bounds, a memory
 * allocator and an operation struct. One requires ISpanHandler<T> and the other requires
 * ISpanCopier<T>. Both constructors are marked for aggressive inlining and take the operation by
 * in reference, which avoids copying it at the call site.
 */
using System.Runtime.CompilerServices;

internal static partial class ParallelLoops
{
	private readonly struct BlockParams<TOperation, T> where TOperation : struct, ISpanHandler<T> where T : unmanaged
	{
		public readonly int MinRow;
		public readonly int MaxRow;
		public readonly int MinColumn;
		public readonly int MaxColumn;
		public readonly MemoryPoolBase Allocator;
		public readonly TOperation Operation;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public BlockParams(int minRow, int maxRow, int minColumn, int maxColumn, MemoryPoolBase allocator, in TOperation operation)
		{
			MinRow = minRow;
			MaxRow = maxRow;
			MinColumn = minColumn;
			MaxColumn = maxColumn;
			Allocator = allocator;
			// TOperation is a struct, so this assignment stores a copy; later changes to the
			// caller's instance do not reach this block.
			Operation = operation;
		}
	}

	private readonly struct ParamsBlock<TOperation, T> where TOperation : struct, ISpanCopier<T> where T : unmanaged
	{
		public readonly int MinRow;
		public readonly int MaxRow;
		public readonly int MinColumn;
		public readonly int MaxColumn;
		public readonly MemoryPoolBase Allocator;
		public readonly TOperation Operation;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ParamsBlock(int minRow, int maxRow, int minColumn, int maxColumn, MemoryPoolBase allocator, in TOperation operation)
		{
			MinRow = minRow;
			MaxRow = maxRow;
			MinColumn = minColumn;
			MaxColumn = maxColumn;
			Allocator = allocator;
			// As in BlockParams, the operation is copied into the readonly field, so this block
			// keeps its own copy.
			Operation = operation;
		}
	}
}
