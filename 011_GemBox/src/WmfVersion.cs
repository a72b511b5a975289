/// <summary>
/// Two metafile versions with the hex values 0x0100 and 0x0300. Other values cast to unnamed
/// members.
/// </summary>
internal enum WmfVersion
{
	METAVERSION100 = 0x0100,
	METAVERSION300 = 0x0300
}
