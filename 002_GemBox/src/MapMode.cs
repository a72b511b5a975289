/// <summary>
/// Mapping modes stored as unsigned values starting at 1. No member has the value zero.
/// </summary>
internal enum MapMode : uint {
	MM_TEXT = 1u,
	MM_LOMETRIC = 2u,
	MM_HIMETRIC = 3u,
	MM_LOENGLISH = 4u,
	MM_HIENGLISH = 5u,
	MM_TWIPS = 6u,
	MM_ISOTROPIC = 7u,
	MM_ANISOTROPIC = 8u,
}
