/// <summary>
/// Hatch styles stored as uint and numbered from 6 through 11: solid or dithered fills in plain,
/// text or background color.
/// </summary>
internal enum HatchStyle2 : uint
{
	HS_SOLIDCLR = 6u,
	HS_DITHEREDCLR,
	HS_SOLIDTEXTCLR,
	HS_DITHEREDTEXTCLR,
	HS_SOLIDBKCLR,
	HS_DITHEREDBKCLR
}
