/*
 * Two element kinds, shape as 0x1 and sound as 0x2; no member is zero.
 */
namespace External.Office.Ppt
{
    internal enum ElementTypeEnum
    {
        ShapeType = 0x1,

        SoundType = 0x2
    }
}
