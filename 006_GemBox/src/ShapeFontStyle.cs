/// <summary>
/// Immutable holder for a shape style font reference and an optional color, which are set once in
/// the constructor. Clone returns a new holder built from the same two values.
/// </summary>
internal sealed class ShapeFontStyle {
    private readonly GemBox.Document.Drawing.ShapeStyleFontReference fontReference;
    private readonly System.Nullable<GemBox.Document.Color> color;
    internal ShapeFontStyle(GemBox.Document.Drawing.ShapeStyleFontReference fontReference, System.Nullable<GemBox.Document.Color> color) {
        this.fontReference = fontReference;
        this.color = color;
    }
    public GemBox.Document.Drawing.ShapeStyleFontReference FontReference() {
        return fontReference;
    }
    internal System.Nullable<GemBox.Document.Color> Color() {
        return color;
    }
    public ShapeFontStyle Clone() {
        return new ShapeFontStyle(FontReference(), Color());
    }
}
