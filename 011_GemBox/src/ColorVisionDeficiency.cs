/// <summary>
/// Eight deficiency kinds; each -anomaly member is a partial form and each -anopia or -opsia member
/// a total form.
/// </summary>
internal enum ColorVisionDeficiency
{
    Achromatomaly,
    Achromatopsia,
    Deuteranomaly,
    Deuteranopia,
    Protanomaly,
    Protanopia,
    Tritanomaly,
    Tritanopia
}
