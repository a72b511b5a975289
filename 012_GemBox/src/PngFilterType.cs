/// <summary>
/// Values 0–4 match PNG filter type bytes; Adaptive at 5 lies beyond them.
/// </summary>
internal enum PngFilterType
{
    None = 0,
    Sub = 1,
    Up = 2,
    Average = 3,
    Paeth = 4,
    Adaptive = 5,
}
