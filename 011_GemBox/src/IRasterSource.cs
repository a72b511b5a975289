/// <summary>
/// Raster settings; Gamma and Threshold are nullable, so either one may be absent.
/// </summary>
internal interface IRasterSource
{
    bool IsPremultiplied();
    double? Gamma();
    double? Threshold();
    double DpiX { get; }
    double DpiY { get; }
    int Quality();
    bool Dither { get; }
    bool IsProgressive();
}
