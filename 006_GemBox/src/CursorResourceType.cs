/// <summary>
/// Cursor resource kinds, numbered from zero in declaration order, starting with Bitmap.
/// </summary>
internal enum CursorResourceType
{
	Bitmap = 0,
	BitmapArray,
	ColorIcon,
	ColorPointer,
	Icon,
	Pointer
}
