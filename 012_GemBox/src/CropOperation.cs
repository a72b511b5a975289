/// <summary>
/// Crop settings.
/// </summary>
internal sealed class CropOperation : IOptions
{
    /// <summary>
    /// Null until SetContext is called; GetContext returns whatever was last set.
    /// </summary>
    private FrameHolder context;

    /// <summary>
    /// The size and offset fields start at zero, and the setters store values as given, with no
    /// clamping or check against the frame, so any validation falls to the code that reads them.
    /// </summary>
    private int width;

    private int height;

    private int xOffset;

    private int yOffset;

    public CropOperation()
    {
    }

    public FrameHolder GetContext()
    {
        return this.context;
    }

    public void SetContext(FrameHolder value)
    {
        this.context = value;
    }

    public int GetWidth()
    {
        return this.width;
    }

    public void SetWidth(int value)
    {
        this.width = value;
    }

    public int GetHeight()
    {
        return this.height;
    }

    public void SetHeight(int value)
    {
        this.height = value;
    }

    public int GetXOffset()
    {
        return this.xOffset;
    }

    public void SetXOffset(int value)
    {
        this.xOffset = value;
    }

    public int GetYOffset()
    {
        return this.yOffset;
    }

    public void SetYOffset(int value)
    {
        this.yOffset = value;
    }
}
