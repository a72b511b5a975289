/// <summary>
/// Three pivot field kinds; NormalField is zero and so the default.
/// </summary>
internal enum PivotAreaType : int
{
    NormalField = 0,
    DataAreaField = 1,
    DataPivotField = 2,
}
