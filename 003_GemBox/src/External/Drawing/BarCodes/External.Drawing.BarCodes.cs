/*
 * Declares barcode rendering options: the direction a code runs, the Data Matrix encodation
 * scheme, and where the readable text is placed.
 */
namespace External.Drawing.BarCodes
{
    internal enum CodeDirection
    {
        LeftToRight,
        BottomToTop,
        RightToLeft,
        TopToBottom
    }
    internal enum DataMatrixEncoding
    {
        Ascii,
        C40,
        Text,
        X12,
        EDIFACT,
        Base256
    }
    internal enum TextLocation
    {
        None,
        Above,
        Below,
        AboveEmbedded,
        BelowEmbedded
    }
}
