/// <summary>
/// The numbers are fixed: Registered is 0, CF_BITMAP 2, CF_METAFILEPICT 3 by following it, CF_DIB 8
/// and CF_ENHMETAFILE 14.
/// </summary>
internal enum ClipboardFormat
{
	/// <summary>
	/// Specifies registered clipboard format.
	/// </summary>
	Registered,
	/// <summary>
	/// Specifies a Windows bitmap clipboard format.
	/// </summary>
	CF_BITMAP = 2,
	/// <summary>
	/// Specifies a Windows metafile clipboard format.
	/// </summary>
	CF_METAFILEPICT,
	/// <summary>
	/// Specifies a Windows bitmap clipboard format.
	/// </summary>
	CF_DIB = 8,
	/// <summary>
	/// Specifies a Windows enhanced metafile clipboard format.
	/// </summary>
	CF_ENHMETAFILE = 14
}
