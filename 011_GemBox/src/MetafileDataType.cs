/// <summary>
/// Specifies the type of metafile data stored by the object.
/// </summary>
internal enum MetafileDataType : int
{
	/// <summary>
	/// Values start at 1, and zero has no member, so the default value is not a defined type.
	/// </summary>
	MetafileDataTypeWmf = 1,
	MetafileDataTypeWmfPlaceable = 2,
	MetafileDataTypeEmf = 3,
	MetafileDataTypeEmfPlusOnly = 4,
	MetafileDataTypeEmfPlusDual = 5,
}
