/// <summary>
/// uint-backed density standards; no member is zero, so default(DensityStandard) matches no named
/// member and must not be read as a valid standard.
/// </summary>
internal enum DensityStandard : uint
{
    StatusA = 1400136001u,
    StatusE = 1400136005u,
    StatusI = 1400136009u,
    StatusT = 1400136020u,
    StatusM = 1400136013u,
    DinE = 1129193504u,
    DinEPol = 1129193552u,
    DinI = 1129205280u,
    DinIPol = 1129205328u,
}
