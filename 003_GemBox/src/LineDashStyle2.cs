/// <summary>
/// Dash patterns with Solid at zero and Custom last at five.
/// </summary>
internal enum LineDashStyle2 : int
{
    Solid = 0,
    Dash = 1,
    Dot = 2,
    DashDot = 3,
    DashDotDot = 4,
    Custom = 5,
}
