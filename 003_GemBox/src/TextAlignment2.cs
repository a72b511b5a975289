/// <summary>
/// Horizontal alignments Left, Right, Center and Justify; Left is zero.
/// </summary>
internal enum TextAlignment2 : int
{
    Left = 0,
    Right = 1,
    Center = 2,
    Justify = 3,
}
