/*
 * Writes a zero byte first, then copies the message after it, cutting off whatever exceeds the
 * remaining space; an empty destination throws.
 */
using System;
using System.Runtime.CompilerServices;

internal static class SpanHelper
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void CopyWithLeadingZero(ReadOnlySpan<byte> message, Span<byte> paddedMessage)
	{
		paddedMessage[0] = 0;
		paddedMessage = paddedMessage.Slice(1);
		message.Slice(0, Math.Min(message.Length, paddedMessage.Length)).CopyTo(paddedMessage);
	}
}
