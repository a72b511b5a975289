internal sealed partial class RenderOptions5
{
    /// <summary>
    /// Fields without initializers start at language defaults: origin and lineHeight are null, and
    /// isFinalized is false.
    /// </summary>
    private ImageResizeMode fontOptions;
    private ContentAlignment textOptions;
    private Coordinate? origin;
    private Size2 layoutSettings;
    private bool isFinalized;
    private Context? lineHeight;
    /// <summary>
    /// This is initialized per instance from frv.bdrn(), and isEnabled starts true, so a new
    /// instance is enabled before any setter runs.
    /// </summary>
    private IBrush drawingOptions = frv.bdrn();
    private bool isEnabled = true;

    public RenderOptions5() { }

    public ImageResizeMode GetFontOptions() => this.fontOptions;

    public void SetFontOptions(ImageResizeMode value) => this.fontOptions = value;

    public ContentAlignment GetTextOptions() => this.textOptions;

    public void SetTextOptions(ContentAlignment value) => this.textOptions = value;

    public Coordinate? GetOrigin() => this.origin;

    public void SetOrigin(Coordinate? value) => this.origin = value;

    public Size2 GetLayoutSettings() => this.layoutSettings;

    public void SetLayoutSettings(Size2 value) => this.layoutSettings = value;

    public IBrush GetDrawingOptions() => this.drawingOptions;

    public void SetDrawingOptions(IBrush value) => this.drawingOptions = value;

    /// <summary>
    /// isFinalized is a plain flag. No setter here checks it, so values can still be changed after
    /// SetFinalized(true).
    /// </summary>
    public bool IsFinalized() => this.isFinalized;

    public void SetFinalized(bool value) => this.isFinalized = value;

    public Context? GetLineHeight() => this.lineHeight;

    public void SetLineHeight(Context? value) => this.lineHeight = value;

    public bool IsEnabled() => this.isEnabled;

    public void SetEnabled(bool value) => this.isEnabled = value;

    /// <summary>
    /// These two accessors read and write bqvj, not any of the fields declared above.
    /// </summary>
    public Color2 GetOutputSettings() => this.bqvj;

    public void SetOutputSettings(Color2 value) => this.bqvj = value;
}
