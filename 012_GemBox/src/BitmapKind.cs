/// <summary>
/// Six bitmap kinds numbered 0 to 5, with Bitmap as the zero default.
/// </summary>
internal enum BitmapKind : int
{
    Bitmap = 0,
    BitmapArray = 1,
    ColorIcon = 2,
    ColorPointer = 3,
    Icon = 4,
    Pointer = 5,
}
