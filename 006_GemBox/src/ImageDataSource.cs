/// <summary>
/// Image data origin: attachment, inline or unknown; Attachment is zero, the default value.
/// </summary>
internal enum ImageDataSource
{
	Attachment = 0,
	Inline = 1,
	Unknown = 2
}
