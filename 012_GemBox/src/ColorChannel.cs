/// <summary>
/// Four color channels, Red through Alpha, implicitly numbered 0 to 3.
/// </summary>
internal enum ColorChannel
{
    Red,
    Green,
    Blue,
    Alpha
}
