/// <summary>
/// Filter codes from 1 to 8; no member holds 0 or 7.
/// </summary>
internal enum StreamFilter2 : int
{
    AHx = 1,
    A85 = 2,
    LZW = 3,
    Fl = 4,
    RL = 5,
    CCF = 6,
    DCT = 8,
}
