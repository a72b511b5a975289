/// <summary>
/// Thirteen members with implicit values 0 to 12. Apart from RestrictedLicense, each level appears
/// as a base member followed by no-subsetting, bitmaps-only and combined variants, in that order.
/// </summary>
internal enum EmbeddingPermission
{
	Installable,
	InstallableButNoSubsetting,
	InstallableButWithBitmapsOnly,
	InstallableButNoSubsettingAndWithBitmapsOnly,
	RestrictedLicense,
	PreviewAndPrint,
	PreviewAndPrintButNoSubsetting,
	PreviewAndPrintButWithBitmapsOnly,
	PreviewAndPrintButNoSubsettingAndWithBitmapsOnly,
	Editable,
	EditableButNoSubsetting,
	EditableButWithBitmapsOnly,
	EditableButNoSubsettingAndWithBitmapsOnly,
}
