/// <summary>
/// Holds rendering options for a view in private fields, each read and written through a pair of
/// same-named methods, and picks a renderer from them. The setters store values without checks.
/// CreateRenderer hands the object itself to the renderer it picks.
/// </summary>
internal sealed class ViewStyle : OptionsBase {
    private string text;
    private RenderMode mode;
    private double scale;
    private double width;
    private int index;
    private Color foreground;
    private Color background;
    private bool isVisible;
    private bool isEnabled;

    /// <summary>
    /// Only width and the two colors get starting values; text stays null, scale and index zero,
    /// both flags false, and mode its default enum value.
    /// </summary>
    public ViewStyle() {
        width = 100d;
        foreground = new Color((byte)255, (byte)0, (byte)0, (byte)0);
        background = new Color((byte)255, (byte)255, (byte)255, (byte)255);
    }
    public string Text() {
        return text;
    }
    public void Text(string value) {
        text = value;
    }
    public RenderMode Mode() {
        return mode;
    }
    public void Mode(RenderMode value) {
        mode = value;
    }
    public double Scale() {
        return scale;
    }
    public void Scale(double value) {
        scale = value;
    }
    public double Width() {
        return width;
    }
    /// <summary>
    /// Stored as given, so zero or negative widths pass through.
    /// </summary>
    public void Width(double value) {
        width = value;
    }
    public int Index() {
        return index;
    }
    public void Index(int value) {
        index = value;
    }
    public Color Foreground() {
        return foreground;
    }
    public void Foreground(Color value) {
        foreground = value;
    }
    public Color Background() {
        return background;
    }
    public void Background(Color value) {
        background = value;
    }
    public bool IsVisible() {
        return isVisible;
    }
    public void IsVisible(bool value) {
        isVisible = value;
    }
    public bool IsEnabled() {
        return isEnabled;
    }
    public void IsEnabled(bool value) {
        isEnabled = value;
    }
    /// <summary>
    /// Only RenderMode.QR yields QuickRenderer; any other mode gives DefaultRenderer.
    /// </summary>
    public override Handler CreateRenderer() {
        if (Mode() != RenderMode.QR) {
            return new DefaultRenderer(this);
        }
        return new QuickRenderer(this);
    }
}
