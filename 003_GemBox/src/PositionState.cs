/// <summary>
/// Stores a width and a height through plain get and set methods, with no range checks and both
/// starting at 0.
/// </summary>
internal sealed class PositionState : IDimension, IImageOptionsExtended, IImageOptions
{
    private int width;
    private int height;
    public PositionState() : base()
    {
    }
    public int Width()
    {
        return width;
    }
    public void SetWidth(int value)
    {
        width = value;
    }
    public int Height()
    {
        return height;
    }
    public void SetHeight(int value)
    {
        height = value;
    }
}
