/// <summary>
/// Mutable holder for a font decoder and an integer x, y, width and height, each reached only
/// through paired get and set methods that store values unchecked.
/// </summary>
sealed class DrawState : IExportOptions
{
    IBitmapDecoder font;

    int x;

    int y;

    int width;

    int height;

    public DrawState() { }

    public IBitmapDecoder GetFont() => font;
    public void SetFont(IBitmapDecoder value) => font = value;

    public int GetX() => x;
    public void SetX(int value) => x = value;

    public int GetY() => y;
    public void SetY(int value) => y = value;

    public int GetWidth() => width;
    public void SetWidth(int value) => width = value;

    public int GetHeight() => height;
    public void SetHeight(int value) => height = value;
}
