/// <summary>
/// Holds the settings of one barcode as a floating drawing (encoded text, symbology, margin, size,
/// padding, foreground and background colours, caption and border flags) and picks a renderer based
/// on the symbology. The accessors are plain get/set pairs with no validation, so any value set is
/// stored as given and read later by whichever renderer CreateRenderer builds.
/// </summary>
internal sealed class BarcodeElement2 : FloatingDrawing
{

    private string text;

    private BarcodeFormat format;

    private double margin;

    private double size;

    private int padding;

    private ColorValue2 foreground;

    private ColorValue2 background;

    private bool showCaption;

    private bool showBorder;

    /// <summary>
    /// Size starts at 100 and both colours get explicit values; margin, padding and both flags
    /// start at zero or false, the text starts null and the symbology starts at the enum's default
    /// value.
    /// </summary>
    public BarcodeElement2()
    {
        size = 100d;
        foreground = new ColorValue2(255, 0, 0, 0);
        background = new ColorValue2(255, 255, 255, 255);
    }

	public string Text()
        => text;

    public void SetText(string value)
        => text = value;

    public BarcodeFormat Symbology()
        => format;

    public void SetSymbology(BarcodeFormat value)
        => format = value;

    public double Margin()
        => margin;

    public void SetMargin(double value)
        => margin = value;

    public double Size()
        => size;

    public void SetSize(double value)
        => size = value;

    public int Padding()
        => padding;

    public void SetPadding(int value)
        => padding = value;

    public ColorValue2 Foreground()
        => foreground;

    public void SetForeground(ColorValue2 value)
        => foreground = value;

    public ColorValue2 Background()
        => background;

    public void SetBackground(ColorValue2 value)
        => background = value;

    public bool ShowCaption()
        => showCaption;

    public void SetShowCaption(bool value)
        => showCaption = value;

    public bool ShowBorder()
        => showBorder;

    public void SetShowBorder(bool value)
        => showBorder = value;

    /// <summary>
    /// QR codes get a ScatterPlotRenderer and every other symbology, including the default one,
    /// gets a BarcodeElement. Both are given this element itself, not a snapshot of its settings.
    /// </summary>
    public override AnchorEntry CreateRenderer()
    {
        if (Symbology() != BarcodeFormat.QR)
        {
            return new BarcodeElement(this);
        }

        return new ScatterPlotRenderer(this);
    }
}
