/// <summary>
/// Keeps ten predefined brush, fill and line values in static readonly fields, assigned once by the
/// static constructor, and returns them through getters so that all callers get the same values.
/// </summary>
internal static class StandardStyles
{
    /// <summary>
    /// Brushes cover header, body, footer, caption and note. Fills cover only header and footer.
    /// Lines cover only body, footer and caption.
    /// </summary>
    private static readonly KeyTarget headerBrush;
    private static readonly FloatCurveSet headerFill;
    private static readonly StreamTarget bodyLine;
    private static readonly StreamTarget footerLine;
    private static readonly StreamTarget captionLine;
    private static readonly KeyTarget bodyBrush;
    private static readonly KeyTarget footerBrush;
    private static readonly FloatCurveSet footerFill;
    private static readonly KeyTarget captionBrush;
    private static readonly KeyTarget noteBrush;

    /// <summary>
    /// Each field copies the matching static member of KeyTarget, FloatCurveSet or StreamTarget at
    /// first use of this class. Later changes to those members are not seen through these getters.
    /// </summary>
    static StandardStyles()
    {
        headerBrush = KeyTarget.Header;
        headerFill = FloatCurveSet.Header;
        bodyLine = StreamTarget.Body;
        footerLine = StreamTarget.Footer;
        captionLine = StreamTarget.Caption;
        bodyBrush = KeyTarget.Body;
        footerBrush = KeyTarget.Footer;
        footerFill = FloatCurveSet.Footer;
        captionBrush = KeyTarget.Caption;
        noteBrush = KeyTarget.Note;
    }

    public static KeyTarget GetHeaderBrush()
    {
        return headerBrush;
    }

    public static FloatCurveSet GetHeaderFill()
    {
        return headerFill;
    }

    public static StreamTarget GetBodyLine()
    {
        return bodyLine;
    }

    public static StreamTarget GetFooterLine()
    {
        return footerLine;
    }

    public static StreamTarget GetCaptionLine()
    {
        return captionLine;
    }

    public static KeyTarget GetBodyBrush()
    {
        return bodyBrush;
    }

    public static KeyTarget GetFooterBrush()
    {
        return footerBrush;
    }

    public static FloatCurveSet GetFooterFill()
    {
        return footerFill;
    }

    public static KeyTarget GetCaptionBrush()
    {
        return captionBrush;
    }

    public static KeyTarget GetNoteBrush()
    {
        return noteBrush;
    }
}
