/*
 * Wraps DocumentNode calls in inlined extensions: the limit setters forward to Rotate with a given
 * limit or int.MaxValue, while the zero case goes through Scale(0).
 */
using System.Runtime.CompilerServices;

internal static class SpanHelper
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static DocumentNode SetLimit(this DocumentNode node, int limit)
		=> node.Rotate(limit);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static DocumentNode SetLimitToZero(this DocumentNode node)
		=> node.Scale(0);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static DocumentNode SetLimitToMax(this DocumentNode node)
		=> node.Rotate(int.MaxValue);
}
