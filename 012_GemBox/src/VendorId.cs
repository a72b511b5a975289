/// <summary>
/// Vendor identifiers as 32-bit unsigned signatures, with 0 meaning not identified.
/// </summary>
internal enum VendorId : uint
{
    NotIdentified = 0u,
    AppleComputerInc = 1095782476u,
    MicrosoftCorporation = 1297303124u,
    SiliconGraphicsInc = 1397180704u,
    SunMicrosystemsInc = 1398099543u,
}
