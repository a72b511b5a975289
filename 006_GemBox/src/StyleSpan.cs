/// <summary>
/// Value provider that splits at an index and yields child, subrange and next spans.
/// </summary>
internal interface StyleSpan : IValueProvider
{
	void Split(int index, out StyleSpan left, out StyleSpan right);

	StyleSpan GetChild(int index);

	StyleSpan GetSubtree(int start, int length);

	StyleSpan GetNext(int index);
}
