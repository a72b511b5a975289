/// <summary>
/// Three button looks: Normal is 0 and so the default, Rollover is 1 and Down is 2.
/// </summary>
internal enum ButtonState : int
{
    Normal = 0,

    Rollover = 1,

    Down = 2,
}
