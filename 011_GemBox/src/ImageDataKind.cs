/// <summary>
/// Image data kind: unknown (zero), bitmap or metafile.
/// </summary>
internal enum ImageDataKind
{
	ImageDataTypeUnknown = 0,
	ImageDataTypeBitmap = 1,
	ImageDataTypeMetafile = 2,
}
