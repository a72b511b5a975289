/// <summary>
/// Two file access modes; Read is zero, so it is the default value.
/// </summary>
internal enum FileAccessMode
{
	Read,
	Write
}
