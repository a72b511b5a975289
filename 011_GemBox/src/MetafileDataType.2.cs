/// <summary>
/// Metafile kinds: WMF, placeable WMF, EMF, EMF+ only and dual. No member is zero.
/// </summary>
internal enum MetafileDataType
{
	MetafileDataTypeWmf = 1,
	MetafileDataTypeWmfPlaceable = 2,
	MetafileDataTypeEmf = 3,
	MetafileDataTypeEmfPlusOnly = 4,
	MetafileDataTypeEmfPlusDual = 5,
}
