/// <summary>
/// Aliases share values: Local and Bookmark are both 0 and Web and Url are both 1, so a stored
/// value cannot show which name was used.
/// </summary>
internal enum HyperlinkTarget
{
	Local = 0,
	Bookmark = 0,
	Web = 1,
	Url = 1,
	File = 2
}
