/// <summary>
/// A delegate that receives a span of T, which it can read or write in place.
/// </summary>
internal delegate void SpanCallback<T>(System.Span<T> span);
