/*
 * Eight visual element targets numbered 0 to 7, from a whole shape (0) to all text ranges (7).
 */
namespace External.Office.Ppt
{
    internal enum TimeVisualElementEnum
    {
        Shape = 0,

        Page = 1,

        TextRange = 2,


        Audio = 3,

        Video = 4,

        ChartElement = 5,

        ShapeOnly = 6,

        AllTextRange = 7
    }
}
