/// <summary>
/// Nine levels from 100 to 900 in steps of 100, with Normal at 400.
/// </summary>
internal enum FontStretch : int
{
    Thin = 100,

    ExtraLight = 200,

    Light = 300,

    Normal = 400,

    Medium = 500,

    SemiBold = 600,

    Bold = 700,

    ExtraBold = 800,

    Black = 900,
}
