/// <summary>
/// Folder view modes, where only Custom, Details, Tile and Hidden carry field names, and Custom's
/// name is null.
/// </summary>
internal enum FolderViewMode
{
	[FieldName(null, false)]
	Custom,
	[FieldName("D", false)]
	Details,
	[FieldName("T", false)]
	Tile,
	[FieldName("H", false)]
	Hidden,
	FilmStrip,
	FreeForm,
	Linear,
	Tree
}
