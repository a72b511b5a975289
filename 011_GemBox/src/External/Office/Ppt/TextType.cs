/*
 * Nine text kinds numbered 0 to 8; Title is 0 and is therefore default(TextType).
 */
using GemBox.Drawing;

namespace External.Office.Ppt
{
    internal enum TextType
    {
        Title = 0,

        Body = 1,

        Notes = 2,

        Outline = 3,

        Other = 4,

        CenterBody = 5,

        CenterTitle = 6,

        HalfBody = 7,

        QuarterBody = 8
    }
}
