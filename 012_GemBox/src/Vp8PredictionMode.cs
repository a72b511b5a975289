/// <summary>
/// Four VP8 prediction modes: DC, TrueMotion, vertical and horizontal.
/// </summary>
internal enum Vp8PredictionMode
{
    DcPrediction = 0,
    TrueMotion = 1,
    VPrediction = 2,
    HPrediction = 3,
}
