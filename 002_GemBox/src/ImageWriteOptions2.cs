/// <summary>
/// Mutable bag of image output settings with no initialization, so DPI and quality start at 0,
/// flags at false and the two nullable sizes at null. Several setters feed getters with other
/// names, so pair them by field, not by name.
/// </summary>
internal class ImageWriteOptions2 : IImageSettings {
    private bool grayscale;
    private System.Nullable<double> marginLeft;
    private System.Nullable<double> height;
    private double dpiX;
    private double dpiY;
    private int quality;
    private bool dither;
    private bool progressive;
    public ImageWriteOptions2() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsGrayscale() {
        return grayscale;
    }
    public void SetProgressive(bool value) {
        // Stored in the flag that IsGrayscale returns; IsProgressive does not change.
        grayscale = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public System.Nullable<double> GetMarginLeft() {
        return marginLeft;
    }
    public void SetWidth(System.Nullable<double> value) {
        // Read back through GetMarginLeft; null is stored as is.
        marginLeft = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public System.Nullable<double> GetMarginTop() {
        return height;
    }
    public void SetHeight(System.Nullable<double> value) {
        // Read back through GetMarginTop.
        height = value;
    }
    public double DpiX {
        get {
            return dpiX;
        }
    }
    public void SetDpiX(double value) {
        dpiX = value;
    }
    public double DpiY {
        get {
            return dpiY;
        }
    }
    public void SetDpiY(double value) {
        dpiY = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetQuality() {
        return quality;
    }
    public void SetCompression(int value) {
        // Read back through GetQuality, with no range check.
        quality = value;
    }
    public bool Dither {
        get {
            return dither;
        }
    }
    public void SetDither(bool value) {
        dither = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsProgressive() {
        return progressive;
    }
    public void SetTransparent(bool value) {
        // Stored in the flag that IsProgressive returns.
        progressive = value;
    }
}
