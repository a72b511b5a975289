/// <summary>
/// Entry value layouts, numbered from SID at zero through SID_SID_Number at six.
/// </summary>
internal enum EntryCategory
{
	SID = 0,
	Boolean = 1,
	Number = 2,
	Array = 3,
	Delta = 4,
	NumberNumber = 5,
	SID_SID_Number = 6,
}
