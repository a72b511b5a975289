/// <summary>
/// Five profile type codes stored as ushort and numbered 0 to 4.
/// </summary>
internal enum ColorProfileType : ushort
{
    Type1 = 0,

    Cie122_1996 = 1,

    Iec61966_3 = 2,

    SRgb = 3,

    Type5 = 4,
}
