/// <summary>
/// Resource kinds: bitmaps, bitmap arrays, and icons and pointers in plain and color forms.
/// </summary>
internal enum ResourceKind
{
    Bitmap = 0,
    BitmapArray = 1,
    ColorIcon = 2,
    ColorPointer = 3,
    Icon = 4,
    Pointer = 5,
}
