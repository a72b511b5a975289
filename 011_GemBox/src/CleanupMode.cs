/// <summary>
/// Represents the cleaning type.
/// </summary>
internal enum CleanupMode
{
	/// <summary>
	/// Clean not requested.
	/// </summary>
	None = 0,
	
	/// <summary>
	/// Clean requested.
	/// </summary>
	Clean,
}
