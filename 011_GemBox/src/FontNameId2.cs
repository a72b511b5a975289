/*
 * Names font name-record IDs with explicit values. IDs 3, 4, 14, 15, 18 and 20 have no member and
 * cast to unnamed values.
 */
using System.ComponentModel;

internal enum FontNameId2
{
	Copyright = 0,
	Win32FamilyName = 1,
	Win32FaceName = 2,
	VersionString = 5,
	PostScriptName = 6,
	Trademark = 7,
	ManufacturerName = 8,
	DesignerName = 9,
	Description = 10,
	VendorUrl = 11,
	DesignerUrl = 12,
	LicenseDescription = 13,
	FamilyName = 16,
	FaceName = 17,
	SampleText = 19,
	WWSFamilyName = 21,
	WWSFaceName = 22,
}
