/// <summary>
/// Graphics object types.
/// </summary>
internal enum GdiObjectType
{
    /// <summary>
    /// Values follow the EMF+ object type numbering, and Invalid is the 0 default.
    /// </summary>
    Invalid = 0,
    Brush = 1,
    Pen = 2,
    Path = 3,
    Region = 4,
    Image = 5,
    Font = 6,
    StringFormat = 7,
    ImageAttributes = 8,
    CustomLineCap = 9
}
