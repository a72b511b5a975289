/// <summary>
/// Adds a render width and height to the settings of a page source.
/// </summary>
internal interface ExportSettings2 : PageSource
{
	int GetRenderWidth();

	int GetRenderHeight();
}
