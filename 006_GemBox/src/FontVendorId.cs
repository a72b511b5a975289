/// <summary>
/// Font vendor identifiers held as 32-bit unsigned codes; zero means no vendor identified.
/// </summary>
internal enum FontVendorId : uint
{
	NotIdentified = 0u,
	AppleComputerInc = 1095782476u,
	MicrosoftCorporation = 1297303124u,
	SiliconGraphicsInc = 1397180704u,
	SunMicrosystemsInc = 1398099543u
}
