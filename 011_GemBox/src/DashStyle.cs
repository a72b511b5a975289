/// <summary>
/// Lists line dash patterns, from Solid at zero through the dot-dash mixes to Custom.
/// </summary>
internal enum DashStyle
{
    Solid = 0,
    Dash = 1,
    Dot = 2,
    DashDot = 3,
    DashDotDot = 4,
    Custom = 5,
}
