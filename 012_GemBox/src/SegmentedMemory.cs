/*
 * Captures where the segments of a buffer set live, so that a Span<T> over any one segment can be
 * rebuilt later without going through Memory<T>. FromMemoryOwners recognises two pooled and native
 * owner types. FromMemories accepts array-backed Memory<T> values. Each records one Layout and
 * fills only the fields that layout uses. TryGetSpan then switches on Layout to turn those fields
 * back into a span for a given segment index. If any segment does not fit the layout chosen from
 * the first one, the factories return an empty struct instead of a partial description.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Single* fields describe a lone segment. Each Multi* array holds one entry per segment at
/// matching indexes. Fields outside the group named by Layout stay null or zero.
/// </summary>
internal struct SegmentedMemory<T> where T : struct
{
    /// <summary>
    /// Set only by the factory methods. TryGetSpan reads it to decide which field group to use.
    /// </summary>
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public BufferAccessMode Layout;
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public byte[] SingleBytes;
    /// <summary>
    /// A length in bytes, not elements. TryGetSpan converts it back to a T count with
    /// MemoryMarshal.Cast.
    /// </summary>
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int SingleByteLength;
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T[] SingleArray;
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int SingleOffset;
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int SingleCount;
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public unsafe void* SinglePointer;
    /// <summary>
    /// Passed straight to the Span&lt;T&gt; pointer constructor, which treats it as an element
    /// count.
    /// </summary>
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int SinglePointerLength;
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public byte[][] MultiBytes;
    /// <summary>
    /// Byte lengths per segment, the same unit as SingleByteLength.
    /// </summary>
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int[] MultiByteLengths;
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T[][] MultiArrays;
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int[] MultiOffsets;
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int[] MultiCounts;
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public unsafe void*[] MultiPointers;
    /// <summary>
    /// Element counts per segment, used like SinglePointerLength.
    /// </summary>
    [SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    [SuppressMessage("Style", "IDE0044:Add readonly modifier")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int[] MultiPointerLengths;

    /// <summary>
    /// The first owner's type picks the layout for the whole set. A lone owner that is neither a
    /// PooledBuffer5 nor a pointer-backed owner leaves the result with no layout set.
    /// </summary>
    public static unsafe SegmentedMemory<T> FromMemoryOwners(IMemoryOwner<T>[] owners)
    {
        // An empty array throws IndexOutOfRangeException here, before any layout is chosen.
        var first = owners[0];
        var result = new SegmentedMemory<T>();

        if (owners.Length == 1)
        {
            if ((object) first is PooledBuffer5<T> typedByteOwner)
            {
                result.Layout = BufferAccessMode.SingleByteArray;
                result.SingleBytes = typedByteOwner.GetBuffer();
                // Converted to bytes so the raw byte buffer can be sliced; for example, 100 ints
                // give 100 × 4 = 400 bytes.
                result.SingleByteLength = first.Memory.Length * Unsafe.SizeOf<T>();
            }
            else if (TryGetIMemoryOwnerNativePointer(first, out var pointer, out var length))
            {
                result.Layout = BufferAccessMode.SinglePointer;
                result.SinglePointer = pointer;
                result.SinglePointerLength = length;
            }
        }
        else if ((object) first is PooledBuffer5<T>)
        {
            result.Layout = BufferAccessMode.MultiByteArray;
            result.MultiBytes = new byte[owners.Length][];
            result.MultiByteLengths = new int[owners.Length];

            for (int i = 0; i < owners.Length; i++)
            {
                // One owner of another type discards the whole description, including entries
                // already filled, by returning a blank struct.
                if (owners[i] is not PooledBuffer5<T> typedByteOwner)
                    return default;

                result.MultiBytes[i] = typedByteOwner.GetBuffer();
                result.MultiByteLengths[i] = owners[i].Memory.Length * Unsafe.SizeOf<T>();
            }
        }
        else if (TryGetIMemoryOwnerNativePointer(first, out void* firstNativePointer, out int firstLength))
        {
            result.Layout = BufferAccessMode.MultiPointer;
            result.MultiPointers = new void*[owners.Length];
            result.MultiPointerLengths = new int[owners.Length];

            for (int i = 0; i < owners.Length; i++)
            {
                // Reuses the first owner's out variables for every owner. Any owner without a
                // native pointer aborts with a blank struct.
                if (!TryGetIMemoryOwnerNativePointer(owners[i], out firstNativePointer, out firstLength))
                    return default;

                result.MultiPointers[i] = firstNativePointer;
                result.MultiPointerLengths[i] = firstLength;
            }
        }

        return result;
    }

    /// <summary>
    /// Only array-backed memories can be described, because the layout stores each array with its
    /// offset and count. Other memories leave the result without a layout.
    /// </summary>
    public static SegmentedMemory<T> FromMemories(Memory<T>[] memories)
    {
        var result = new SegmentedMemory<T>();

        if (memories.Length == 0)
            return result;

        if (memories.Length == 1)
        {
            if (MemoryMarshal.TryGetArray<T>(memories[0], out var segment))
            {
                result.Layout = BufferAccessMode.SingleArray;
                result.SingleArray = segment.Array;
                result.SingleOffset = segment.Offset;
                result.SingleCount = segment.Count;
            }

            return result;
        }

        // If the first memory is not array-backed, the result keeps no layout. A later failure
        // inside the loop returns a blank struct instead.
        if (!MemoryMarshal.TryGetArray<T>(memories[0], out var firstSegment))
            return result;

        result.Layout = BufferAccessMode.MultiArray;
        result.MultiArrays = new T[memories.Length][];
        result.MultiOffsets = new int[memories.Length];
        result.MultiCounts = new int[memories.Length];

        for (int i = 0; i < memories.Length; i++)
        {
            if (!MemoryMarshal.TryGetArray<T>(memories[i], out var currentSegment))
                return default;

            result.MultiArrays[i] = currentSegment.Array;
            result.MultiOffsets[i] = currentSegment.Offset;
            result.MultiCounts[i] = currentSegment.Count;
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining), SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    public unsafe bool TryGetSpan(int position, out Span<T> span)
    {
        switch (Layout)
        {
            case BufferAccessMode.SingleByteArray:
                // Cast divides the byte length by the size of T, so 400 bytes give 100 ints; this
                // reverses the multiplication done in FromMemoryOwners.
                span = MemoryMarshal.Cast<byte, T>(SingleBytes.AsSpan(0, SingleByteLength));
                return true;

            case BufferAccessMode.SingleArray:
                span = new Span<T>(SingleArray, SingleOffset, SingleCount);
                return true;

            case BufferAccessMode.SinglePointer:
                span = new Span<T>(SinglePointer, SinglePointerLength);
                return true;

            case BufferAccessMode.MultiByteArray:
                span = MemoryMarshal.Cast<byte, T>(MultiBytes[position].AsSpan(0, MultiByteLengths[position]));
                return true;

            case BufferAccessMode.MultiArray:
                span = new Span<T>(MultiArrays[position], MultiOffsets[position], MultiCounts[position]);
                return true;

            case BufferAccessMode.MultiPointer:
                span = new Span<T>(MultiPointers[position], MultiPointerLengths[position]);
                return true;

            default:
                span = default;
                return false;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining), SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression")]
    private static unsafe bool TryGetIMemoryOwnerNativePointer(IMemoryOwner<T> owner, out void* pointer, out int length)
    {
        if ((object) owner is NativeMemoryOwner<T> converter)
        {
            pointer = converter.GetPointer();
            length = converter.GetLength();
            return true;
        }

        if ((object) owner is PooledBuffer2<T> native)
        {
            pointer = native.GetPointer();
            // The length comes from the owner's Memory, so it is an element count, matching what
            // the Span pointer constructor expects.
            length = owner.Memory.Length;
            return true;
        }

        pointer = null;
        length = 0;
        return false;
    }
}
