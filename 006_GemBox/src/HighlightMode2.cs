/// <summary>
/// Highlight choices, each mapped to a one-letter field name: A, B, S or N.
/// </summary>
internal enum HighlightMode2
{
	[FieldName("A", false)]
	Always,
	[FieldName("B", false)]
	ContentTooBig,
	[FieldName("S", false)]
	ContentTooSmall,
	[FieldName("N", false)]
	Never
}
