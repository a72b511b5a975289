/// <summary>
/// Text wrapping kinds, from Inline at zero through InFrontOfText at seven.
/// </summary>
internal enum TextWrapType
{
    Inline = 0,
    BothSides = 1,
    Left = 2,
    Right = 3,
    Largest = 4,
    TopBottom = 5,
    None = 6,
    InFrontOfText = 7,
}
