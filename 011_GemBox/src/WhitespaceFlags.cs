/// <summary>
/// Whitespace kinds as separate bits, so Space | NewLine combines to 3.
/// </summary>
internal enum WhitespaceFlags : int
{
    None = 0,
    Space = 1,
    NewLine = 2,
    Blank = 4,
}
