/// <summary>
/// PostScript feature settings.
/// </summary>
internal enum PostScriptFeature
{
    /// <summary>
    /// Names keep the Windows FEATURESETTING constant spelling, and the values run from 0 to 6
    /// without gaps.
    /// </summary>
    FEATURESETTING_NUP = 0,
    FEATURESETTING_OUTPUT = 1,
    FEATURESETTING_PSLEVEL = 2,
    FEATURESETTING_CUSTPAPER = 3,
    FEATURESETTING_MIRROR = 4,
    FEATURESETTING_NEGATIVE = 5,
    FEATURESETTING_PROTOCOL = 6
}
