internal abstract class RectangleBase
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
    public RectangleBase(int left, int top, int right, int bottom) : base()
    {
        this.Left = left;
        this.Top = top;
        this.Right = right;
        this.Bottom = bottom;
    }
    public RectangleBase() : base()
    {
    }
    public override string ToString()
    {
        return StringResources.GetString(1104290041) + this.Left.ToString() + StringResources.GetString(1104290018) + this.Top.ToString() + StringResources.GetString(1104289814) + this.Right.ToString() + StringResources.GetString(1104289816) + this.Bottom.ToString();
    }
}
