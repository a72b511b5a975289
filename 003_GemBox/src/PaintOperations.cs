/// <summary>
/// Fill, Stroke and Clip are distinct bits, so they can be OR-combined; None is zero.
/// </summary>
internal enum PaintOperations : int
{
    None = 0,
    Fill = 1,
    Stroke = 2,
    Clip = 4,
}
