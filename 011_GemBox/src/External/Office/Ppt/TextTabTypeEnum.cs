/*
 * Four tab alignment kinds, from left at 0x0 to decimal at 0x3.
 */
namespace External.Office.Ppt
{
    internal enum TextTabTypeEnum
    {
        TABLeft = 0x0,

        TABCenter = 0x1,

        TABRight = 0x2,

        TABDecimal = 0x3
    }
}
