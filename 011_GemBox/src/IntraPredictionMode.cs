/// <summary>
/// Intra prediction modes: DC, TrueMotion, vertical and horizontal, with DC as zero.
/// </summary>
internal enum IntraPredictionMode
{
    DcPrediction = 0,
    TrueMotion = 1,
    VPrediction = 2,
    HPrediction = 3,
}
