/// <summary>
/// Sides of a box.
/// </summary>
internal enum Shader
{
    /// <summary>
    /// The order runs clockwise from Left, and Left is the 0 default.
    /// </summary>
    Left = 0,
    Top = 1,
    Right = 2,
    Bottom = 3
}
