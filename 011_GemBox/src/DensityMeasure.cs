/// <summary>
/// Nine density measure codes with explicit uint values; none is zero, so default(DensityMeasure)
/// matches no member.
/// </summary>
internal enum DensityMeasure : uint
{
    StatusA = 1400136001,

    StatusE = 1400136005,

    StatusI = 1400136009,

    StatusT = 1400136020,

    StatusM = 1400136013,

    DinE = 1129193504,

    DinEPol = 1129193552,

    DinI = 1129205280,

    DinIPol = 1129205328,
}
