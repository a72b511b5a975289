/// <summary>
/// Names the red, green, blue and alpha colour channels, numbered 0 through 3 in that order.
/// </summary>
internal enum ColorChannel : int
{
    R,
    G,
    B,
    A,
}
