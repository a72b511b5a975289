// Copied from 003_GemBox/src/Side.cs: the same four-side enum (Left, Top, Right, Bottom) that the border code here switches on.
/// <summary>
/// Listed clockwise from Left; the order differs from Edge2.
/// </summary>
internal enum Side
{
    Left,
    Top,
    Right,
    Bottom
}
