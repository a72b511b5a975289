/// <summary>
/// Left, Right and Center positions, with Left as the zero default.
/// </summary>
internal enum DecorationSpec : int
{
    Left = 0,
    Right = 1,
    Center = 2,
}
