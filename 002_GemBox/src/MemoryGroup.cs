/*
 * Captures one or more memory buffers as arrays or pointers from which spans can be rebuilt
 * without keeping the owners. Kind says which set of fields is filled: a single byte array, array
 * segment or pointer, or the per-buffer arrays of the multi variants. The Create overloads choose
 * a kind from the first buffer and require every later buffer to match, returning default
 * otherwise. TryGetSpan then rebuilds the span for a buffer index.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
#nullable enable

internal struct MemoryGroup<T0>
	where T0 : struct
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public MarshalingKind Kind;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public byte[] ByteArray;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int ByteLength;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public T0[] Items;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int Offset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int Length;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public unsafe void* Pointer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int PointerLength;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public byte[][] ByteArrays;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int[] ByteLengths;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public T0[][] ItemArrays;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int[] Offsets;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int[] Lengths;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public unsafe void*[] Pointers;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int[] PointerLengths;

	public static unsafe MemoryGroup<T0> Create(IMemoryOwner<T0>[] owners)
	{
		int j;

		// owners[0] is read before any length check, so an empty array throws.
		IMemoryOwner<T0> first = owners[0];

		// Single memory.
		MemoryGroup<T0> group = default;
		if (owners.Length == 1)
		{
			if (first is PooledMemoryManager<T0> pooled)
			{
				group.Kind = MarshalingKind.SingleByteArray;
				group.ByteArray = pooled.GetBuffer();
				// The byte length comes from the memory's element count, not the buffer's size:
				// 100 elements of a 4-byte T0 give 400 bytes.
				group.ByteLength = first.Memory.Length * Unsafe.SizeOf<T0>();
				return group;
			}

			if (MemoryGroup<T0>.TryGetPointer(first, out void* pointer, out int length))
			{
				group.Kind = MarshalingKind.SinglePointer;
				group.Pointer = pointer;
				group.PointerLength = length;
			}

			// With neither a pooled manager nor a pointer, the group is returned with Kind at its
			// default value.
			return group;
		}

		// Multi memory.
		if (first is PooledMemoryManager<T0>)
		{
			group.Kind = MarshalingKind.MultiByteArray;
			group.ByteArrays = new byte[owners.Length][];
			group.ByteLengths = new int[owners.Length];
			// The first owner decides the kind; any later owner that is not a pooled manager makes
			// the whole result default.
			for (j = 0; j < owners.Length; j++)
			{
				IMemoryOwner<T0> owner = owners[j];
				if (owner is not PooledMemoryManager<T0> manager) // This should not happen.
					return default;

				group.ByteArrays[j] = manager.GetBuffer();
				group.ByteLengths[j] = owner.Memory.Length * Unsafe.SizeOf<T0>();
			}

			return group;
		}

		// Otherwise every owner must yield a pointer; if the first does not, the group stays
		// default.
		if (MemoryGroup<T0>.TryGetPointer(first, out void* firstPointer, out int firstLength))
		{
			group.Kind = MarshalingKind.MultiPointer;
			group.Pointers = new void*[owners.Length];
			group.PointerLengths = new int[owners.Length];
			for (int m = 0; m < owners.Length; m++)
			{
				if (!MemoryGroup<T0>.TryGetPointer(owners[m], out void* pointer, out int length)) // This should not happen.
					return default;

				group.Pointers[m] = pointer;
				group.PointerLengths[m] = length;
			}
		}

		return group;
	}

	public static MemoryGroup<T0> Create(Memory<T0>[] memories)
	{
		int k;

		MemoryGroup<T0> group = default;
		// Unlike the owner overload, an empty array gives default instead of throwing.
		if (memories.Length == 0)
			return group;

		// Single memory.
		if (memories.Length == 1)
		{
			// Only memory backed by an array is captured; any other memory leaves the group
			// default.
			if (MemoryMarshal.TryGetArray((ReadOnlyMemory<T0>)memories[0], out ArraySegment<T0> segment))
			{
				group.Kind = MarshalingKind.SingleArray;
				group.Items = segment.Array!;
				group.Offset = segment.Offset;
				group.Length = segment.Count;
			}

			return group;
		}

		// Multi memory.
		if (!MemoryMarshal.TryGetArray((ReadOnlyMemory<T0>)memories[0], out ArraySegment<T0> _))
			return group;

		group.Kind = MarshalingKind.MultiArray;
		group.ItemArrays = new T0[memories.Length][];
		group.Offsets = new int[memories.Length];
		group.Lengths = new int[memories.Length];
		for (k = 0; k < memories.Length; k++)
		{
			if (!MemoryMarshal.TryGetArray((ReadOnlyMemory<T0>)memories[k], out ArraySegment<T0> part)) // This should not happen.
				return default;

			group.ItemArrays[k] = part.Array!;
			group.Offsets[k] = part.Offset;
			group.Lengths[k] = part.Count;
		}

		return group;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public unsafe bool TryGetSpan(int index, out Span<T0> span)
	{
		// index is ignored by the single kinds, while for multi kinds an out-of-range index throws
		// from the array access; kinds not listed give false.
		switch (this.Kind)
		{
			// Single memory.
			case MarshalingKind.SingleByteArray:
				span = MemoryMarshal.Cast<byte, T0>(this.ByteArray.AsSpan(0, this.ByteLength));
				return true;
			case MarshalingKind.SingleArray:
				span = new Span<T0>(this.Items, this.Offset, this.Length);
				return true;
			case MarshalingKind.SinglePointer:
				span = new Span<T0>(this.Pointer, this.PointerLength);
				return true;

			// Multi memory.
			case MarshalingKind.MultiByteArray:
				span = MemoryMarshal.Cast<byte, T0>(this.ByteArrays[index].AsSpan(0, this.ByteLengths[index]));
				return true;
			case MarshalingKind.MultiArray:
				span = new Span<T0>(this.ItemArrays[index], this.Offsets[index], this.Lengths[index]);
				return true;
			case MarshalingKind.MultiPointer:
				span = new Span<T0>(this.Pointers[index], this.PointerLengths[index]);
				return true;

			default:
				span = default;
				return false;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static unsafe bool TryGetPointer(IMemoryOwner<T0> owner, out void* pointer, out int length)
	{
		// Pinned buffers report their own element count, while PooledBuffer2 takes the length from
		// its Memory.
		if (owner is IPinnedBuffer<T0> pinned)
		{
			pointer = pinned.GetPointer();
			length = pinned.GetElementCount();
			return true;
		}

		if (owner is PooledBuffer2<T0> pooled)
		{
			pointer = pooled.GetPointer();
			length = owner.Memory.Length;
			return true;
		}

		pointer = null;
		length = 0;
		return false;
	}
}
