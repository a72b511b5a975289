/// <summary>
/// Fax code modes with None as the zero default; the seven Vertical variants occupy values 3
/// through 9.
/// </summary>
internal enum FaxCodeMode : int
{
    None = 0,
    Pass = 1,
    Horizontal = 2,
    Vertical0 = 3,
    VerticalR1 = 4,
    VerticalR2 = 5,
    VerticalR3 = 6,
    VerticalL1 = 7,
    VerticalL2 = 8,
    VerticalL3 = 9,
    Extensions1D = 10,
    Extensions2D = 11,
}
