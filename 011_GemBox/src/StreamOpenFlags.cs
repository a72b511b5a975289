/// <summary>
/// Flags for opening a stream; Default is one rather than zero, so the empty combination has no
/// name.
/// </summary>
internal enum StreamOpenFlags
{
	Default = 1,
	SectorRecycle = 2,
	EraseFreeSectors = 4,
	NoValidationException = 8,
	LeaveOpen = 16,
}
