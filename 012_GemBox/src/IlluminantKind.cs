/// <summary>
/// Illuminant kinds stored as uint, with Unknown as zero and the default.
/// </summary>
internal enum IlluminantKind : uint
{
    Unknown = 0u,
    D50 = 1u,
    D65 = 2u,
    D93 = 3u,
    F2 = 4u,
    D55 = 5u,
    A = 6u,
    EquiPowerE = 7u,
    F8 = 8u,
}
