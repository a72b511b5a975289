/// <summary>
/// Two layout modes; Content is the zero default.
/// </summary>
internal enum LayoutMode
{
	Content,
	Reading
}
