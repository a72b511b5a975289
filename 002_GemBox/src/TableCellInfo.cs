/// <summary>
/// Mutable holder of a parent layout and four integer edges (left, top, right, bottom), exposed
/// through plain getter and setter pairs with no checks. A new instance starts with a null parent
/// layout and all edges at 0, and nothing keeps left below right or top below bottom.
/// </summary>
internal sealed class TableCellInfo : IOptions
{
    private BitmapFrame2 _parentLayout;
    private int _left;
    private int _top;
    private int _right;
    private int _bottom;

    public TableCellInfo()
    {
    }

    public BitmapFrame2 GetParentLayout()
    {
        return _parentLayout;
    }

    public void SetParentLayout(BitmapFrame2 value)
    {
        _parentLayout = value;
    }

    public int GetLeft()
    {
        return _left;
    }

    public void SetLeft(int value)
    {
        _left = value;
    }

    public int GetTop()
    {
        return _top;
    }

    public void SetTop(int value)
    {
        _top = value;
    }

    public int GetRight()
    {
        return _right;
    }

    public void SetRight(int value)
    {
        _right = value;
    }

    public int GetBottom()
    {
        return _bottom;
    }

    public void SetBottom(int value)
    {
        _bottom = value;
    }
}
