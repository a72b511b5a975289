/*
 * Holds one shape's parsed attributes: nullable margins, rotation, z-order and adjust values, a
 * set of boolean flags, and a raw attribute map keyed by resource strings. The map decides the
 * element kind: a type code gives Picture, TextBox or a mapped shape type, and any fill-colour key
 * forces a custom shape. Geometry and the numeric type code are also read from the same map, so
 * callers fill the map before asking for kind or geometry.
 */
using GemBox.Document;
using GemBox.Document.Drawing;
using System.Collections.Generic;

internal sealed partial class ShapeAttributes {
    /// <summary>
    /// Nullable so an absent value stays distinct from zero; setters store values as given, with no
    /// range check.
    /// </summary>
    int? marginLeft;
    int? marginTop;
    int? marginRight;
    int? marginBottom;
    int? rotation;
    int? zIndex;
    /// <summary>
    /// Plain flags that start false and are only stored and returned, never derived from the
    /// attribute map.
    /// </summary>
    bool isHidden;
    bool isLocked;
    bool flipHorizontal;
    bool flipVertical;
    bool isFilled;
    bool hasLine;
    bool hasShadow;
    bool hasTextBox;
    bool isBordered;
    bool isTransparent;
    int? adjustX;
    int? adjustY;
    int? adjustZ;
    /// <summary>
    /// Created once in the constructor and never replaced; callers add entries through
    /// GetAttributes.
    /// </summary>
    readonly AttributeMap attributes;

