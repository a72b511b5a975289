/// <summary>
/// Says whether linked content stays read-only or gets updated.
/// </summary>
internal enum LinkUpdateMode
{
	ReadOnly,
	Update
}
