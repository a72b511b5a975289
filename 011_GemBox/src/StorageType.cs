/// <summary>
/// Specifies the compound file storage element type.
/// </summary>
internal enum StorageType
{
	/// <summary>
	/// Zero marks an invalid element, so an unset type reads as invalid.
	/// </summary>
	StgInvalid		= 0,
	StgStorage		= 1,
	StgStream		= 2,
	StgLockbytes	= 3,
	StgProperty		= 4,
	StgRoot			= 5,
}
