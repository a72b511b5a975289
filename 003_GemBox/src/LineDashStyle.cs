/// <summary>
/// Eight line styles, from None at zero to Double at seven.
/// </summary>
internal enum LineDashStyle : int
{
    None = 0,
    Single = 1,
    Words = 2,
    Dotted = 3,
    Dash = 4,
    DotDash = 5,
    DotDotDash = 6,
    Double = 7,
}
