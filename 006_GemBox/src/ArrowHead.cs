/// <summary>
/// Arrow head shapes.
/// </summary>
internal enum ArrowHead
{
    /// <summary>
    /// None is 0, so an unset line end draws no arrow head.
    /// </summary>
    None = 0,
    Arrow = 1,
    Diamond = 2,
    Oval = 3,
    Stealth = 4,
    Triangle = 5
}
