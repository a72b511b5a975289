using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;


internal static class SpanCopyHelper
{

	#region Methods (1)

	// Public methods (1) 

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void CopyWithZeroHeader(ReadOnlySpan<byte> subset, Span<byte> decoded)
	{
		decoded[0] = 0;
		decoded = decoded.Slice(1);

		subset.Slice(0, Math.Min(subset.Length, decoded.Length)).CopyTo(decoded);
	}

	#endregion Methods
}
