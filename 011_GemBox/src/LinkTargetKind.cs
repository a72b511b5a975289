/// <summary>
/// Link targets with aliases: Bookmark equals Local and Url equals Web, so ToString may return
/// either name.
/// </summary>
internal enum LinkTargetKind
{
	Local = 0,
	Bookmark = 0,
	Web = 1,
	Url = 1,
	File = 2,
}
