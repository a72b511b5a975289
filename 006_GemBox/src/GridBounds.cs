/// <summary>
/// Holds four public int fields. The four-argument constructor stores type in Left, version in Top,
/// class_index in Right and value in Bottom, and ToString joins resource labels with the four
/// values in that same order.
/// </summary>
internal abstract class GridBounds
{
    public GridBounds(int type, int version, int class_index, int value)
    {
        this.Left = type;
        this.Top = version;
        this.Right = class_index;
        this.Bottom = value;
    }

    public GridBounds()
    {
    }

    public override string ToString()
    {
        return string.Concat(new string[]
        {
            ResourceStrings.GetString(-1865181328),
            this.Left.ToString(),
            ResourceStrings.GetString(-1865181339),
            this.Top.ToString(),
            ResourceStrings.GetString(-1865181335),
            this.Right.ToString(),
            ResourceStrings.GetString(-1865181345),
            this.Bottom.ToString()
        });
    }

    public int Left;

    public int Top;

    public int Right;

    public int Bottom;
}
