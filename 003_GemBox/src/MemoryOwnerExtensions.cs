/*
 * Inlined shortcuts that read an IMemoryOwner<T>'s Memory on each call, returning either its span
 * or its element count.
 */
using System;
using System.Buffers;
using System.Runtime.CompilerServices;

internal static class MemoryOwnerExtensions
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Span<T> AsSpan<T>(this IMemoryOwner<T> owner)
	{
		return owner.Memory.Span;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int GetLength<T>(this IMemoryOwner<T> owner)
	{
		return owner.Memory.Length;
	}
}
