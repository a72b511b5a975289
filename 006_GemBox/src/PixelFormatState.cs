/// <summary>
/// Holds two offsets and two scales with one dirty flag per axis: setting either offset sets
/// isDirtyX, and setting either scale sets isDirtyY.
/// </summary>
internal sealed class PixelFormatState
{
    private int offsetX;
    private int offsetY;
    private int scaleX;
    private int scaleY;
    private bool isDirtyX;
    private bool isDirtyY;

    public PixelFormatState(int columnBegin, int columnSpan, int preferredWidth, int calculatedWidth)
    {
        // The parameters map in order: columnBegin to offsetX, columnSpan to offsetY,
        // preferredWidth to scaleX, and calculatedWidth to scaleY.
        this.offsetX = columnBegin;
        this.offsetY = columnSpan;
        this.scaleX = preferredWidth;
        this.scaleY = calculatedWidth;
        // Both flags start false, and only the constructor clears them, so once set they stay set.
        this.SetDirtyX(false);
        this.SetDirtyY(false);
    }

    public int GetOffsetX()
    {
        return this.offsetX;
    }

    public void SetOffsetX(int value)
    {
        this.offsetX = value;
        this.SetDirtyX(true);
    }

    public int GetOffsetY()
    {
        return this.offsetY;
    }

    public void SetOffsetY(int value)
    {
        this.offsetY = value;
        this.SetDirtyX(true);
    }

    public int GetScaleX()
    {
        return this.scaleX;
    }

    public void SetScaleX(int value)
    {
        this.scaleX = value;
        this.SetDirtyY(true);
    }

    public int GetScaleY()
    {
        return this.scaleY;
    }

    public void SetScaleY(int value)
    {
        this.scaleY = value;
        this.SetDirtyY(true);
    }

    public bool IsDirtyX()
    {
        return this.isDirtyX;
    }

    private void SetDirtyX(bool value)
    {
        this.isDirtyX = value;
    }

    public bool IsDirtyY()
    {
        return this.isDirtyY;
    }

    private void SetDirtyY(bool value)
    {
        this.isDirtyY = value;
    }
}
