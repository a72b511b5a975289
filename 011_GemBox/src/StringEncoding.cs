/// <summary>
/// String encoding: Literal by default (0), Hexadecimal otherwise.
/// </summary>
internal enum StringEncoding : int
{
    Literal = 0,
    Hexadecimal = 1,
}
