/// <summary>
/// Mutable holder of viewport numbers: integer width and height and double scale and offset. All
/// four are zero until set, with plain getters and setters and no checks between them.
/// </summary>
internal sealed class ViewportState
{
    private int width;
    private int height;
    private double scale;
    private double offset;

    public ViewportState()
    {
    }

    public int GetWidth()
    {
        return width;
    }

    public void SetWidth(int value)
    {
        width = value;
    }

    public int GetHeight()
    {
        return height;
    }

    public void SetHeight(int value)
    {
        height = value;
    }

    public double GetScale()
    {
        return scale;
    }

    public void SetScale(double value)
    {
        scale = value;
    }

    public double GetOffset()
    {
        return offset;
    }

    public void SetOffset(double value)
    {
        offset = value;
    }
}
