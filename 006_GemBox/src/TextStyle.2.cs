/// <summary>
/// Holds the formatting values for a text style, each read and written through a plain get/set
/// pair, and turns them into a render node whose type depends on the alignment.
/// </summary>
internal sealed class TextStyle : StyleBase {
    private string fontFamily;
    private Alignment alignment;
    private double lineSpacing;
    private double fontSize;
    private int maxLines;
    private ColorValue shadowColor;
    private ColorValue foregroundColor;
    private bool isBold;
    private bool isItalic;

    /// <summary>
    /// Only font size and the two colours get explicit starting values here; the family stays null,
    /// line spacing and max lines stay zero, and bold and italic start false until a setter changes
    /// them.
    /// </summary>
    public TextStyle() {
        fontSize = 100d;
        shadowColor = new ColorValue((byte)255, (byte)0, (byte)0, (byte)0);
        foregroundColor = new ColorValue((byte)255, (byte)255, (byte)255, (byte)255);
    }
    public string GetFontFamily() {
        return fontFamily;
    }
    public void SetFontFamily(string a) {
        fontFamily = a;
    }
    public Alignment GetAlignment() {
        return alignment;
    }
    public void SetAlignment(Alignment a) {
        alignment = a;
    }
    public double GetLineSpacing() {
        return lineSpacing;
    }
    /// <summary>
    /// Like the other setters, this stores the value as given with no range check, so zero or
    /// negative values are kept unchanged.
    /// </summary>
    public void SetLineSpacing(double a) {
        lineSpacing = a;
    }
    public double GetFontSize() {
        return fontSize;
    }
    public void SetFontSize(double a) {
        fontSize = a;
    }
    public int GetMaxLines() {
        return maxLines;
    }
    public void SetMaxLines(int a) {
        maxLines = a;
    }
    public ColorValue GetShadowColor() {
        return shadowColor;
    }
    public void SetShadowColor(ColorValue a) {
        shadowColor = a;
    }
    public ColorValue GetForegroundColor() {
        return foregroundColor;
    }
    public void SetForegroundColor(ColorValue a) {
        foregroundColor = a;
    }
    public bool GetIsBold() {
        return isBold;
    }
    public void SetIsBold(bool a) {
        isBold = a;
    }
    public bool GetIsItalic() {
        return isItalic;
    }
    public void SetIsItalic(bool a) {
        isItalic = a;
    }
    public override RenderNode CreateRenderer() {
        // Every alignment except Alignment.QR yields a StyledRenderer; only QR falls through to
        // PlainRenderer, and both are handed this style instance itself.
        if (GetAlignment() != Alignment.QR) {
            return new StyledRenderer(this);
        }
        return new PlainRenderer(this);
    }
}
