/// <summary>
/// Eight color vision deficiency kinds, numbered 0 to 7 in alphabetical order.
/// </summary>
internal enum ColorBlindnessType
{
    Achromatomaly = 0,
    Achromatopsia = 1,
    Deuteranomaly = 2,
    Deuteranopia = 3,
    Protanomaly = 4,
    Protanopia = 5,
    Tritanomaly = 6,
    Tritanopia = 7,
}
