/// <summary>
/// Metrics and raster source whose quality can be set as an integer.
/// </summary>
internal interface IQualityAdjustable : IMetrics, IRasterSource
{
    void SetQuality(int quality);
}
