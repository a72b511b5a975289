/*
 * Only the first four members carry CMapInfo codes, Custom with a null one; the rest have none.
 */
namespace GemBox.Presentation;

enum FolderViewMode
{
	[CMapInfo(null, false)]
	Custom,
	[CMapInfo("D", false)]
	Details,
	[CMapInfo("T", false)]
	Tile,
	[CMapInfo("H", false)]
	Hidden,
	FilmStrip,
	FreeForm,
	Linear,
	Tree,
}
