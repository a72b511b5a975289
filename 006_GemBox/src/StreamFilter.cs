/// <summary>
/// Stream filter abbreviations.
/// </summary>
internal enum StreamFilter
{
    /// <summary>
    /// Value 7 is skipped and DCT is 8, so the values are not contiguous.
    /// </summary>
    AHx = 1,
    A85 = 2,
    LZW = 3,
    Fl = 4,
    RL = 5,
    CCF = 6,
    DCT = 8
}
