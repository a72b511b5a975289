/// <summary>
/// Chooses between no corner treatment and the standard one.
/// </summary>
internal enum CornerMode
{
	None,
	Standard
}
