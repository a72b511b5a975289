/// <summary>
/// Power-of-two values let members combine with bitwise OR. There is no Flags attribute, so a
/// combination prints as a number.
/// </summary>
internal enum ContourFlags
{
	None = 0,
	OpenStart = 1,
	OpenEnd = 2,
	LocalMax = 4,
	LocalMin = 8
}
