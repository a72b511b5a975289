/// <summary>
/// Numbers font name identifiers as ushort values from 0, with explicit jumps to 16 and 19 that
/// leave 15 and 18 without a member.
/// </summary>
internal enum FontNameId : ushort
{
	CopyrightNotice,
	FontFamilyName,
	FontSubfamilyName,
	UniqueFontID,
	FullFontName,
	Version,
	PostscriptName,
	Trademark,
	Manufacturer,
	Designer,
	Description,
	VendorUrl,
	DesignerUrl,
	LicenseDescription,
	LicenseInfoUrl,
	TypographicFamilyName = 16,
	TypographicSubfamilyName,
	SampleText = 19
}
