/// <summary>
/// Receives an index range as an in parameter, together with a span of unmanaged elements of type
/// T.
/// </summary>
internal interface ISpanHandler<T> where T : unmanaged {
	void Invoke(in IndexRange range, System.Span<T> span);
}
