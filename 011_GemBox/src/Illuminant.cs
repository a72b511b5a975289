/// <summary>
/// Illuminants as uint values: Unknown is 0, D50 is 1, and the rest count up to F8 at 8.
/// </summary>
internal enum Illuminant : uint
{
    Unknown = 0,
    D50,
    D65,
    D93,
    F2,
    D55,
    A,
    EquiPowerE,
    F8,
}
