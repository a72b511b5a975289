/// <summary>
/// Line numbering choice: none, continuous, or restarting at each new page or section.
/// </summary>
internal enum LineNumberRestart
{
	None,
	Continuous,
	NewPage,
	NewSection
}
