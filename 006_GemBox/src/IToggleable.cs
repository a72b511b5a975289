/// <summary>
/// Anything that can report whether it is currently active.
/// </summary>
internal interface IToggleable
{
	bool IsActive();
}
