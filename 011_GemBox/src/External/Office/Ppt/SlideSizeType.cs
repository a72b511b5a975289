/*
 * Seven slide size kinds stored as short, running from OnScreen at 0 to Custom at 6.
 */
using GemBox.Drawing;

namespace External.Office.Ppt
{
    internal enum SlideSizeType : short
    {
        OnScreen = 0,

        LetterSizedPaper = 1,

        A4Paper = 2,

        Size35mm = 3,

        Overhead = 4,

        Banner = 5,

        Custom = 6
    }
}
