/// <summary>
/// Spread methods; Pad is zero, so default(SpreadMethod) is Pad.
/// </summary>
internal enum SpreadMethod : int
{
    Pad = 0,
    Reflect = 1,
    Repeat = 2,
}
