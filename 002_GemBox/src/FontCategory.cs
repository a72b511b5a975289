/// <summary>
/// Color space kinds in which the calibrated one is zero and the other two carry large fixed values
/// that must stay exactly as written.
/// </summary>
internal enum FontCategory : int
{
    LCS_CALIBRATED_RGB = 0,
    LCS_sRGB = 1934772034,
    LCS_WINDOWS_COLOR_SPACE = 1466527264,
}
