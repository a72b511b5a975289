/// <summary>
/// Path fill rule; here EvenOdd is zero, the reverse of FillMode's numbering.
/// </summary>
internal enum PathFillRule
{
    EvenOdd = 0,
    Nonzero = 1,
}
