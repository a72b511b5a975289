/// <summary>
/// Unsigned vendor codes; NotIdentified is zero and the other members are fixed identifiers.
/// </summary>
internal enum VendorId : uint
{
	NotIdentified = 0u,
	AppleComputerInc = 1095782476u,
	MicrosoftCorporation = 1297303124u,
	SiliconGraphicsInc = 1397180704u,
	SunMicrosystemsInc = 1398099543u,
}
