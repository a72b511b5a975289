/// <summary>
/// Four prediction modes numbered 0 to 3, where DcPrediction is the zero default.
/// </summary>
internal enum PredictionMode : int
{
    DcPrediction = 0,
    TrueMotion = 1,
    VPrediction = 2,
    HPrediction = 3,
}
