/// <summary>
/// Passes a second BufferWriter sized by min(limit, 65536) when limit is positive, and a default
/// one otherwise.
/// </summary>
internal sealed class BoundedFontSourceContext : FontSourceContext {
	internal BoundedFontSourceContext(int limit) : base(new BufferWriter(), limit > 0 ? new BufferWriter(System.Math.Min(limit, 65536), 0.9) : new BufferWriter(), true, true, false, true, false, null) {
	}
}
