/// <summary>
/// Tells screen from printer with two values, where Screen is the zero default.
/// </summary>
internal enum BoxKind : int
{
    Screen = 0,
    Printer = 1,
}