    /// <summary>
    /// Maps numeric type codes to shape types; codes not listed here, 75 and 202 among them,
    /// produce no shape type from this table.
    /// </summary>
    static readonly Dictionary<int, ShapeType> shapeTypesByCode = new Dictionary<int, ShapeType>() {
        { 1, ShapeType.Rectangle },
        { 2, ShapeType.RoundedRectangle },
        { 3, ShapeType.Oval },
        { 4, ShapeType.Diamond },
        { 5, ShapeType.IsoscelesTriangle },
        { 6, ShapeType.RightTriangle },
        { 7, ShapeType.Parallelogram },
        { 8, ShapeType.Trapezoid },
        { 9, ShapeType.Hexagon },
        { 10, ShapeType.Octagon },
        { 11, ShapeType.Plus },
        { 12, ShapeType.Star5Point },
        { 13, ShapeType.RightArrow },
        { 16, ShapeType.Cube },
        { 18, ShapeType.Star6Point },
        { 19, ShapeType.Arc },
        { 20, ShapeType.Line },
        { 21, ShapeType.Plaque },
        { 22, ShapeType.Can },
        { 23, ShapeType.Donut },
        { 32, ShapeType.StraightConnector },
        { 37, ShapeType.CurvedConnector2 },
        { 39, ShapeType.CurvedConnector4 },
        { 40, ShapeType.CurvedConnector5 },
        { 41, ShapeType.LineCallout1NoBorder },
        { 42, ShapeType.LineCallout2NoBorder },
        { 43, ShapeType.LineCallout3NoBorder },
        { 44, ShapeType.LineCallout1AccentBar },
        { 45, ShapeType.LineCallout2AccentBar },
        { 46, ShapeType.LineCallout3AccentBar },
        { 47, ShapeType.LineCallout1 },
        { 48, ShapeType.LineCallout2 },
        { 49, ShapeType.LineCallout3 },
        { 50, ShapeType.LineCallout1BorderAndAccentBar },
        { 51, ShapeType.LineCallout2BorderAndAccentBar },
        { 52, ShapeType.LineCallout3BorderAndAccentBar },
        { 53, ShapeType.DownRibbon },
        { 54, ShapeType.UpRibbon },
        { 55, ShapeType.Chevron },
        { 56, ShapeType.Pentagon },
        { 57, ShapeType.NoSymbol },
        { 58, ShapeType.Star8Point },
        { 59, ShapeType.Star16Point },
        { 60, ShapeType.Star32Point },
        { 61, ShapeType.RectangularCallout },
        { 62, ShapeType.RoundedRectangularCallout },
        { 63, ShapeType.OvalCallout },
        { 64, ShapeType.Wave },
        { 65, ShapeType.FoldedCorner },
        { 66, ShapeType.LeftArrow },
        { 67, ShapeType.DownArrow },
        { 68, ShapeType.UpArrow },
        { 69, ShapeType.LeftRightArrow },
        { 70, ShapeType.UpDownArrow },
        { 71, ShapeType.Explosion1 },
        { 72, ShapeType.Explosion2 },
        { 73, ShapeType.LightningBolt },
        { 74, ShapeType.Heart },
        { 76, ShapeType.QuadArrow },
        { 77, ShapeType.LeftArrowCallout },
        { 78, ShapeType.RightArrowCallout },
        { 79, ShapeType.UpArrowCallout },
        { 80, ShapeType.DownArrowCallout },
        { 81, ShapeType.LeftRightArrowCallout },
        { 82, ShapeType.UpDownArrowCallout },
        { 83, ShapeType.QuadArrowCallout },
        { 84, ShapeType.Bevel },
        { 85, ShapeType.LeftBracket },
        { 86, ShapeType.RightBracket },
        { 87, ShapeType.LeftBrace },
        { 88, ShapeType.RightBrace },
        { 89, ShapeType.LeftUpArrow },
        { 90, ShapeType.BentUpArrow },
        { 91, ShapeType.BentArrow },
        { 92, ShapeType.Star24Point },
        { 93, ShapeType.StripedRightArrow },
        { 94, ShapeType.NotchedRightArrow },
        { 95, ShapeType.BlockArc },
        { 96, ShapeType.SmileyFace },
        { 97, ShapeType.VerticalScroll },
        { 98, ShapeType.HorizontalScroll },
        { 99, ShapeType.CircularArrow },
        { 101, ShapeType.UTurnArrow },
        { 102, ShapeType.CurvedRightArrow },
        { 103, ShapeType.CurvedLeftArrow },
        { 104, ShapeType.CurvedUpArrow },
        { 105, ShapeType.CurvedDownArrow },
        { 106, ShapeType.CloudCallout },
        { 107, ShapeType.CurvedDownRibbon },
        { 108, ShapeType.CurvedUpRibbon },
        { 109, ShapeType.FlowchartProcess },
        { 110, ShapeType.FlowchartDecision },
        { 111, ShapeType.FlowchartData },
        { 112, ShapeType.FlowchartPredefinedProcess },
        { 113, ShapeType.FlowchartInternalStorage },
        { 114, ShapeType.FlowchartDocument },
        { 115, ShapeType.FlowchartMultidocument },
        { 116, ShapeType.FlowchartTerminator },
        { 117, ShapeType.FlowchartPreparation },
        { 118, ShapeType.FlowchartManualInput },
        { 119, ShapeType.FlowchartManualOperation },
        { 120, ShapeType.FlowchartConnector },
        { 121, ShapeType.FlowchartCard },
        { 122, ShapeType.FlowchartPunchedTape },
        { 123, ShapeType.FlowchartSummingJunction },
        { 124, ShapeType.FlowchartOr },
        { 125, ShapeType.FlowchartCollate },
        { 126, ShapeType.FlowchartSort },
        { 127, ShapeType.FlowchartExtract },
        { 128, ShapeType.FlowchartMerge },
        { 129, ShapeType.FlowchartOfflineStorage },
        { 130, ShapeType.FlowchartStoredData },
        { 131, ShapeType.FlowchartSequentialAccessStorage },
        { 132, ShapeType.FlowchartMagneticDisk },
        { 133, ShapeType.FlowchartDirectAccessStorage },
        { 134, ShapeType.FlowchartDisplay },
        { 135, ShapeType.FlowchartDelay },
        { 176, ShapeType.FlowchartAlternateProcess },
        { 177, ShapeType.FlowchartOffPageConnector },
        { 182, ShapeType.LeftRightUpArrow },
        { 183, ShapeType.Sun },
        { 184, ShapeType.Moon },
        { 185, ShapeType.DoubleBracket },
        { 186, ShapeType.DoubleBrace },
        { 187, ShapeType.Star4Point },
        { 188, ShapeType.DoubleWave },
        { 190, ShapeType.ActionButtonHome },
        { 191, ShapeType.ActionButtonHelp },
        { 192, ShapeType.ActionButtonInformation },
        { 193, ShapeType.ActionButtonForwardOrNext },
        { 194, ShapeType.ActionButtonBackOrPrevious },
        { 195, ShapeType.ActionButtonEnd },
        { 196, ShapeType.ActionButtonBeginning },
        { 197, ShapeType.ActionButtonReturn },
        { 198, ShapeType.ActionButtonDocument },
        { 199, ShapeType.ActionButtonSound },
        { 200, ShapeType.ActionButtonMovie }
    };

    internal ShapeAttributes() {
        attributes = new AttributeMap();
    }

