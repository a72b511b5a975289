/// <summary>
/// Represents the platform signature of a color profile creator.
/// </summary>
internal enum ProfileCreator : uint
{
	/// <summary>
	/// Creator not identified.
	/// </summary>
	NotIdentified = 0,
	/// <summary>
	/// Apple Computer, Inc.
	/// </summary>
	AppleComputerInc = 1095782476,
	/// <summary>
	/// Microsoft Corporation.
	/// </summary>
	MicrosoftCorporation = 1297303124,
	/// <summary>
	/// Silicon Graphics, Inc.
	/// </summary>
	SiliconGraphicsInc = 1397180704,
	/// <summary>
	/// Sun Microsystems, Inc.
	/// </summary>
	SunMicrosystemsInc = 1398099543,
}
