/// <summary>
/// Font type stored as a ushort; each value is one less than the digit in its name.
/// </summary>
internal enum FontType : ushort
{
    Type1 = 0,
    Type2 = 1,
    Type3 = 2
}
