/*
 * Collects the stroke, fill and arrow settings for a drawn shape, each with a default, and turns
 * them into drawing objects on request. CreatePen builds a pen with its width, join, miter limit,
 * dash pattern and fill brush. CreateStartCap and CreateEndCap build the optional arrow caps for
 * the two ends of the line. The factory methods read the current values on each call, so setters
 * may run in any order beforehand.
 */
#pragma warning disable 1591

using GemBox.Document;
using GemBox.Document.Drawing;

internal sealed class PenSettings
{
    private string penName;
    private string label;
    private Color strokeColor;
    private ArrowHead startArrow;
    private ArrowHead endArrow;
    private QueryParameters dashPattern;
    /// <summary>
    /// Defaults: filled, width 1, black fill, fully opaque alpha of 255, and miter joins with a
    /// miter limit of 8.
    /// </summary>
    private bool filled = true;
    private double lineWidth = 1d;
    private Color fillColor = Color.Black;
    /// <summary>
    /// Alpha is combined with fillColor only when CreatePen builds a solid brush.
    /// </summary>
    private byte alpha = 255;
    private string blendMode = ResourceStrings.GetString(-1865404439);
    private double miterLimit = 8d;
    private PenJoinType joinType = PenJoinType.Miter;
    private string lineCapStyle = ResourceStrings.GetString(-1865008321);
    /// <summary>
    /// Both brush names start at the same resource string, and CreatePen compares the stroke brush
    /// name with that string to choose the brush kind.
    /// </summary>
    private string fillBrushName = ResourceStrings.GetString(-1865404965);
    private string strokeBrushName = ResourceStrings.GetString(-1865404965);
    private string fontFamily = ResourceStrings.GetString(-1865215395);
    private bool visible = true;
    /// <summary>
    /// Arrow length and width default to medium at both ends.
    /// </summary>
    private SizeCategory startLength = SizeCategory.Medium;
    private ArrowWidth startWidth = ArrowWidth.Medium;
    private SizeCategory endLength = SizeCategory.Medium;
    private ArrowWidth endWidth = ArrowWidth.Medium;

    public string GetPenName()
    {
        return penName;
    }

    public void SetPenName(string value)
    {
        penName = value;
    }

    public bool IsFilled()
    {
        return filled;
    }

    public void SetFilled(bool value)
    {
        filled = value;
    }

    public double GetLineWidth()
    {
        return lineWidth;
    }

    public void SetLineWidth(double value)
    {
        lineWidth = value;
    }

    public Color GetFillColor()
    {
        return fillColor;
    }

    public void SetFillColor(Color value)
    {
        fillColor = value;
    }

    public byte GetAlpha()
    {
        return alpha;
    }

    public void SetAlpha(byte value)
    {
        alpha = value;
    }

    public string GetBlendMode()
    {
        return blendMode;
    }

    public void SetBlendMode(string value)
    {
        blendMode = value;
    }

    public double GetMiterLimit()
    {
        return miterLimit;
    }

    public void SetMiterLimit(double value)
    {
        miterLimit = value;
    }

    public PenJoinType GetJoinType()
    {
        return joinType;
    }

    public void SetJoinType(PenJoinType value)
    {
        joinType = value;
    }

    public string GetLineCapStyle()
    {
        return lineCapStyle;
    }

    public void SetLineCapStyle(string value)
    {
        lineCapStyle = value;
    }

    public string GetFillBrushName()
    {
        return fillBrushName;
    }

    public void SetFillBrushName(string value)
    {
        fillBrushName = value;
    }

    public string GetStrokeBrushName()
    {
        return strokeBrushName;
    }

    public void SetStrokeBrushName(string value)
    {
        strokeBrushName = value;
    }

    public string Label
    {
        get { return label; }
        set { label = value; }
    }

    public string GetFontFamily()
    {
        return fontFamily;
    }

    public void SetFontFamily(string value)
    {
        fontFamily = value;
    }

    public bool IsVisible()
    {
        return visible;
    }

    public void SetVisible(bool value)
    {
        visible = value;
    }

    public Color GetStrokeColor()
    {
        return strokeColor;
    }

    public void SetStrokeColor(Color value)
    {
        strokeColor = value;
    }

    public ArrowHead GetStartArrow()
    {
        return startArrow;
    }

    public void SetStartArrow(ArrowHead value)
    {
        startArrow = value;
    }

    public SizeCategory GetStartLength()
    {
        return startLength;
    }

    public void SetStartLength(SizeCategory value)
    {
        startLength = value;
    }

    public ArrowWidth GetStartWidth()
    {
        return startWidth;
    }

    public void SetStartWidth(ArrowWidth value)
    {
        startWidth = value;
    }

    public ArrowHead GetEndArrow()
    {
        return endArrow;
    }

    public void SetEndArrow(ArrowHead value)
    {
        endArrow = value;
    }

    public SizeCategory GetEndLength()
    {
        return endLength;
    }

    public void SetEndLength(SizeCategory value)
    {
        endLength = value;
    }

    public ArrowWidth GetEndWidth()
    {
        return endWidth;
    }

    public void SetEndWidth(ArrowWidth value)
    {
        endWidth = value;
    }

    public QueryParameters DashPattern
    {
        get { return dashPattern; }
        set { dashPattern = value; }
    }

    internal Pen CreatePen()
    {
        Pen pen = new Pen();
        pen.SetDashPattern(DashPattern);
        pen.Width = GetLineWidth();
        pen.JoinType = GetJoinType();
        // A miter limit only applies to miter joins, so every other join type gets NaN.
        pen.SetMiterLimit(GetJoinType() == PenJoinType.Miter ? GetMiterLimit() : double.NaN);

        Brush fill;
        // There are three cases. Unfilled gives an empty brush. A stroke brush name that is
        // non-null and differs from the default gives a PreservedBrush. Otherwise, including a
        // null name, the result is a solid brush built from alpha and the fill color.
        if (!IsFilled())
        {
            fill = new Brush(BrushKind.Empty);
        }
        else if (GetStrokeBrushName() != null && GetStrokeBrushName() != ResourceStrings.GetString(-1865404965))
        {
            fill = new PreservedBrush();
        }
        else
        {
            SolidColorBrush solid = new SolidColorBrush();
            solid.Color = new Color(GetAlpha(), GetFillColor());
            fill = solid;
        }

        pen.Fill = fill;
        return pen;
    }

    internal ArrowCap CreateStartCap()
    {
        // No arrowhead means no cap, so callers get null and must handle it.
        if (GetStartArrow() == ArrowHead.None)
            return null;

        // The cap takes the head type, width and length as they stand at call time, and these are
        // enum values, so later setter calls leave it unchanged.
        ArrowCap cap = new ArrowCap();
        cap.SetHead(GetStartArrow());
        cap.SetWidth(GetStartWidth());
        cap.SetLength(GetStartLength());
        return cap;
    }

    internal ArrowCap CreateEndCap()
    {
        if (GetEndArrow() == ArrowHead.None)
            return null;

        // Mirrors CreateStartCap using the end-of-line settings.
        ArrowCap cap = new ArrowCap();
        cap.SetHead(GetEndArrow());
        cap.SetWidth(GetEndWidth());
        cap.SetLength(GetEndLength());
        return cap;
    }
}
