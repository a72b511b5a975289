/// <summary>
/// Specifies the font embedding permissions.
/// </summary>
internal enum FontEmbeddingPermission
{
	/// <summary>
	/// Installable, PreviewAndPrint and Editable each start a run of four values: the base, then +1
	/// no subsetting, +2 bitmaps only and +3 both; for example, Editable 9 + 3 = 12.
	/// </summary>
	Installable = 0,
	
	InstallableButNoSubsetting = 1,

	InstallableButWithBitmapsOnly = 2,

	InstallableButNoSubsettingAndWithBitmapsOnly = 3,
	
	/// <summary>
	/// RestrictedLicense has no variants, so PreviewAndPrint starts at 5.
	/// </summary>
	RestrictedLicense = 4,
	
	PreviewAndPrint = 5,

	PreviewAndPrintButNoSubsetting = 6,

	PreviewAndPrintButWithBitmapsOnly = 7, 

	PreviewAndPrintButNoSubsettingAndWithBitmapsOnly = 8, 

	Editable = 9,

	EditableButNoSubsetting = 10,

	EditableButWithBitmapsOnly = 11,

	EditableButNoSubsettingAndWithBitmapsOnly = 12,
}
