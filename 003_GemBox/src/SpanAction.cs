/// <summary>
/// Callback that receives a writable Span of T0 and returns nothing.
/// </summary>
internal delegate void SpanAction<T0>(global::System.Span<T0> p1);
