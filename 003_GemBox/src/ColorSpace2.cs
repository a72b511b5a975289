/// <summary>
/// Color space codes: calibrated RGB is zero and the other two are fixed 32-bit numbers that must
/// stay unchanged.
/// </summary>
internal enum ColorSpace2
{
  LCS_CALIBRATED_RGB = 0,
  LCS_sRGB = 1934772034, // 0x73524742
  LCS_WINDOWS_COLOR_SPACE = 1466527264, // 0x57696E20
}
