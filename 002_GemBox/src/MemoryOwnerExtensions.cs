/// <summary>
/// Inlined shortcuts over IMemoryOwner: one returns the owned memory as a span and the other
/// returns its length, meaningful only while the owner is not disposed.
/// </summary>
internal static class MemoryOwnerExtensions
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static System.Span<T> AsSpan<T>(this System.Buffers.IMemoryOwner<T> owner)
	{
		return owner.Memory.Span;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int GetItemCount<T>(this System.Buffers.IMemoryOwner<T> owner)
	{
		return owner.Memory.Length;
	}
}
