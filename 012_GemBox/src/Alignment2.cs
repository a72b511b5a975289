/// <summary>
/// Three positions along a line, with Center numbered last at 2.
/// </summary>
internal enum Alignment2
{
    Start = 0,
    End = 1,
    Center = 2,
}
