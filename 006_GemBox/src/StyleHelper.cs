/// <summary>
/// Extension shortcuts over StyleSpan: LimitTo passes the count to Limit, ToEnd calls Limit with
/// int.MaxValue to keep everything, and FromStart returns the child at index 0.
/// </summary>
internal static class StyleHelper {
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static StyleSpan LimitTo(this StyleSpan span, int count) {
		return span.Limit(count);
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static StyleSpan FromStart(this StyleSpan span) {
		return span.GetChild(0);
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static StyleSpan ToEnd(this StyleSpan span) {
		return span.Limit(int.MaxValue);
	}
}
