/// <summary>
/// Plain mutable holder for four borders, an optional width and height, two offsets and an
/// alignment. It has public getters and internal setters with no validation or defaults, so a null
/// field means the value was never set.
/// </summary>
internal sealed class CellFormat2
{
    private atx leftBorder;
    private atx topBorder;
    private atx rightBorder;
    private atx bottomBorder;
    /// <summary>
    /// Nullable sizes and offsets let callers tell an unset value from zero.
    /// </summary>
    private double? width;
    private double? height;
    private double? offsetX;
    private double? offsetY;
    private ClipKind? alignment;

    public CellFormat2()
        : base()
    { }

    public atx GetLeftBorder() => leftBorder;
    internal void SetLeftBorder(atx a) => leftBorder = a;

    public atx GetTopBorder() => topBorder;
    internal void SetTopBorder(atx a) => topBorder = a;

    public atx GetRightBorder() => rightBorder;
    internal void SetRightBorder(atx a) => rightBorder = a;

    public atx GetBottomBorder() => bottomBorder;
    internal void SetBottomBorder(atx a) => bottomBorder = a;

    public double? GetWidth() => width;
    internal void SetWidth(double? a) => width = a;

    public double? GetHeight() => height;
    internal void SetHeight(double? a) => height = a;

    public double? GetOffsetX() => offsetX;
    internal void SetOffsetX(double? a) => offsetX = a;

    public double? GetOffsetY() => offsetY;
    internal void SetOffsetY(double? a) => offsetY = a;

    public ClipKind? GetAlignment() => alignment;
    internal void SetAlignment(ClipKind? a) => alignment = a;
}
