/*
 * Lists eight corner orientations numbered from 1, so default(CornerOrientation), which is 0,
 * matches no member.
 */
using SkiaSharp;

internal enum CornerOrientation
{
    TopLeft = 1,
    TopRight,
    BottomRight,
    BottomLeft,
    LeftTop,
    RightTop,
    RightBottom,
    LeftBottom
}
