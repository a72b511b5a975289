/// <summary>
/// Ushort-backed profile technologies numbered 0 to 4, with Type1 as the default.
/// </summary>
internal enum ProfileTechnology : ushort
{
    Type1 = 0,
    Cie122_1996 = 1,
    Iec61966_3 = 2,
    SRgb = 3,
    Type5 = 4,
}