    /// <summary>
    /// Returns the shared static dictionary itself, so a caller's change affects every instance's
    /// lookups.
    /// </summary>
    internal static Dictionary<int, ShapeType> GetShapeTypesByCode() => shapeTypesByCode;
    public int? GetMarginLeft() => marginLeft;
    public void SetMarginLeft(int? a) => marginLeft = a;
    public int? GetMarginTop() => marginTop;
    public void SetMarginTop(int? a) => marginTop = a;
    public int? GetMarginRight() => marginRight;
    public void SetMarginRight(int? a) => marginRight = a;
    public int? GetMarginBottom() => marginBottom;
    public void SetMarginBottom(int? a) => marginBottom = a;
    public int? GetRotation() => rotation;
    public void SetRotation(int? a) => rotation = a;
    public int? GetZIndex() => zIndex;
    public void SetZIndex(int? a) => zIndex = a;
    public bool GetIsHidden() => isHidden;
    public void SetIsHidden(bool a) => isHidden = a;
    public bool GetIsLocked() => isLocked;
    public void SetIsLocked(bool a) => isLocked = a;
    public bool GetFlipHorizontal() => flipHorizontal;
    public void SetFlipHorizontal(bool a) => flipHorizontal = a;
    public bool GetFlipVertical() => flipVertical;
    public void SetFlipVertical(bool a) => flipVertical = a;
    public bool GetIsFilled() => isFilled;
    public void SetIsFilled(bool a) => isFilled = a;
    public bool GetHasLine() => hasLine;
    public void SetHasLine(bool a) => hasLine = a;
    public bool GetHasShadow() => hasShadow;
    public void SetHasShadow(bool a) => hasShadow = a;
    public bool GetHasTextBox() => hasTextBox;
    public void SetHasTextBox(bool a) => hasTextBox = a;
    public bool GetIsBordered() => isBordered;
    public void SetIsBordered(bool a) => isBordered = a;
    public bool GetIsTransparent() => isTransparent;
    public void SetIsTransparent(bool a) => isTransparent = a;
    public int? GetAdjustX() => adjustX;
    public void SetAdjustX(int? a) => adjustX = a;
    public int? GetAdjustY() => adjustY;
    public void SetAdjustY(int? a) => adjustY = a;
    public int? GetAdjustZ() => adjustZ;
    public void SetAdjustZ(int? a) => adjustZ = a;
    public TextBox GetTextBox() => textBox;
    public void SetTextBox(TextBox a) => textBox = a;
    public AttributeMap GetAttributes() => attributes;
    /// <summary>
    /// Null when the key is missing or its value is not a Picture.
    /// </summary>
    public Picture Picture => this.GetAttributes().TryGetValue(ResourceStrings.GetString(-1864899957), out object value) ? value as Picture : null;

    /// <summary>
    /// Only checks whether either key exists; the stored value is not inspected.
    /// </summary>
    bool HasFillColor() => this.GetAttributes().ContainsKey(ResourceStrings.GetString(-1864903462)) || this.GetAttributes().ContainsKey(ResourceStrings.GetString(-1864903479));
    public ElementType GetElementType() => this.GetElementType(out _);

    /// <summary>
    /// Starts from PreservedInline with no shape type and only upgrades it. Type "75" gives Picture
    /// and "202" gives TextBox whatever the fill. Another code gives a custom Shape if a fill key
    /// exists, else the table's shape, for example "5" gives IsoscelesTriangle. Without a type key,
    /// only a fill key makes a custom Shape.
    /// </summary>
    public ElementType GetElementType(out ShapeType? a) {
        ElementType b = ElementType.PreservedInline;
        a = null;
        if (!this.GetAttributes().TryGetValue(ResourceStrings.GetString(-1864900451), out object typeValue)) {
            if (this.HasFillColor()) {
                b = ElementType.Shape;
                a = ShapeType.Custom;
            }
        } else {
            // A null or non-numeric value leaves typeCode at 0, which matches no case and no table
            // entry.
            int.TryParse(typeValue?.ToString(), out int typeCode);
            switch (typeCode) {
                case 75:
                    b = ElementType.Picture;
                    break;
                case 202:
                    b = ElementType.TextBox;
                    break;
                default:
                    // Fill is checked before the table, so code "1" with a fill colour yields
                    // Custom, not Rectangle.
                    if (this.HasFillColor()) {
                        b = ElementType.Shape;
                        a = ShapeType.Custom;
                    } else if (shapeTypesByCode.TryGetValue(typeCode, out ShapeType shapeType))
                    {
                        b = ElementType.Shape;
                        a = shapeType;
                    }
                    break;
            }
        }
        return b;
    }

    /// <summary>
    /// Geometry is parsed from the whole attribute map, not from the stored shape type.
    /// </summary>
    internal bool TryGetGeometry(out CustomGeometry a) => VectorPathParser.TryParsePath(GetAttributes(), out a);

    /// <summary>
    /// False when the key is missing or its value does not parse; a is 0 in both cases.
    /// </summary>
    internal bool TryGetTypeCode(out int a) {
        a = 0;
        return
            this.GetAttributes().TryGetValue(ResourceStrings.GetString(-1864900451), out object typeValue) &&
            int.TryParse(typeValue?.ToString(), out a);
    }
}
