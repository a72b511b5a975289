/// <summary>
/// Mutable bag of raster output options with no validation; every value stays false, null or zero
/// until set.
/// </summary>
internal class ImageRenderSettings : IRasterSource
{
    private bool isPremultiplied;
    private double? gamma;
    private double? threshold;
    private double dpiX;
    private double dpiY;
    private int quality;
    private bool dither;
    private bool isProgressive;

    public ImageRenderSettings() { }

    public bool IsPremultiplied() => isPremultiplied;
    /// <summary>
    /// Setters pair with the getter above them, not with their names: SetEnabled writes
    /// isPremultiplied, SetDpiXOverride writes gamma, SetDpiYOverride writes threshold,
    /// SetRenderIntent writes quality and SetSmoothed writes isProgressive.
    /// </summary>
    public void SetEnabled(bool value) => isPremultiplied = value;

    public double? Gamma() => gamma;
    public void SetDpiXOverride(double? value) => gamma = value;

    public double? Threshold() => threshold;
    public void SetDpiYOverride(double? value) => threshold = value;

    public double DpiX => dpiX;
    public void SetDpiX(double value) => dpiX = value;

    public double DpiY => dpiY;
    public void SetDpiY(double value) => dpiY = value;

    public int Quality() => quality;
    public void SetRenderIntent(int value) => quality = value;

    public bool Dither => dither;
    public void SetDither(bool value) => dither = value;

    public bool IsProgressive() => isProgressive;
    public void SetSmoothed(bool value) => isProgressive = value;
}
