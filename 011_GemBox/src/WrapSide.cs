/// <summary>
/// Four wrap sides; Both is the zero default.
/// </summary>
internal enum WrapSide
{
    Both,
    Left,
    Right,
    Largest
}
