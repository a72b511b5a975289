/// <summary>
/// Effect direction choice: none, horizontal or vertical.
/// </summary>
internal enum EffectOptions
{
    None = 0,
    Horizontal = 1,
    Vertical = 2,
}
