/// <summary>
/// Single-bit type flags, where Various (254) is 2+4+8+16+32+64+128, every flag but Null, and
/// NullOrVarious (255) adds Null's bit.
/// </summary>
internal enum PdfObjectType2 : int
{
    Null = 1,
    Boolean = 2,
    Number = 4,
    Name = 8,
    String = 16,
    Array = 32,
    Dictionary = 64,
    Stream = 128,
    Various = 254,
    NullOrVarious = 255,
}
