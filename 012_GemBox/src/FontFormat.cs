/// <summary>
/// Font file format kinds; Unknown is 0 and therefore the default.
/// </summary>
internal enum FontFormat
{
    Unknown = 0,
    CompositeFamily = 1,
    TrueTypeOpenCollection = 2,
    TrueType = 3,
    OpenType = 4,
    Bitmap = 5,
    BitmapApple = 6,
    Type1 = 7,
    CFF = 8,
}
