/// <summary>
/// Name-record IDs numbered as in the OpenType name table; the numbering skips 3, 4, 14, 15, 18 and
/// 20, which have no member here.
/// </summary>
internal enum FontNameId : int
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
