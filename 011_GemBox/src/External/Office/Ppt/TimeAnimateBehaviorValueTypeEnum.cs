/*
 * Tags an animation value as a string (0), a number (1) or a color (2).
 */
namespace External.Office.Ppt
{
    internal enum TimeAnimateBehaviorValueTypeEnum
    {
        String = 0,

        Number = 1,

        Color = 2
    }
}
