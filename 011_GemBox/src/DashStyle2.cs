/// <summary>
/// Dash styles whose zero default is Spaces rather than a visible stroke.
/// </summary>
internal enum DashStyle2 : int
{
    Spaces = 0,
    Dots = 1,
    Dashes = 2,
    Lines = 3,
    Heavy = 4,
    MiddleDot = 5,
}
