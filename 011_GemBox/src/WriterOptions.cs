/// <summary>
/// Writer options: None is the default, and DisableFormatting turns formatting off.
/// </summary>
internal enum WriterOptions
{
	None = 0,
	DisableFormatting = 1,
}
